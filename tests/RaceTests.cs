/*
 * Checks the drift race from both ends: whole races played through the Play harness on two
 * platforms, and the scoring and lap-counting types driven directly without a level. The scoring
 * tests build turns with NewTurn and a two-lap result with TwoLaps, then trace the asserted sums
 * through turns, laps and the race. TwoSeatRace builds a bare race with two keyboard-driven seats,
 * used for lap marking and for building the results data.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using Impossible.Engine;
using Impossible.Game.Racing;
using Impossible.Simulation.Vehicles;
using UnityEngine;
using Xunit;
using Turn = MITETORDriftRace.Results.Lap.Turn;

public class RaceTests
{
    /// <summary>A new player past the promo screen: practice, Long Beach, 370z, at the race's loading view; one tap a pick.</summary>
    static Play AtTheRace(string platform = "IPhonePlayer")
    {
        // The platform string decides which controller drives the human car, as the theory's data
        // pairs them.
        var play = new Play(platform);
        play.Do("wait 1", "swipe 1800", "tap 480 320", "wait 1", "tap 480 320", "wait 1", "tap 480 320", "wait 1", "tap 480 320", "wait 1");
        // A short wait after the last pick catches the race's loading view before it goes away.
        var screen = play.Do("tap 480 320", "wait 0.1");
        Assert.Contains("== level: Drift Race", screen);
        Assert.Contains("text Loading: Loading...", screen);
        return play;
    }

    static string FlowNode
    {
        // The name of the UI flow node currently shown, read from the global object.
        get { return Objects.FindObject<MITETORGlobal>().uiFlow.CurrentNode.name; }
    }

    /// <summary>How far along the track show puts the car that the named controller drives.</summary>
    static float CarZ(string screen, string driver)
    {
        // The capture is the second coordinate after "at" on the car's line, the one that grows as
        // the car moves along the track.
        var line = Regex.Match(screen, "car .*\\(" + driver + "\\) paint .* at -?[0-9.]+, (-?[0-9.]+) ");
        // Passing the screen makes a failed match print what was shown.
        Assert.True(line.Success, screen);
        return float.Parse(line.Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Theory]
    [InlineData("IPhonePlayer", "touch Throttle", "MITETORDriftHandheldController")]
    [InlineData("OSXPlayer", "hold UpArrow", "KeyboardController")]
    public void APracticeRaceRunsItsTwoLapsToTheResultsWithScoresForBoth(string platform, string throttle, string human)
    {
        var play = AtTheRace(platform);
        // Both cars on their start places, the human's in the paint picked; the lights go from off to red to green.
        Assert.Contains("(" + human + ") paint Forsberg at -4.0, 0.0 speed 0", play.Screen);
        Assert.Contains("(MITETORDriftAIController) paint", play.Screen);
        Assert.Contains("light Start Light 1: Light Off", play.Screen);
        Assert.Contains("light Start Light 1: Light Red", play.Do("wait 5"));
        Assert.Contains("light Start Light 3: Light Off", play.Screen);
        // The AI drives off along its pathway; the human's car waits for the throttle, then moves.
        var screen = play.Do("wait 5");
        Assert.Contains("light Start Light 3: Light Green", screen);
        // Ten seconds in, the AI car has moved off its start place while the human car, with no
        // throttle yet, is still near it.
        Assert.True(CarZ(screen, "MITETORDriftAIController") > 2f, screen);
        Assert.True(CarZ(screen, human) < 1f, screen);
        // Three seconds on the throttle carry the human car more than ten units along.
        Assert.True(CarZ(play.Do(throttle, "wait 3"), human) > 10f, play.Screen);
        // Lap 1: both cars through both drift turns, then the lap result views.
        screen = play.Do("wait 8");
        // The lap result views need a score of at least 1 for both players.
        Assert.Matches("text Speed Score: [1-9]", screen);
        Assert.Contains("text P1 Track: Long Beach", screen);
        Assert.Matches("text P1 Total: [1-9]", screen);
        Assert.Matches("text P2 Total: [1-9]", screen);
        // Enough time for the second lap and the move to the results flow node.
        play.Do("wait 35");
        Assert.Equal("Race Results", FlowNode);
        var container = GameObject.Find("Race Result Container").GetComponent<MITETORRaceResultContainer>();
        Assert.Equal("Long Beach", container.trackName);
        Assert.Equal(2, container.results.Count);
        // Both competitors finished both laps with a positive score.
        Assert.All(container.results, results => Assert.True(results.Score > 0));
        Assert.All(container.lapDetails, details => Assert.Equal(2, details.Completed));
    }

    [Fact]
    public void ThePauseMenuStopsTimeAndReturnsRestartsOrQuits()
    {
        var play = AtTheRace();
        play.Do("wait 3");
        // A double tap at this spot does not open the pause menu.
        Assert.DoesNotContain("\"Return\"", play.Do("doubletap 480 100"));
        Assert.Contains("gui Button \"Restart\"", play.Do("doubletap 480 600"));
        float paused = Time.time;
        play.Do("wait 2");
        // Time.time stays unchanged while paused, so the pause stops game time.
        Assert.Equal(paused, Time.time);
        Assert.DoesNotContain("\"Return\"", play.Do("click Return"));
        Assert.True(Time.time > paused);
        // Returning resumes play in place; no reload happens.
        Assert.DoesNotContain("text Loading", play.Screen);
        Assert.Contains("text Loading: Loading...", play.Do("doubletap 480 600", "click Restart"));
        // Restart reloads the race and sets the time scale back to normal speed.
        Assert.Equal(1f, Time.timeScale);
        play.Do("doubletap 480 600", "click Quit");
        // Quitting from the pause menu goes straight to the results.
        Assert.Equal("Race Results", FlowNode);
    }

    [Fact]
    public void AMatchLeftByTheOpponentEndsTheLapThenTheRace()
    {
        var play = AtTheRace();
        play.Do("wait 10", "touch Throttle", "wait 2");
        // What the global does when the matchup has lost its opponent.
        Objects.FindObject<MITETORDriftRace>().OnDisconnectedMatch();
        // The human's controller is disabled at once, and one second later the flow has moved to
        // the results.
        Assert.False(Objects.FindObject<MITETORDriftHandheldController>().enabled);
        play.Do("wait 1");
        Assert.Equal("Race Results", FlowNode);
    }

    static Turn NewTurn(float style, float speed, float angle, params float[] clips)
    {
        // The first argument is the number of clipping points; 4 and 10 are the distance at which
        // a clip scores nothing and the points for a clip at zero distance.
        var turn = new Turn(clips.Length, 4, 10);
        turn.style = style;
        turn.speed = speed;
        turn.angle = angle;
        clips.CopyTo(turn.clips, 0);
        return turn;
    }

    [Fact]
    public void ClippingScoresTheNearestPassAndNothingAtOrPastTheMaximumDistance()
    {
        var turn = new Turn(2, 4, 10);
        // Zero distance scores the full 10, and a negative distance counts the same as zero.
        Assert.Equal(10, turn.ScoreClipping(0));
        Assert.Equal(10, turn.ScoreClipping(-1));
        Assert.Equal(8, turn.ScoreClipping(1));
        // The asserted points fall as the distance grows: 10 at 0, 8 at 1, 5 at 2, and 0 at the
        // maximum of 4.
        Assert.Equal(5, turn.ScoreClipping(2));
        Assert.Equal(0, turn.ScoreClipping(4));
        // A clipping point never approached keeps float.MaxValue: no points and no distance shown.
        Assert.Equal(0, turn.ClipScore);
        Assert.Equal("", turn.ClipDistancesText);
        turn.clips[1] = 1;
        // Clip scores follow the clips array: the untouched first point scores 0, the point at
        // distance 1 scores 8.
        Assert.Equal(new[] { 0, 8 }, turn.ClipScores);
        // Only approached points appear in the distance text, each formatted to two places and
        // followed by a space.
        Assert.Equal("1.00 ", turn.ClipDistancesText);
    }

    [Fact]
    public void ATurnNotCompletedKeepsNoScore()
    {
        var turn = NewTurn(1.5f, 2, 3, 1, 2);
        // A new turn scores its style, speed and angle plus its clip points: 1.5 + 2 + 3 + 8 + 5 =
        // 19.5.
        Assert.Equal(1.5f + 2 + 3 + 8 + 5, turn.Score);
        turn.Completed = true;
        Assert.Equal(19.5f, turn.Score);
        // Setting Completed to false clears the turn: score and speed become zero and the clip
        // distances empty.
        turn.Completed = false;
        Assert.Equal(0, turn.Score);
        Assert.Equal(0, turn.speed);
        Assert.Equal("", turn.ClipDistancesText);
    }

    static MITETORDriftRace.Results TwoLaps()
    {
        // First lap: turn 1 scores 1 + 2 + 3 + 10 = 16, turn 2 scores 0 + 4 + 1 + 5 + 0 = 10;
        // second lap: 2 + 1 + 1 + 8 = 12 and 0.
        var first = new MITETORDriftRace.Results.Lap { turns = new[] { NewTurn(1, 2, 3, 0), NewTurn(0, 4, 1, 2, 4) } };
        var second = new MITETORDriftRace.Results.Lap { turns = new[] { NewTurn(2, 1, 1, 1), NewTurn(0, 0, 0, 4, 4) } };
        // Turns never given Completed still keep their score but count as failed.
        first.turns[0].Completed = true;
        second.turns[0].Completed = true;
        second.turns[1].Completed = true;
        return new MITETORDriftRace.Results { laps = new[] { first, second } };
    }

    [Fact]
    public void LapsAndTheRaceSumTheirTurns()
    {
        var results = TwoLaps();
        var first = results.laps[0];
        // An uncompleted turn still counts towards the lap's sums.
        Assert.Equal(16 + 10, first.Score);
        Assert.Equal(6, first.SpeedScore);
        Assert.Equal(4, first.AngleScore);
        Assert.Equal(1, first.StyleScore);
        Assert.Equal(15, first.ClipScore);
        // Clip scores of all turns run in one list: 10 from turn 1, then 5 and 0 from turn 2.
        Assert.Equal(new[] { 10, 5, 0 }, first.ClipScores);
        Assert.Equal(1, first.CompletedTurns);
        Assert.Equal(1, first.FailedTurns);
        // Race totals add both laps: 26 + 12 = 38, speed 2 + 4 + 1 + 0 = 7, angle 3 + 1 + 1 + 0 =
        // 5, style 1 + 0 + 2 + 0 = 3.
        Assert.Equal(26 + 12, results.Score);
        Assert.Equal(7, results.SpeedScore);
        Assert.Equal(5, results.AngleScore);
        Assert.Equal(3, results.StyleScore);
        Assert.Equal(3, results.CompletedTurns);
        Assert.Equal(1, results.FailedTurns);
        results.Reset();
        Assert.Equal(0, results.Score);
        // After Reset all four turns count as failed.
        Assert.Equal(4, results.FailedTurns);
    }

    /// <summary>A drift race with two seats, not started (no frames run), its lap's end able to run without a level.</summary>
    static MITETORDriftRace TwoSeatRace()
    {
        // Clears shared host state so this race is built on a fresh host.
        Host.Reset();
        var race = new GameObject("Race").AddComponent<MITETORDriftRace>();
        race.lapCount = 2;
        race.hud = new GameObject("HUD");
        // Two result views to match the two laps.
        race.lapResultsViews = new MITETORRaceResultView[2];
        race.competitors = new List<Race.Competitor>();
        race.competitorLapDetails = new List<Race.LapDetails>();
        for (int seat = 0; seat < 2; seat++)
        {
            race.competitors.Add(new Race.Competitor { controller = new GameObject("Car").AddComponent<KeyboardController>() });
            race.competitorLapDetails.Add(new Race.LapDetails());
        }
        return race;
    }

    static int[] Laps(MITETORDriftRace race)
    {
        return race.competitorLapDetails.ConvertAll(details => details.Completed).ToArray();
    }

    [Fact]
    public void ALapCountsOnlyForOneOnTheLatestLapWhenAllAreOnItOrForOneBehind()
    {
        var race = TwoSeatRace();
        Race.Competitor first = race.competitors[0], second = race.competitors[1];
        // With no laps done, both seats share the latest lap count of zero, so the check holds.
        Assert.True(race.AllCompetitorsAreFinishedWithLatestLap);
        // The lap time is the current time minus startTime; the asserted total of 3 means the
        // clock reads 0 here.
        race.startTime = -3;
        race.MarkLap(second);
        Assert.Equal(new[] { 0, 1 }, Laps(race));
        // A competitor that finishes a lap ahead is stopped until the other catches up.
        Assert.False(second.controller.enabled);
        Assert.Equal(3, race.FindCompetitorLapDetails(second).TotalTime);
        Assert.False(race.AllCompetitorsAreFinishedWithLatestLap);
        // A second mark for the seat already ahead is ignored, since the other seat is still one
        // behind.
        race.MarkLap(second);
        Assert.Equal(new[] { 0, 1 }, Laps(race));
        // The last one in finishes the lap for all: the lap's end begins (the HUD fades).
        race.MarkLap(first);
        Assert.Equal(new[] { 1, 1 }, Laps(race));
        Assert.True(race.AllCompetitorsAreFinishedWithLatestLap);
        // The HUD fade is an iTween added to the HUD object.
        Assert.NotNull(race.hud.GetComponent<iTween>());
        race.MarkLap(first);
        // Once both are on the same lap, either may go one ahead again.
        Assert.Equal(new[] { 2, 1 }, Laps(race));
        Assert.False(race.AllCompetitorsAreFinishedWithLatestLap);
        Assert.Equal(2, race.LatestLapCompleted);
    }

    [Fact]
    public void RaceResultsPlayerDataSumsEveryLapAndGivesEachLapAClippingRound()
    {
        var race = TwoSeatRace();
        race.track = new GameObject("Long Beach").AddComponent<Track>();
        MITETORProfiles.Current = new MITETORProfile { username = "Ann" };
        var results = TwoLaps();
        // Called through reflection because the method is not public; the 0 is the seat index.
        var create = typeof(MITETORDriftRace).GetMethod("CreateRaceResultsPlayerData", BindingFlags.NonPublic | BindingFlags.Instance);
        var data = (MITETORRaceResultPlayer)create.Invoke(race, new object[] { 0, results, new Race.LapDetails { Completed = 2, TotalTime = 21.5f } });
        Assert.Equal("Ann", data.playerName);
        Assert.Equal("Long Beach", data.trackName);
        Assert.Equal(results.Score, data.score);
        Assert.Equal(7, data.speed);
        Assert.Equal(5, data.angle);
        Assert.Equal(3, data.style);
        Assert.Equal(3, data.completedDrifts);
        Assert.Equal(1, data.failedDrifts);
        Assert.Equal(21.5, data.totalTime);
        // One clipping round for each lap.
        Assert.Equal(2, data.clipRounds.Count);
        var round = Assert.Single(data.clipRounds[1].clippings);
        // Turns are numbered from 1, and each item's value is that turn's clip score: 8 for turn
        // 1, 0 for turn 2 with both points at the maximum distance.
        Assert.Equal(new[] { 1, 2 }, round.items.ConvertAll(item => item.turn));
        Assert.Equal(new[] { 8, 0 }, round.items.ConvertAll(item => item.turnValue));
        Assert.Equal(8, round.total);
        // The first lap's round holds 10 + 5 + 0.
        Assert.Equal(15, data.clipRounds[0].clippings[0].total);
    }
}
