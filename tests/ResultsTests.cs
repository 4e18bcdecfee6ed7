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
        var turn = new MITETORDriftRace.Results.Lap.Turn(2, 4f, 10) { style = points, speed = 0f, angle = 0f };
        var lap = new MITETORDriftRace.Results.Lap { turns = new[] { turn } };
        return new MITETORDriftRace.Results { laps = new[] { lap }, PlayerName = name };
    }

    /// <summary>A player at the results screen by the flow, with the container a race leaves holding Ann's and Bob's scores.</summary>
    static Play AtResults(float ann, float bob, MITETORGameType gameType = MITETORGameType.GAME_TYPE_PRACTICE, Play play = null)
    {
        if (play == null)
        {
            play = new Play();
            play.Do("wait 1");
            Object.DontDestroyOnLoad(new GameObject("Race Result Container").AddComponent<MITETORRaceResultContainer>().gameObject);
        }
        MITETORGameState.Instance.ChangeGameType(gameType);
        var container = GameObject.Find("Race Result Container").GetComponent<MITETORRaceResultContainer>();
        container.results = new List<MITETORDriftRace.Results> { Scored("Ann", ann), Scored("Bob", bob) };
        container.lapDetails = new List<Race.LapDetails> { new Race.LapDetails { Completed = 1, TotalTime = 30.5f }, new Race.LapDetails { Completed = 1, TotalTime = 31f } };
        container.trackName = "Long Beach";
        var flow = GameObject.Find("Globals").GetComponent<MITETORGlobal>().uiFlow;
        flow.JumpTo("Race Results");
        flow.CurrentNode.LoadScene();
        play.Do("wait 0.5");
        return play;
    }

    static MITETORProfile SavedProfile(Play play)
    {
        return Impossible.Engine.Json.JsonMapper.ToObject<MITETORProfile>(File.ReadAllText(Path.Combine(play.Save, "profile-player.json")));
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
        play.Do("tap Next Button");
        Assert.Equal(node, GameObject.Find("Globals").GetComponent<MITETORGlobal>().uiFlow.CurrentNode.name);
    }
}
