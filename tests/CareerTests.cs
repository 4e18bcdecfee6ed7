/*
 * Drives a promo-unlocked player through the career menus with Play commands and checks what ends
 * up in career-player.json and in the event status text. AtCareerStart builds the save folder and
 * leads the player to the Career Start level. Saved then reads one event back from the file on
 * disk. One test also changes MITETORCareers.Current in memory, then waits briefly so the Event
 * Select screen redraws its status line. The last test works on a bare MITETORCareer to check the
 * shipped event list and how LoadEvents and ResetEvents treat extra events.
 */
using System;
using System.IO;
using System.Linq;
using Impossible.Engine;
using Impossible.Engine.Json;
using Impossible.Game.Racing;
using Xunit;

public class CareerTests
{
    /// <summary>A player behind the lock (its own save folder starts promo-unlocked) at career start.</summary>
    static Play AtCareerStart(string save = null)
    {
        // A null save gets a new folder, so each test starts from an empty career. Passing an
        // existing folder, as the difficulty test does, reopens that player with its saved career.
        if (save == null)
        {
            save = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(save);
            // The career entry is locked behind the promo, so the profile is written as already
            // unlocked before the game first reads the folder.
            File.WriteAllText(Path.Combine(save, "profile-player.json"), "{\"promoUnlocked\":true,\"fileName\":\"profile-player.json\"}");
        }
        var play = new Play(save: save);
        // The assertion fails at once if the menu path stops matching, rather than letting later
        // steps run on the wrong screen.
        Assert.Contains("== level: UI - Career Start", play.Do("wait 1", "tap 480 320", "wait 1", "swipe 2400", "tap 480 320", "wait 1"));
        return play;
    }

    static MITETORCareerEvent Saved(Play play, string code)
    {
        // Reads the file rather than MITETORCareers.Current, so a pass proves the result was
        // written to disk. An event code missing from the file makes the dictionary indexer throw.
        return JsonMapper.ToObject<MITETORCareer>(File.ReadAllText(Path.Combine(play.Save, "career-player.json"))).events[code];
    }

    [Fact]
    public void ACareerRaceEndsWithTheEventsScoresInTheCareerFileAndItsStatusOnEventSelect()
    {
        var play = AtCareerStart();
        // A new save preselects the first difficulty, EASY, at carousel index 0.
        Assert.Contains("carousel Carousel [EASY, MEDIUM, HARD] at 0", play.Screen);
        var screen = play.Do("tap 480 320", "wait 1");
        Assert.Contains("text Name: Beach Warm-Up", screen);
        Assert.Contains("text CompleteStatus: Not started", screen);
        // The stage-1 event waits for a completed stage-0 event: picking it stays on the screen.
        screen = play.Do("swipe 1800", "tap 480 320", "wait 1");
        Assert.Contains("== level: UI - Career Event Select", screen);
        Assert.Contains("text CompleteStatus: QUALIFY NEEDED", screen);
        // Swipes back to the stage-0 event and picks it, then taps through to the race.
        play.Do("swipe -1800", "tap 480 320", "wait 1", "tap 480 320", "wait 0.1");
        // Holding the throttle for 55 seconds of game time runs the race to the results level.
        Assert.Contains("== level: UI - Race Results", play.Do("touch Throttle", "wait 55", "untouch Throttle"));
        var played = Saved(play, "event-easy-1");
        Assert.Equal(1, played.tries);
        Assert.True(played.completed && played.playerScore > 20 && played.opponentScore > 0);
        // A win is recorded whenever the player's score is at least the opponent's, so a tie
        // counts as a win.
        Assert.Equal(played.playerScore >= played.opponentScore, played.win);
        screen = play.Do("tap Next Button", "wait 1");
        Assert.Contains("== level: UI - Career Event Select", screen);
        Assert.Contains("text CompleteStatus: Passed (" + played.playerScore + ") points", screen);
        // With stage 0 completed, the stage-1 event no longer shows QUALIFY NEEDED.
        Assert.Contains("text CompleteStatus: Not started", play.Do("swipe 1800"));
    }

    [Fact]
    public void ThePickedDifficultyIsSavedPreselectedAndPicksItsEvents()
    {
        var play = AtCareerStart();
        // A swipe of 1200 picks MEDIUM, the second difficulty, whose two tracks fill the event
        // carousel.
        var screen = play.Do("swipe 1200", "tap 480 320", "wait 1");
        Assert.Contains("carousel Carousel [images/track-harbor-docks-title.png, images/track-long-beach-title.png]", screen);
        // The saved event is an easy one: the index clamps to the last medium event.
        Assert.Contains("text Name: Boulevard Battle", screen);
        screen = play.Do("swipe 1800", "tap 480 320", "wait 1");
        Assert.Contains("== level: UI - Vehicle Select", screen);
        // The picked event's track reaches the race settings that the vehicle select level reads.
        Assert.Equal("Harbor Docks", Objects.FindObject<RaceSettings>().trackSettings.environmentName);

        // Reopening the same save folder shows the saved difficulty, index 1, preselected, with
        // its first event shown.
        play = AtCareerStart(play.Save);
        Assert.Contains("carousel Carousel [EASY, MEDIUM, HARD] at 1", play.Screen);
        Assert.Contains("text Name: Harbor Sprint", play.Do("tap 480 320", "wait 1"));
    }

    [Fact]
    public void TheStatusShowsALockedStageBeforeAPassBeforeAFailedTry()
    {
        var play = AtCareerStart();
        play.Do("tap 480 320", "wait 1", "swipe 1800");
        var career = MITETORCareers.Current;
        var stage1 = career.GetEventByCode("event-easy-2");
        stage1.completed = stage1.win = true;
        stage1.playerScore = 300;
        stage1.tries = 1;
        // The lock wins over everything: a passed stage-1 event still reads QUALIFY NEEDED while
        // stage 0 is not completed.
        Assert.Contains("text CompleteStatus: QUALIFY NEEDED", play.Do("wait 0.1"));
        career.GetEventByCode("event-easy-1").completed = true;
        Assert.Contains("text CompleteStatus: Passed (300) points", play.Do("wait 0.1"));
        stage1.win = false;
        // With win false and tries above zero, the status reads as a failed try.
        Assert.Contains("text CompleteStatus: Failed, try again", play.Do("wait 0.1"));
        stage1.tries = 0;
        // Zero tries reads as Not started even though completed is still true, so tries is checked
        // before completed and win.
        Assert.Contains("text CompleteStatus: Not started", play.Do("wait 0.1"));
    }

    [Fact]
    public void TheShippedEventsGiveEachDifficultyStagesZeroAndOneOnKnownTracksAndLoadOnlyWhenCleared()
    {
        // Runs only to reset the game singletons and set up the engine that MITETORCareer and
        // Tracks read.
        new Play();
        var career = new MITETORCareer();
        var tracks = Tracks.GetInfoList().Select(t => t.name).ToList();
        foreach (MITETORCareerDifficulty difficulty in Enum.GetValues(typeof(MITETORCareerDifficulty)))
        {
            var events = career.GetEventsByDifficulty(difficulty);
            // Each difficulty has exactly two events, in stage order. With the three difficulties
            // that makes the six shipped events counted below.
            Assert.Equal(new[] { MITETORCareerStage.STAGE_0, MITETORCareerStage.STAGE_1 }, events.Select(e => e.stage));
            Assert.All(events, e => Assert.Contains(e.environmentName, tracks));
        }
        Assert.Equal("event-easy-1", career.GetCurrentEvent().code);
        career.SetEventByCode(new MITETORCareerEvent { code = "extra" });
        career.LoadEvents();
        // LoadEvents keeps an event that is not in the shipped list: 6 shipped events plus "extra"
        // gives 7.
        Assert.Equal(7, career.events.Count);
        career.ResetEvents();
        // ResetEvents goes back to just the 6 shipped events.
        Assert.Equal(6, career.events.Count);
    }
}
