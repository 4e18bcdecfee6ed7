using System;
using System.IO;
using System.Reflection;
using Impossible.Engine.Json;
using Impossible.Graphics;
using Impossible.Net;
using UnityEngine;
using Xunit;

public class MatchupTests
{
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
        Assert.Contains("\"username\":\"Alice\"", File.ReadAllText(Path.Combine(play.Save, "profile-player.json")));
    }

    // A matchup whose local player has joined the session (as on OnServerInitialized) but has no opponent yet.
    static MatchupGame Joined()
    {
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
        all[args.Length] = default(NetworkMessageInfo);
        typeof(MatchupGame).GetMethod(rpc, Any).Invoke(game, all);
    }

    [Fact]
    public void TheMatchupIsFilledOnceTheOpponentIsKnownAndNoLongerWhenItLeaves()
    {
        new Play();
        var game = Joined();
        Assert.Equal(1, game.PlayerCount);
        Assert.False(game.IsMatchupFilled);
        FromOpponent(game, "SetPlayerName", "Bob");
        Assert.True(game.IsMatchupFilled);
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
        Assert.Equal("", game.GetOpponentPlayerAttributeString("results"));
        FromOpponent(game, "SetPlayerAttribute", "results", "theirs");
        game.UpdatePlayerAttributeValue(Network.player, "results", "mine again");
        Assert.Equal("mine again", game.GetLocalPlayerAttributeString("results"));
        Assert.Equal("theirs", game.GetOpponentPlayerAttributeString("results"));
        Assert.Equal("", game.GetLocalPlayerAttributeString("vehicle"));
    }

    // The results screen's matchup status for this matchup, this side's results published.
    static string MatchupStatus(MatchupGame game, double score)
    {
        game.SetPlayerAttributeString(Network.player, "results", JsonMapper.ToJson(new MITETORRaceResultPlayer { playerName = "Alice", score = score }));
        var view = new GameObject("Result View").AddComponent<MITETORRaceResultView>();
        var label = view.gameObject.AddComponent<GUIText2>();
        view.playerNameLabel = view.trackNameLabel = view.speedLabel = view.angleLabel = view.styleLabel = view.totalLabel = label;
        var holder = new GameObject("Results Scene");
        holder.active = false;
        var scene = holder.AddComponent<NOSUIRaceResultsScene>();
        scene.raceResultViews = new[] { view, view };
        typeof(NOSUIScene).GetField("glob", Any).SetValue(scene, UnityEngine.Object.FindObjectOfType(typeof(MITETORGlobal)));
        typeof(NOSUIRaceResultsScene).GetMethod("DrawResultsMatchup", Any).Invoke(scene, null);
        return (string)typeof(NOSUIRaceResultsScene).GetField("statusResultValue", Any).GetValue(scene);
    }

    [Fact]
    public void AnOpponentWhoLeftLosesByDefaultAndMissingResultsAreReported()
    {
        new Play();
        var game = Joined();
        FromOpponent(game, "SetPlayerName", "Bob");
        Assert.Equal("Problem receiving opponent's results....", MatchupStatus(game, 120));
        game.OnPlayerDisconnected(default(NetworkPlayer));
        Assert.Equal("Opponent left the game, by default you win!", MatchupStatus(game, 120));
    }
}
