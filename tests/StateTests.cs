/*
 * Checks the saved game state and the career rules. Start points the host's persistent path at a
 * folder, makes Play forget the cached state and reads MITETORState.Instance, so each call loads
 * the state again from that folder. The save tests check which JSON files a load creates and what
 * they hold. The profile test round-trips a MITETORProfile through JsonMapper. The career tests
 * build three known events with Career and Event, then drive the current event, stage unlocking,
 * completion and end-of-race stats.
 */
using System;
using System.IO;
using System.Linq;
using Impossible.Engine.Json;
using UnityEngine;
using Xunit;

public class StateTests
{
    /// <summary>The game's state as a fresh start loads it from the save folder.</summary>
    static MITETORState Start(string save)
    {
        // The path is set before the state is forgotten, so the next Instance read loads from this
        // folder and not from one left by an earlier test.
        Host.PersistentDataPath = save;
        Play.ForgetGameState();
        return MITETORState.Instance;
    }

    static string NewSave()
    {
        // The GUID in "N" form (32 hex digits, no hyphens) gives each test its own empty folder,
        // so files from one test never feed another test's load.
        var save = Path.Combine(Path.GetTempPath(), "state-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(save);
        return save;
    }

    [Fact]
    public void StateIsSavedToThreeFilesAndEachLoadCountsALogin()
    {
        string save = NewSave();
        var state = Start(save);
        // Loading an empty folder is expected to write all three files at once, named after the
        // default user. Sorting makes the comparison independent of directory order.
        Assert.Equal(new[] { "career-player.json", "config.json", "profile-player.json" },
            Directory.GetFiles(save).Select(Path.GetFileName).OrderBy(f => f));
        // A load that finds no profile starts the count at 0. Each later load of the saved profile
        // adds one, giving 1 and then 2.
        Assert.Equal(0, state.profile.loginCount);
        state.profile.username = "Ann";
        state.career.wins = 2;
        // Profile and career are saved by separate calls, and both are needed for the next load to
        // see the name and the wins.
        state.SaveProfile();
        state.SaveCareer();

        state = Start(save);
        Assert.Equal(1, state.profile.loginCount);
        Assert.Equal("Ann", state.profile.username);
        Assert.Equal(2, state.career.wins);
        // A third load with no explicit save still reads 2, so a load is expected to write the
        // raised count back itself.
        Assert.Equal(2, Start(save).profile.loginCount);
    }

    [Fact]
    public void AMissingOrEmptyFileKeepsTheDefaults()
    {
        string save = NewSave();
        // An empty profile file is treated like a missing one: defaults are loaded and, as the
        // last assertion shows, written back over the empty text.
        File.WriteAllText(Path.Combine(save, "profile-player.json"), "");
        var state = Start(save);
        Assert.Equal("player", state.config.lastLoggedOnUser);
        Assert.Equal(0, state.profile.loginCount);
        // 5.5 is the default music volume. It is checked in memory and again in the file re-read
        // from disk.
        Assert.Equal(5.5, state.profile.gameSettingMusicVolume);
        Assert.False(state.profile.promoUnlocked);
        Assert.Equal(5.5, JsonMapper.ToObject<MITETORProfile>(File.ReadAllText(Path.Combine(save, "profile-player.json"))).gameSettingMusicVolume);
    }

    [Fact]
    public void TheConfigsLastUserPicksTheProfileAndCareerFiles()
    {
        string save = NewSave();
        // Config names the last user and only that user's profile exists. The load must use it,
        // create the matching career file and make no default-user files.
        File.WriteAllText(Path.Combine(save, "config.json"), "{\"lastLoggedOnUser\":\"ann\"}");
        File.WriteAllText(Path.Combine(save, "profile-ann.json"), "{\"username\":\"Ann\",\"loginCount\":4}");
        var state = Start(save);
        Assert.Equal("Ann", state.profile.username);
        // The stored count of 4 becomes 5 on this load.
        Assert.Equal(5, state.profile.loginCount);
        Assert.True(File.Exists(Path.Combine(save, "career-ann.json")));
        Assert.False(File.Exists(Path.Combine(save, "profile-player.json")));
        // Switching user creates the new user's profile and career files straight away.
        state.ChangeUser("bo");
        Assert.True(File.Exists(Path.Combine(save, "profile-bo.json")));
        Assert.True(File.Exists(Path.Combine(save, "career-bo.json")));
    }

    [Fact]
    public void ChangingTheGameTypeRestartsItsState()
    {
        // Instance is shared, so the type is forced to NONE first to start from a known point.
        var gameState = MITETORGameState.Instance;
        gameState.ChangeGameType(MITETORGameType.GAME_TYPE_NONE);
        // With no game type, marking it started is expected not to stick.
        gameState.ChangeGameTypeState(MITETORGameTypeState.GAME_TYPE_STATE_STARTED);
        Assert.False(gameState.IsGameTypeStarted());

        // Choosing a type clears the started state, both here from NONE and later when switching
        // from a started career to practice.
        gameState.ChangeGameType(MITETORGameType.GAME_TYPE_CAREER);
        Assert.True(gameState.IsGameTypeCareer());
        Assert.False(gameState.IsGameTypeStarted());
        gameState.ChangeGameTypeState(MITETORGameTypeState.GAME_TYPE_STATE_STARTED);
        Assert.True(gameState.IsGameTypeStarted());

        gameState.ChangeGameType(MITETORGameType.GAME_TYPE_PRACTICE);
        Assert.True(gameState.IsGameTypePractice());
        Assert.False(gameState.IsGameTypeStarted());
    }

    [Fact]
    public void ProfileValuesReadBackTypedAndMissingOnesReadEmpty()
    {
        // A new profile answers absent keys with 0, an empty string and false rather than failing.
        var profile = new MITETORProfile();
        Assert.Equal(0d, profile.GetStatisticValue("total-wins"));
        Assert.Equal("", profile.GetGameSettingValue("colour"));
        Assert.False(profile.GetAchievementValue("first-win"));

        profile.SetStatisticValue("total-wins", 3);
        // A second set of the same key replaces the first, so after the JSON round trip the value
        // read is 4.
        profile.SetStatisticValue("total-wins", 4);
        profile.SetGameSettingValue("track", "Tokyo");
        profile.SetAchievementValue("first-win", true);
        profile = JsonMapper.ToObject<MITETORProfile>(JsonMapper.ToJson(profile));
        Assert.Equal(4d, profile.GetStatisticValue("total-wins"));
        Assert.Equal("Tokyo", profile.GetGameSettingValue("track"));
        // The vehicle setting was never set, so this value must come from a new profile's
        // defaults.
        Assert.Equal("370z", profile.GetGameSettingValue("vehicle"));
        Assert.True(profile.GetAchievementValue("first-win"));
    }

    static MITETORCareerEvent Event(MITETORCareer career, string code, MITETORCareerDifficulty difficulty, MITETORCareerStage stage)
    {
        // Every event gets a minimum score of 10. The registered object is returned so tests can
        // change its flags directly.
        var careerEvent = new MITETORCareerEvent { code = code, difficulty = difficulty, stage = stage, minimumScore = 10 };
        career.SetEventByCode(careerEvent);
        return careerEvent;
    }

    /// <summary>A career without the shipped events: easy stages 0 and 1, a medium stage 0.</summary>
    static MITETORCareer Career()
    {
        var career = new MITETORCareer();
        // Clearing first means each career test sees exactly the three events added below.
        career.ClearEvents();
        Event(career, "easy-0", MITETORCareerDifficulty.EASY, MITETORCareerStage.STAGE_0);
        Event(career, "medium-0", MITETORCareerDifficulty.MEDIUM, MITETORCareerStage.STAGE_0);
        Event(career, "easy-1", MITETORCareerDifficulty.EASY, MITETORCareerStage.STAGE_1);
        return career;
    }

    [Fact]
    public void AStageOpensOnceAnEventOfTheStageBeforeIsCompletedInTheSameDifficulty()
    {
        var career = Career();
        career.SetCurrentEvent("easy-0");
        // Stage 0 is playable with nothing completed.
        Assert.True(career.CheckIfCanPlayStage(MITETORCareerDifficulty.EASY, MITETORCareerStage.STAGE_0));
        career.SetCurrentEvent("easy-1");
        Assert.False(career.CheckIfCanPlayStage(MITETORCareerDifficulty.EASY, MITETORCareerStage.STAGE_1));
        // Completing medium stage 0 does not open easy stage 1; only an easy stage 0 completion
        // does.
        career.GetEventByCode("medium-0").completed = true;
        Assert.False(career.CheckIfCanPlayStage(MITETORCareerDifficulty.EASY, MITETORCareerStage.STAGE_1));
        career.GetEventByCode("easy-0").completed = true;
        Assert.True(career.CheckIfCanPlayStage(MITETORCareerDifficulty.EASY, MITETORCareerStage.STAGE_1));
    }

    [Fact]
    public void AnEventIsCompletedAsRequiredOnlyAboveItsMinimumScoreAndWithAWinWhenOneIsRequired()
    {
        var career = Career();
        var careerEvent = career.GetEventByCode("easy-0");
        careerEvent.completed = true;
        // A score equal to the minimum of 10 fails. A score of 11 still fails while no win is
        // recorded, because these events require a win until requiredWin is cleared.
        careerEvent.playerScore = 10;
        Assert.False(career.CheckIfEventCompletedRequired("easy-0"));
        careerEvent.playerScore = 11;
        Assert.False(career.CheckIfEventCompletedRequired("easy-0"));
        careerEvent.win = true;
        Assert.True(career.CheckIfEventCompletedRequired("easy-0"));
        careerEvent.win = false;
        careerEvent.requiredWin = false;
        Assert.True(career.CheckIfEventCompletedRequired("easy-0"));
        // Without the completed flag, score and win no longer count. An unknown code gives false
        // rather than throwing.
        careerEvent.completed = false;
        Assert.False(career.CheckIfEventCompletedRequired("easy-0"));
        Assert.False(career.CheckIfEventCompletedRequired("unknown"));
    }

    [Fact]
    public void EndStatsCountTriesAndATieWinsAndAWinSticks()
    {
        var career = Career();
        career.SetCurrentEvent("easy-0");
        // A player score of 50 against 60 is no win. The next call's 60 against 60 counts as a win
        // and completes the event.
        career.SetEventEndStats(50, 60, "Bob");
        var careerEvent = career.GetEventByCode("easy-0");
        Assert.False(careerEvent.win);
        Assert.False(careerEvent.completed);
        career.SetEventEndStats(60, 60, "Bob");
        Assert.True(careerEvent.win);
        Assert.True(careerEvent.completed);
        // A later loss keeps the earlier win but still counts the try and overwrites score and
        // opponent, so three calls give 3 tries.
        career.SetEventEndStats(20, 70, "Cy");
        Assert.True(careerEvent.win);
        Assert.Equal(3, careerEvent.tries);
        Assert.Equal(20, careerEvent.playerScore);
        Assert.Equal("Cy", careerEvent.opponentName);

        career.SetCurrentEvent("medium-0");
        // Changing currentEvent is seen through GetEventByCode. With no win required, a 0-to-70
        // loss still marks the event completed.
        career.currentEvent.requiredWin = false;
        career.SetEventEndStats(0, 70, "Cy");
        Assert.True(career.GetEventByCode("medium-0").completed);
        // A reset career forgets the event it had picked, and that event's results.
        career.Reset();
        Assert.Equal(0, career.GetCurrentEvent().tries);
    }

    [Fact]
    public void TheEventIndexCountsWithinItsDifficultyAndClampsWhenNotFound()
    {
        var career = Career();
        career.SetCurrentEvent("easy-1");
        // easy-1 is the second easy event, so index 1. Medium has events but none is current,
        // giving 0; hard has none at all, giving -1.
        Assert.Equal(1, career.GetEventIndexByDifficulty(MITETORCareerDifficulty.EASY));
        Assert.Equal(0, career.GetEventIndexByDifficulty(MITETORCareerDifficulty.MEDIUM));
        Assert.Equal(-1, career.GetEventIndexByDifficulty(MITETORCareerDifficulty.HARD));
    }
}
