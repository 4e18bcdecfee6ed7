/*
 * Covers the online matchup in two ways. Full runs use separate Player processes, as Device
 * objects on one loopback port, driven through standard input. In-process checks call MatchupGame
 * directly and inject the opponent's RPCs by reflection. Both and Meet send one command to two
 * devices before reading either, so neither process stalls waiting for the other. Joined builds a
 * session with only the local player. FromOpponent then adds what the other side would send, and
 * MatchupStatus runs the results scene's matchup drawing on that state and reads back its status
 * text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Impossible.Engine.Json;
using Impossible.Graphics;
using Impossible.Net;
using UnityEngine;
using Xunit;

public class MatchupTests
{
    /// <summary>
    /// Reaches the private RPC methods and fields the tests call and set by reflection.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>A save folder whose profile starts promo-unlocked, as a try prepares it (matchup is behind the lock).</summary>
    static string UnlockedSave()
    {
        var save = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(save);
        File.WriteAllText(Path.Combine(save, "profile-player.json"), "{\"promoUnlocked\":true,\"fileName\":\"profile-player.json\"}");
        return save;
    }

    // Menu → Race → the matchup mode → the matchmaker name screen.
    static readonly string[] ToMatchmakerName = { "wait 1", "tap 480 320", "wait 1", "swipe 1200", "tap 480 320", "wait 1" };

    [Fact]
    public void TheMatchmakerNameIsSavedInTheProfileAndPlayGoesOnByTheFlow()
    {
        var play = new Play(save: UnlockedSave());
        Assert.Contains("gui Label \"Enter a name to play online!\"", play.Do(ToMatchmakerName));
        play.Do("type Alice", "click Play!", "wait 1");
        Assert.Contains("== level: UI - Vehicle Select", play.Screen);
        // The typed name is saved as the profile's username.
        Assert.Contains("\"username\":\"Alice\"", File.ReadAllText(Path.Combine(play.Save, "profile-player.json")));
    }

    [Fact]
    public void WithNoPlayerStateTheMatchupScreenStillWaitsForAnOpponent()
    {
        var play = new Play(save: UnlockedSave());
        play.Do(ToMatchmakerName);
        play.Do("type Alice", "click Play!", "wait 1");
        // The local player's view is left out of the screen's list without a state.
        Impossible.Engine.Objects.FindObject<MITETORGlobal>().state = null;
        var log = FeaturesTests.Capture(() => play.Do("tap 480 320", "wait 1"));
        Assert.Contains("Matchup Status: Waiting for an opponent...", play.Screen);
        Assert.DoesNotContain("[exception]", log);
    }

    /// <summary>A player process of its own (a second device), driven through its standard input.</summary>
    sealed class Device : IDisposable
    {
        readonly Process process;
        public readonly StringBuilder Log = new StringBuilder();
        public string Screen;

        public Device(int port)
        {
            // Runs the Player assembly through the dotnet host given in DOTNET_HOST_PATH, or
            // through "dotnet" found on the path.
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
                { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var arg in new[] { typeof(Player.Program).Assembly.Location, "--save", UnlockedSave(), "--matchup-port", port.ToString() })
                start.ArgumentList.Add(arg);
            process = Process.Start(start);
            // Standard error arrives on another thread, so appends to Log are locked.
            process.ErrorDataReceived += (s, e) => { lock (Log) Log.AppendLine(e.Data); };
            process.BeginErrorReadLine();
            // Consumes the start screen, so that each later Read returns the answer to the last
            // command sent.
            Read();
        }

        public void Send(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        // The screen printed after a command ends with its tappable objects.
        public string Read()
        {
            var text = new StringBuilder();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("  tappable:")) text.AppendLine(line);
            return Screen = text.ToString();
        }

        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Send(command);
                Read();
            }
            return Screen;
        }

        public void Dispose()
        {
            // Kills a process that is still running, so a failed test leaves no player process
            // behind.
            if (!process.HasExited) process.Kill();
        }
    }

    // Both devices run the command at the same time.
    static void Both(Device a, Device b, string command)
    {
        // Both commands are sent before either answer is read, so the two processes run the step
        // together and can exchange network messages.
        a.Send(command);
        b.Send(command);
        a.Read();
        b.Read();
    }

    // Both devices meet in the matchup screen (the first to come waits for the other).
    static void Meet(Device a, Device b)
    {
        Both(a, b, "wait 1");
        // After one second, both sides are matched and each lists the other's name as Player2.
        Assert.Contains("Matchup Status: Match ready!", a.Screen);
        Assert.Contains("Player2 Name: Bob", a.Screen);
        Assert.Contains("Player2 Name: Alice", b.Screen);
        Both(a, b, "wait 6");
        Assert.Contains("== level: Drift Race", b.Screen);
        Both(a, b, "touch Throttle");
    }

    [Fact]
    public void TwoPlayersRaceEachOtherToTheSameResultsAndOneWhoStaysWhenTheOtherLeavesWins()
    {
        int port = Play.FreePort();
        using (var a = new Device(port))
        using (var b = new Device(port))
        {
            // Alice goes first, so she is the one left waiting at the matchup screen.
            foreach (var (device, name) in new[] { (a, "Alice"), (b, "Bob") })
            {
                device.Do(ToMatchmakerName);
                device.Do("type " + name, "click Play!", "wait 1", "tap 480 320", "wait 1");
                Assert.Contains("== level: UI - Matchup", device.Screen);
            }
            Assert.Contains("Matchup Status: Waiting for an opponent...", a.Screen);
            Meet(a, b);
            // Each side sees the opponent's car move, moved by the other side; the race ends once it has crossed the finish twice.
            Both(a, b, "wait 15");
            foreach (var device in new[] { a, b })
                Assert.Matches("\\(NetworkController\\) paint Forsberg at -?[0-9.]+, [1-9][0-9]+\\.", device.Screen);
            Both(a, b, "wait 45");
            var status = Regex.Match(a.Screen, "Race Result Status: (Alice wins!|Bob wins!|Tie game!)").Value;
            // On failure, the message includes Alice's screen and error log.
            Assert.True(status != "", a.Screen + a.Log);
            foreach (var device in new[] { a, b })
            {
                Assert.Contains(status, device.Screen);
                Assert.Contains("Name: Alice", device.Screen);
                Assert.Contains("Name: Bob", device.Screen);
            }

            // A rematch, which Bob leaves once Alice has scored.
            Both(a, b, "untouch Throttle");
            a.Do("tap Next Button");
            b.Do("tap Next Button");
            Meet(a, b);
            Both(a, b, "wait 12");
            // Bob quits after 12 seconds of the rematch, and Alice's results must then report a
            // default win.
            b.Send("quit");
            Assert.Contains("Race Result Status: Opponent left the game, by default you win!", a.Do("wait 3"));
        }
    }

    // A matchup whose local player has joined the session (as on OnServerInitialized) but has no opponent yet.
    static MatchupGame Joined()
    {
        // Adding a MatchupContainer supplies its MatchupGame component. The session starts once
        // matchupStarted is set and OnServerInitialized is called.
        var game = new GameObject("Matchup Container").AddComponent<MatchupContainer>().matchupGameComponent;
        game.matchupStarted = true;
        game.OnServerInitialized();
        return game;
    }

    // What arrives from the opponent: the RPCs its side sends.
    static void FromOpponent(MatchupGame game, string rpc, params object[] args)
    {
        var all = new object[args.Length + 1];
        args.CopyTo(all, 0);
        // The RPC methods take a NetworkMessageInfo as their last parameter, so a default one is
        // appended after the given arguments.
        all[args.Length] = default(NetworkMessageInfo);
        typeof(MatchupGame).GetMethod(rpc, Any).Invoke(game, all);
    }

    [Fact]
    public void TheMatchupIsFilledOnceTheOpponentIsKnownAndNoLongerWhenItLeaves()
    {
        new Play();
        var game = Joined();
        // Only the local player has joined, so the matchup is not yet filled.
        Assert.Equal(1, game.PlayerCount);
        Assert.False(game.IsMatchupFilled);
        FromOpponent(game, "SetPlayerName", "Bob");
        Assert.True(game.IsMatchupFilled);
        // The opponent is second in the player list.
        Assert.Equal("Bob", game.GetPlayerList()[1].name);
        game.OnPlayerDisconnected(default(NetworkPlayer));
        Assert.False(game.IsMatchupFilled);
        Assert.Equal("Opponent left the game.", game.matchmakingStatus);
    }

    [Fact]
    public void AttributesAreLookedUpPerPlayerAndAreEmptyWhenUnset()
    {
        new Play();
        var game = Joined();
        Assert.Equal("", game.GetOpponentPlayerAttributeString("results"));
        game.SetPlayerAttributeString(Network.player, "results", "mine");
        // A local attribute must not show up as the opponent's.
        Assert.Equal("", game.GetOpponentPlayerAttributeString("results"));
        FromOpponent(game, "SetPlayerAttribute", "results", "theirs");
        // Updating an attribute replaces the local value without touching the opponent's.
        game.UpdatePlayerAttributeValue(Network.player, "results", "mine again");
        Assert.Equal("mine again", game.GetLocalPlayerAttributeString("results"));
        Assert.Equal("theirs", game.GetOpponentPlayerAttributeString("results"));
        Assert.Equal("", game.GetLocalPlayerAttributeString("vehicle"));
    }

    static string ResultsJson(string name, double score)
    {
        return JsonMapper.ToJson(new MITETORRaceResultPlayer { playerName = name, score = score });
    }

    static MITETORRaceResultView ResultView()
    {
        var view = new GameObject("Result View").AddComponent<MITETORRaceResultView>();
        view.playerNameLabel = view.gameObject.AddComponent<GUIText2>();
        // All score labels share one text object, and the clipping rounds are empty, giving the
        // drawing code just the targets it writes to.
        view.trackNameLabel = view.speedLabel = view.angleLabel = view.styleLabel = view.totalLabel = new GameObject("Scores").AddComponent<GUIText2>();
        view.clippingRoundInfos = new MITETORRaceResultView.ClippingRoundInfo[0];
        return view;
    }

    // The results screen's matchup status, this side (a client, as it is not the server) having published a score of 120.
    static string MatchupStatus(MatchupGame game)
    {
        game.SetPlayerAttributeString(Network.player, "results", ResultsJson("Alice", 120));
        var holder = new GameObject("Results Scene");
        // The holder is inactive before the scene is added, so the engine does not start the
        // scene. Its glob field is set by hand on the next lines instead.
        holder.active = false;
        var scene = holder.AddComponent<NOSUIRaceResultsScene>();
        scene.raceResultViews = new[] { ResultView(), ResultView() };
        typeof(NOSUIScene).GetField("glob", Any).SetValue(scene, UnityEngine.Object.FindObjectOfType(typeof(MITETORGlobal)));
        // Runs the private matchup drawing once, then reads the status text it left in a private
        // field.
        typeof(NOSUIRaceResultsScene).GetMethod("DrawResultsMatchup", Any).Invoke(scene, null);
        return (string)typeof(NOSUIRaceResultsScene).GetField("statusResultValue", Any).GetValue(scene);
    }

    [Fact]
    public void MissingResultsAreAProblemWhileTheOpponentIsThereAndAWinByDefaultOnceItLeft()
    {
        new Play();
        var game = Joined();
        FromOpponent(game, "SetPlayerName", "Bob");
        // With the opponent present but no results from it, the status reports a problem rather
        // than a result.
        Assert.Equal("Problem receiving opponent's results....", MatchupStatus(game));
        game.OnPlayerDisconnected(default(NetworkPlayer));
        Assert.Equal("Opponent left the game, by default you win!", MatchupStatus(game));
    }

    [Fact]
    public void ResultsSentBeforeTheOpponentLeftStillGiveTheWinner()
    {
        new Play();
        var game = Joined();
        FromOpponent(game, "SetPlayerName", "Bob");
        FromOpponent(game, "SetPlayerAttribute", "results", ResultsJson("Bob", 200));
        game.OnPlayerDisconnected(default(NetworkPlayer));
        // Results that arrived before the disconnect still decide the winner: Bob's 200 beats
        // Alice's 120.
        Assert.Equal("Bob wins!", MatchupStatus(game));
    }
}
