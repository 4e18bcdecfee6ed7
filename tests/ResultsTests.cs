/*
 * Checks the race results screen: the scores and winner shown, the statistics saved to the
 * profile, the post buttons and where Next leads. AtResults puts the screen up straight from the
 * UI flow after filling the race result container with two one-turn results from Scored; Race
 * instead plays a real race for a given time. Both end on the results screen, read through
 * Container and SavedProfile.
 */
using System.Collections.Generic;
using System.IO;
using Impossible.Game.Racing;
using UnityEngine;
using Xunit;

public class ResultsTests
{
    /// <summary>One lap of one turn scoring style, speed and angle (no clipping points reached).</summary>
    static MITETORDriftRace.Results Scored(string name, float points)
    {
        // Speed and angle are zero and neither clipping point is approached, so the turn's score
        // is exactly the given style points.
        var turn = new MITETORDriftRace.Results.Lap.Turn(2, 4f, 10) { style = points, speed = 0f, angle = 0f };
        var lap = new MITETORDriftRace.Results.Lap { turns = new[] { turn } };
        return new MITETORDriftRace.Results { laps = new[] { lap }, PlayerName = name };
    }

    /// <summary>A player at the results screen by the flow, with the container a race leaves holding Ann's and Bob's scores.</summary>
    static Play AtResults(float ann, float bob, MITETORGameType gameType = MITETORGameType.GAME_TYPE_PRACTICE, Play play = null)
    {
        // Only the first call creates the player and the container; later calls reuse them to run
        // another race on the same profile.
        if (play == null)
        {
            play = new Play();
            play.Do("wait 1");
            // The container must outlive scene loads, since the results scene reads it after the
            // flow loads its level.
            Object.DontDestroyOnLoad(new GameObject("Race Result Container").AddComponent<MITETORRaceResultContainer>().gameObject);
        }
        MITETORGameState.Instance.ChangeGameType(gameType);
        var container = GameObject.Find("Race Result Container").GetComponent<MITETORRaceResultContainer>();
        container.results = new List<MITETORDriftRace.Results> { Scored("Ann", ann), Scored("Bob", bob) };
        // The first player's time of 30.5 is what gets added to the saved play time.
        container.lapDetails = new List<Race.LapDetails> { new Race.LapDetails { Completed = 1, TotalTime = 30.5f }, new Race.LapDetails { Completed = 1, TotalTime = 31f } };
        container.trackName = "Long Beach";
        var flow = GameObject.Find("Globals").GetComponent<MITETORGlobal>().uiFlow;
        // Jumps the flow to the results node and loads its scene without running a race.
        flow.JumpTo("Race Results");
        flow.CurrentNode.LoadScene();
        play.Do("wait 0.5");
        return play;
    }

    /// <summary>A new player named Ann through practice, Long Beach and the 370z into the race, holding the throttle for seconds (then letting go).</summary>
    static Play Race(float seconds)
    {
        var play = new Play();
        // The name is set before the race, so the results show it for the first player.
        MITETORProfiles.Current.username = "Ann";
        play.Do("wait 1", "swipe 1800", "tap 480 320", "wait 1", "tap 480 320", "wait 1", "tap 480 320", "wait 1", "tap 480 320", "wait 1", "tap 480 320", "wait 0.1");
        // Letting go of the throttle after a short time leaves the race unfinished when the player
        // quits.
        play.Do("touch Throttle", "wait " + seconds, "untouch Throttle");
        return play;
    }

    static MITETORRaceResultContainer Container
    {
        get { return GameObject.Find("Race Result Container").GetComponent<MITETORRaceResultContainer>(); }
    }

    static MITETORProfile SavedProfile(Play play)
    {
        // Reads the profile back from disk, so these checks see what was saved, not only what is
        // in memory.
        return Impossible.Engine.Json.JsonMapper.ToObject<MITETORProfile>(File.ReadAllText(Path.Combine(play.Save, "profile-player.json")));
    }

    [Fact]
    public void AfterARaceTheViewsShowBothScoresTheWinnerIsCountedAndShownByTheRecords()
    {
        // Fifty-five seconds on the throttle is enough for the race to reach the results.
        var play = Race(55);
        var results = Container.results;
        var screen = play.Screen;
        Assert.Contains("== level: UI - Race Results", screen);
        Assert.Contains("text Player 1 Name: Ann\n", screen);
        // Totals are shown rounded to whole numbers.
        Assert.Contains("text Player 1 Total: " + results[0].Score.ToString("0") + "\n", screen);
        Assert.Contains("text Player 2 Total: " + results[1].Score.ToString("0") + "\n", screen);
        Assert.Contains("text Player 1 Round 2 Clips: " + results[0].laps[1].ClipScore.ToString("0") + "\n", screen);
        bool won = results[0].Score > results[1].Score;
        // When the first player does not win, the status names the winner as "Player".
        Assert.Contains("text Race Result Status: " + (won ? "Ann" : "Player") + " wins!\n", screen);
        var profile = SavedProfile(play);
        Assert.Equal(won ? 1.0 : 0.0, profile.GetStatisticValue("total-wins"));
        Assert.Equal(1.0, profile.GetStatisticValue("total-times-played"));
        // Back goes to the menu; the swipe and tap lead to the screen showing the records.
        screen = play.Do("tap Back Button", "wait 1", "swipe 1440", "tap 480 320", "wait 1");
        Assert.Contains("text Times Played: 1\n", screen);
        Assert.Contains("text Wins: " + (won ? 1 : 0) + "\n", screen);
    }

    [Fact]
    public void ThePostButtonsPrintThePlayersScoreThroughTheSocialStandIn()
    {
        var play = Race(55);
        string score = Container.results[0].Score.ToString("0");
        var printed = new StringWriter();
        var stdout = System.Console.Out;
        // The post buttons print to the console, so it is captured and put back in finally for
        // later tests.
        System.Console.SetOut(printed);
        try { play.Do("tap Facebook Button", "tap Twitter Button"); }
        finally { System.Console.SetOut(stdout); }
        Assert.Contains("[facebook] post: Beat me at MITETOR Pro Drift! | Check out the score I got on MITETOR Pro Drift!. I just scored " + score + ". |", printed.ToString());
        Assert.Contains("[twitter] post: I just scored " + score + " on MITETOR Pro Drift!.", printed.ToString());
    }

    [Fact]
    public void ARaceQuitBeforeItsEndShowsNoScoreHidesThePostButtonsAndCountsNothing()
    {
        var play = Race(3);
        // Quitting after three seconds ends the race before either player scores.
        var screen = play.Do("doubletap 480 600", "click Quit", "wait 1");
        Assert.Contains("text Race Result Status: No score to display...tied at zero.\n", screen);
        Assert.DoesNotContain("Facebook Button", screen);
        Assert.Equal(0.0, SavedProfile(play).GetStatisticValue("total-times-played"));
    }

    [Theory]
    [InlineData(120f, 80f, "Ann wins!")]
    [InlineData(80f, 120f, "Bob wins!")]
    [InlineData(50f, 50f, "Tie game!")]
    [InlineData(0f, 0f, "No score to display...tied at zero.")]
    public void TheStatusNamesTheWinnerATieOrNoScore(float ann, float bob, string status)
    {
        var screen = AtResults(ann, bob).Screen;
        Assert.Contains("text Race Result Status: " + status + "\n", screen);
        // Only a view with points shows, and the post buttons only when someone scored.
        Assert.Equal(ann > 0, screen.Contains("text Player 1 Name: Ann\n"));
        Assert.Equal(bob > 0, screen.Contains("text Player 2 Name: Bob\n"));
        Assert.Equal(ann > 0 || bob > 0, screen.Contains("Facebook Button"));
    }

    [Fact]
    public void EachRaceAddsAWinOrALossTiesLosingAndThePlayersTimeToTheSavedStatistics()
    {
        var play = AtResults(120f, 80f);
        // A tie is saved as a loss, and play time adds the first player's time from each race:
        // 30.5 + 30.5 = 61.
        AtResults(50f, 50f, play: play);
        var profile = SavedProfile(play);
        Assert.Equal(1.0, profile.GetStatisticValue("total-wins"));
        Assert.Equal(1.0, profile.GetStatisticValue("total-losses"));
        Assert.Equal(61.0, profile.GetStatisticValue("total-time-played"), 3);
        Assert.Equal(2.0, profile.GetStatisticValue("total-times-played"));
    }

    [Theory]
    [InlineData(MITETORGameType.GAME_TYPE_PRACTICE, "Race")]
    [InlineData(MITETORGameType.GAME_TYPE_CAREER, "Career Event Select")]
    [InlineData(MITETORGameType.GAME_TYPE_NONE, "UI")]
    public void NextGoesOnByGameType(MITETORGameType gameType, string node)
    {
        var play = AtResults(10f, 5f, gameType);
        var screen = play.Do("tap Next Button", "wait 0.5");
        // For practice, Next also starts a new race level.
        if (node == "Race") Assert.Contains("== level: Drift Race", screen);
        Assert.Equal(node, GameObject.Find("Globals").GetComponent<MITETORGlobal>().uiFlow.CurrentNode.name);
    }
}
