/*
 * Covers the selection screens before a race: race mode, track and vehicle, each a carousel whose
 * picks are stored in the race settings. AtRaceModeSelect brings a new player to race mode select,
 * with a profile saved as promo-unlocked when asked. Locked picks show the lock icon and lead to
 * the promo screen, yet their pick is still stored. The later tests set the carousel's nearest
 * item or angle directly and call the scene's handlers.
 */
using System;
using System.IO;
using Impossible.Engine;
using Impossible.Game.Racing;
using Impossible.UI;
using UnityEngine;
using Xunit;

public class SelectTests
{
    /// <summary>A new player at race mode select; behind the lock when its own save folder starts promo-unlocked.</summary>
    static Play AtRaceModeSelect(bool unlocked = false)
    {
        string save = null;
        if (unlocked)
        {
            // The unlocked player gets its own new temporary save folder so the saved profile
            // affects no other test.
            save = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(save);
            // A minimal profile holding only the unlock flag and its file name.
            File.WriteAllText(Path.Combine(save, "profile-player.json"), "{\"promoUnlocked\":true,\"fileName\":\"profile-player.json\"}");
        }
        var play = new Play(save: save);
        // Only the locked player needs the promo-screen steps before the taps that reach race mode
        // select.
        if (!unlocked) play.Do("wait 1", "swipe 1800", "tap 480 320");
        Assert.Contains("== level: UI - Race Mode Select", play.Do("wait 1", "tap 480 320", "wait 1"));
        return play;
    }

    static RaceSettings Settings
    {
        get { return Objects.FindObject<RaceSettings>(); }
    }

    [Fact]
    public void PracticeSetsTheGameTypeAndAHumanAndARandomAIThenGoesToTrackSelect()
    {
        var play = AtRaceModeSelect();
        Assert.DoesNotContain("Lock Icon", play.Screen);
        Assert.Contains("== level: UI - Track Select", play.Do("tap 480 320", "wait 1"));
        Assert.Equal(MITETORGameType.GAME_TYPE_PRACTICE, MITETORGameState.Instance.gameType);
        var seats = Settings.competitorSettings;
        Assert.Equal(2, seats.Length);
        Assert.IsType<HumanCompetitorSettings>(seats[0]);
        var ai = Assert.IsType<AICompetitorSettings>(seats[1]);
        // The AI's vehicle, paint and sound together must match one entry of the vehicle list.
        Assert.Contains(Vehicles.GetInfoList(), v => v.vehicleName == ai.vehicleName && v.paintSchemeName == ai.vehiclePaintSchemeName && v.soundSchemeName == ai.vehicleSoundSchemeName);
    }

    [Fact]
    public void LockedModesShowTheLockIconAndGoToThePromo()
    {
        var play = AtRaceModeSelect();
        // Each swipe moves one mode on; the second and third modes are both locked.
        Assert.Contains("text Lock Icon: Locked", play.Do("swipe 1200"));
        Assert.Contains("text Lock Icon: Locked", play.Do("swipe 1200"));
        Assert.DoesNotContain("Lock Icon", play.Do("swipe -2400"));
        Assert.Contains("== level: UI - Promo", play.Do("swipe 1200", "tap 480 320", "wait 1"));
        // Picking a locked mode still sets its game type before going to the promo.
        Assert.Equal(MITETORGameType.GAME_TYPE_MATCHUP, MITETORGameState.Instance.gameType);
    }

    [Fact]
    public void TrackSelectShowsEachTrackAndStoresThePickUnlockedOrLocked()
    {
        var play = AtRaceModeSelect();
        var screen = play.Do("tap 480 320", "wait 1");
        Assert.Contains("carousel Carousel [images/track-long-beach-title.png, images/track-harbor-docks-title.png] at 0", screen);
        Assert.Contains("billboard images/track-long-beach-preview.png alpha 1.00", screen);
        // The swipe moves to the second track, whose preview replaces the first and which is
        // locked.
        screen = play.Do("swipe 1800");
        Assert.Contains("billboard images/track-harbor-docks-preview.png alpha 1.00", screen);
        Assert.DoesNotContain("long-beach-preview", screen);
        Assert.Contains("text Lock Icon: Locked", screen);
        Assert.DoesNotContain("Lock Icon", play.Do("swipe -1800"));
        Assert.Contains("== level: UI - Vehicle Select", play.Do("tap 480 320", "wait 1"));
        Assert.Equal("Long Beach", Settings.trackSettings.environmentName);
        Assert.Contains("== level: UI - Track Select", play.Do("tap Back Button", "wait 1"));
        Assert.Contains("== level: UI - Promo", play.Do("swipe 1800", "tap 480 320", "wait 1"));
        // Picking the locked track still stores its environment before the promo opens.
        Assert.Equal("Harbor Docks", Settings.trackSettings.environmentName);
    }

    [Fact]
    public void VehicleSelectStoresTheHumanVehicleUnlockedOrLocked()
    {
        var play = AtRaceModeSelect();
        play.Do("tap 480 320", "wait 1", "tap 480 320", "wait 1");
        var screen = play.Do("swipe 1800");
        // The carousel lists both paint schemes of the 370z and rests on the second.
        Assert.Contains("carousel Carousel [images/vehicle-370z-forsberg-title.png, images/vehicle-370z-orange-zebra-title.png] at 1", screen);
        Assert.Contains("text Lock Icon: Locked", screen);
        Assert.Contains("== level: UI - Promo", play.Do("tap 480 320", "wait 1"));
        var human = Settings.GetHumanCompetitorSettings();
        // The locked paint scheme is stored even though the promo is shown.
        Assert.Equal("Orange Zebra", human.vehiclePaintSchemeName);
        // The promo's way back leads by the flow to track select; from there on to an unlocked vehicle.
        Assert.Contains("== level: UI - Track Select", play.Do("swipe 1800", "tap 480 320", "wait 1"));
        play.Do("tap 480 320", "wait 1", "tap 480 320", "wait 1");
        Assert.Equal("Race", GameObject.Find("Globals").GetComponent<MITETORGlobal>().uiFlow.CurrentNode.name);
        // Picking the first vehicle again overwrites the locked paint with Forsberg.
        Assert.Equal(new[] { "370z", "Forsberg", "370z" }, new[] { human.vehicleName, human.vehiclePaintSchemeName, human.vehicleSoundSchemeName });
        // The race paints the human's car with the pick.
        Assert.Contains("(MITETORDriftHandheldController) paint Forsberg at -4.0, 0.0", play.Do("wait 0.1"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OnlyUnlockLevelZeroIsOpenUnlessThePromoIsUnlocked(bool promoUnlocked)
    {
        var play = AtRaceModeSelect(promoUnlocked);
        play.Do("tap 480 320", "wait 1");
        var track = Objects.FindObject<NOSUITrackSelectScene>();
        var carousel = Objects.FindObject<Carousel>();
        // Setting the nearest item directly picks which item the lock check looks at.
        carousel.NearestItemIndex = 1;
        Assert.Equal(promoUnlocked, track.IsSelectedTrackUnlocked);
        carousel.NearestItemIndex = 0;
        Assert.True(track.IsSelectedTrackUnlocked);
        // The lock follows the nearest item, not the picked index: item 1 picked while resting on 0 goes on.
        track.MakeSelection(1);
        Assert.Contains("== level: UI - Vehicle Select", play.Do("wait 1"));
        var vehicle = Objects.FindObject<NOSUIVehicleSelectScene>();
        carousel = Objects.FindObject<Carousel>();
        carousel.NearestItemIndex = 1;
        Assert.Equal(promoUnlocked, vehicle.IsSelectedVehicleUnlocked);
        carousel.NearestItemIndex = 0;
        Assert.True(vehicle.IsSelectedVehicleUnlocked);
    }

    [Fact]
    public void PreviewsFadeWithTheDeviationAndHideAtNone()
    {
        var play = AtRaceModeSelect();
        play.Do("tap 480 320", "wait 1");
        var scene = Objects.FindObject<NOSUITrackSelectScene>();
        var carousel = Objects.FindObject<Carousel>();
        var lockRenderer = GameObject.Find("Lock Icon").renderer;
        // Two sections of 180 degrees: at 225 item 1 is 45 degrees off and item 0 135.
        carousel.transform.localEulerAngles = new Vector3(0f, 225f, 0f);
        // Handling the change while turning recomputes the preview alphas from the current angle:
        // alpha is 1 minus the item's deviation over 180, so 45 degrees gives 0.75 and 135 gives
        // 0.25.
        scene.HandleCarouselSelectionChanging(carousel);
        Assert.Equal(0.25f, scene.previews[0].Alpha, 3);
        Assert.Equal(0.75f, scene.previews[1].Alpha, 3);
        Assert.True(scene.previews[0].gameObject.active && scene.previews[1].gameObject.active);
        // The lock icon shows because item 1, the locked track, is the nearer one.
        Assert.True(lockRenderer.enabled);
        carousel.transform.localEulerAngles = Vector3.zero;
        scene.HandleCarouselSelectionChanging(carousel);
        Assert.Equal(1f, scene.previews[0].Alpha, 3);
        // At zero degrees item 1 is 180 degrees off, its alpha reaches zero and its preview is
        // deactivated; the lock hides because item 0 is open.
        Assert.False(scene.previews[1].gameObject.active);
        Assert.False(lockRenderer.enabled);
    }
}
