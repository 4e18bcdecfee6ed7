/*
 * Drives a new player from the promo into the main menu and through its items, checking the files
 * written to the save folder and the text each level shows. ToMenu passes the promo with a swipe
 * and a tap. Open then reaches a menu item by swiping 720 per item from the first. Several tests
 * reopen the same save folder with a second Play to check what the first run saved. The options
 * tests wait 4 seconds after a change so the profile is saved before the file is read.
 */
using System.IO;
using Impossible.Engine.Json;
using UnityEngine;
using Xunit;

public class MenusTests
{
    /// <summary>A new player passes the promo to the main menu.</summary>
    static Play ToMenu(Play play = null)
    {
        play = play ?? new Play();
        // A swipe of 1800 at the promo, then a tap, reaches the main menu.
        play.Do("wait 1", "swipe 1800", "tap 480 320", "wait 1");
        return play;
    }

    /// <summary>Opens the main menu's item by swiping to it and tapping it.</summary>
    static string Open(Play play, int item)
    {
        // Item 0 is already centred, so no swipe is made for it.
        if (item > 0) play.Do("swipe " + 720 * item);
        return play.Do("tap 480 320", "wait 1");
    }

    static MITETORProfile SavedProfile(Play play)
    {
        return JsonMapper.ToObject<MITETORProfile>(File.ReadAllText(Path.Combine(play.Save, "profile-player.json")));
    }

    [Fact]
    public void TheFirstStartWritesTheSavedStateAndTheSecondReadsIt()
    {
        var first = new Play();
        foreach (var file in new[] { "config.json", "profile-player.json", "career-player.json" })
            Assert.True(File.Exists(Path.Combine(first.Save, file)), file);
        // The first start writes the profile with loginCount 0. The second start with the same
        // folder reads it and raises it to 1.
        Assert.Equal(0, SavedProfile(first).loginCount);
        var screen = first.Do("wait 1");
        Assert.Contains("== level: UI - Promo", screen);
        Assert.Contains("sound Sounds volume 1", screen);
        // The start level loaded again keeps the one global that came first.
        var global = Object.FindObjectOfType(typeof(MITETORGlobal));
        Host.LoadLevelNow("UI - Start");
        Assert.Contains("== level: UI - Promo", first.Do("wait 1"));
        // Loading the start level again must leave only the first global object, not a second one.
        Assert.Equal(new[] { global }, Object.FindObjectsOfType(typeof(MITETORGlobal)));

        var second = new Play(save: first.Save);
        Assert.Equal(1, SavedProfile(second).loginCount);
        Assert.Contains("== level: UI - Promo", second.Do("wait 1"));
    }

    [Fact]
    public void EachMenuItemOpensItsLevelByTheFlowAndBackReturns()
    {
        var play = ToMenu();
        Assert.Contains("== level: UI - Options", Open(play, 1));
        // The trailing newline makes this match the main menu level "UI" and not any "UI - ..."
        // level.
        Assert.Contains("== level: UI\n", play.Do("tap Back", "wait 1"));
        Assert.Contains("== level: UI - Records", Open(play, 2));
        Assert.Contains("== level: UI\n", play.Do("tap Back", "wait 1"));
        Open(play, 0);
        // Item 0 opens race mode select, checked through the flow's current node.
        Assert.Equal("UI - Race Mode Select", GameObject.Find("Globals").GetComponent<MITETORGlobal>().uiFlow.CurrentNode.name);
    }

    [Fact]
    public void OptionsAreSavedIntoTheProfileAndMusicSetsTheAmbienceVolume()
    {
        var play = ToMenu();
        Open(play, 1);
        var screen = play.Do("slide Music Volume 0.25", "slide Effects Volume 0.75", "toggle Use Left-Handed Controls", "wait 4");
        // The music slider sets the Sounds volume.
        Assert.Contains("sound Sounds volume 0.25", screen);
        var profile = SavedProfile(play);
        // Volumes are compared to 5 decimal places.
        Assert.Equal(0.25, profile.gameSettingMusicVolume, 5);
        Assert.Equal(0.75, profile.gameSettingSoundVolume, 5);
        Assert.False(profile.gameSettingRightHanded);
    }

    [Fact]
    public void AnOptionsChangeSavesOnceThenSettlesUntilTheNextChange()
    {
        var play = ToMenu();
        Open(play, 1);
        string file = Path.Combine(play.Save, "profile-player.json");
        play.Do("slide Music Volume 0.25", "wait 4");
        Assert.True(File.Exists(file));
        File.Delete(file);
        play.Do("wait 4");
        // Once saved, the profile is not written again while nothing changes, so the deleted file
        // stays gone.
        Assert.False(File.Exists(file));
        play.Do("toggle Use Right-Handed Controls", "wait 4");
        Assert.False(SavedProfile(play).gameSettingRightHanded);
    }

    [Fact]
    public void RecordsShowTheProfileStatistics()
    {
        var first = new Play();
        var profile = MITETORProfiles.Current;
        profile.username = "Ann";
        profile.SetStatisticValue("total-time-played", 95.5);
        profile.SetStatisticValue("total-times-played", 4.0);
        profile.SetStatisticValue("total-wins", 3.0);
        profile.SetStatisticValue("total-losses", 1.0);
        // Saves the changed profile to disk so that the second run below reads it.
        MITETORState.Instance.SaveProfile();

        var screen = Open(ToMenu(new Play(save: first.Save)), 2);
        // Win % is 3 wins out of 3 + 1 games, shown as 75.00%. Time played keeps two decimals.
        foreach (var line in new[] { "Name: Ann", "Time Played: 95.50", "Times Played: 4", "Wins: 3", "Losses: 1", "Win %: 75.00%" })
            Assert.Contains("text " + line + "\n", screen);
    }

    [Fact]
    public void HelpAndComingSoonOpenAndGoBack()
    {
        var play = ToMenu();
        Assert.Contains("== level: UI - Help", Open(play, 3));
        Assert.Contains("== level: UI\n", play.Do("tap Back", "wait 1"));
        Assert.Contains("== level: UI - Coming Soon", Open(play, 4));
        Assert.Contains("== level: UI\n", play.Do("tap Back", "wait 1"));
    }
}
