/*
 * Covers features outside the menus: copying packaged data on a first Android run, the
 * device-location lookup, the GUI Features demo level, screen scaling to a 3:2 view, and JSON
 * round trips of results, promo and NPC data. Capture redirects a console stream for one call, so
 * tests can check log text. Data builds paths into the shipped data folder that copied files are
 * compared against. The screen-size test changes Host.ScreenWidth and Host.ScreenHeight and sets
 * them back to 960 by 640 in a finally block. Host state is shared, so other tests would otherwise
 * see the changed size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Impossible.Engine.Json;
using Impossible.Game.Racing;
using Impossible.Graphics;
using Player;
using UnityEngine;
using Xunit;

public class FeaturesTests
{
    /// <summary>What the run wrote to standard error (the logs) or, with stdout, to standard output.</summary>
    public static string Capture(System.Action run, bool stdout = false)
    {
        // Keeps the current writer so the finally block can restore it even if run throws.
        TextWriter saved = stdout ? Console.Out : Console.Error, log = new StringWriter();
        System.Action<TextWriter> set = stdout ? Console.SetOut : Console.SetError;
        set(log);
        try { run(); } finally { set(saved); }
        return log.ToString();
    }

    static string Data(string name)
    {
        // A default Options names the shipped data folder, which is the source the first-run copy
        // reads from.
        return Path.Combine(new Options().DataFolder(), name);
    }

    [Fact]
    public void AnAndroidFirstRunCopiesTheManifestFilesFromThePackageThenGoesOn()
    {
        var play = new Play("Android");
        Assert.Contains("== level: UI - Promo", play.Do("wait 1"));
        var listed = JsonMapper.ToObject<List<string>>(File.ReadAllText(Data("manifest.json")));
        Assert.Contains("tracks.json", listed);
        foreach (var name in listed)
            Assert.Equal(File.ReadAllBytes(Data(name)), File.ReadAllBytes(Path.Combine(play.Save, name)));
    }

    [Fact]
    public void UncompressingKeepsTheFilesAlreadyInTheSaveFolderAndWritesNoneThatCantBeRead()
    {
        var save = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(save);
        File.WriteAllText(Path.Combine(save, "tracks.json"), "[]");
        // The shipped data, with a manifest that also names a file the package lacks.
        var data = save + "-data";
        // Copies the whole data tree beside the save folder, so the manifest can be replaced
        // without touching the shipped data.
        foreach (var file in Directory.GetFiles(Data(""), "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(data, Path.GetRelativePath(Data(""), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        File.WriteAllText(Path.Combine(data, "manifest.json"), "[\"missing.json\", \"tracks.json\", \"vehicles.json\"]");
        new Play("Android", save, o => o.Data = data).Do("wait 1");
        // The existing tracks.json keeps its "[]" content instead of being overwritten by the
        // packaged copy.
        Assert.Equal("[]", File.ReadAllText(Path.Combine(save, "tracks.json")));
        Assert.True(File.Exists(Path.Combine(save, "vehicles.json")));
        // A listed name the package lacks is skipped, and no empty file is created for it.
        Assert.False(File.Exists(Path.Combine(save, "missing.json")));
    }

    [Theory]
    [InlineData("51.5,-0.12", 1, "Location: 51.5 -0.12 0 0 0")]
    [InlineData("failed", 1, "User denied access to device location")]
    [InlineData("never", 21, "Timed out")]
    public void TheGlobalLooksForTheDeviceLocationOnAnIPhone(string location, int seconds, string printed)
    {
        try
        {
            // The Location option sets what the device reports. "never" never answers, and the 21
            // seconds waited must cover the lookup's timeout.
            var log = Capture(() => new Play(setup: o => o.Location = location).Do("wait " + seconds));
            Assert.Contains(printed, log);
        }
        finally
        {
            // Runs in finally, so it also runs when the assertion above fails.
            Host.LocationFailed();
        }
    }

    [Fact]
    public void TheGuiFeaturesLevelPagesItsDemoAndHoldsTheSmallComponents()
    {
        var play = new Play(setup: o => o.Level = "GUI Features");
        var screen = play.Screen;
        Assert.Contains("gui Label \"Logo\"", screen);
        Assert.Contains("gui Texture \"logo\"", screen);
        Assert.Contains("gui Button \"Prev\" (disabled)", screen);
        // Seven Next clicks reach the last page, where Next is disabled, just as Prev is on the
        // first page.
        for (int i = 0; i < 7; i++) screen = play.Do("click Next");
        Assert.Contains("gui Label \"Links\"", screen);
        Assert.Contains("gui Button \"Next\" (disabled)", screen);
        // Page 6 shows each background for 5 s from when it was entered.
        screen = play.Do("click Prev", "wait 6");
        Assert.Contains("gui Texture \"background 2\"", screen);

        // The two vertical sliders share one value.
        Assert.Equal(2, play.Do("slide VerticalSlider 7").Split('\n').Count(l => l.Contains("gui VerticalSlider \"\" = 7")));

        Assert.False(iPhoneKeyboard.autorotateToPortrait || iPhoneKeyboard.autorotateToPortraitUpsideDown ||
            iPhoneKeyboard.autorotateToLandscapeLeft || iPhoneKeyboard.autorotateToLandscapeRight);
        // The two pedal controls sit symmetrically at x -6 and 6, both at y -5.
        Assert.Equal(new Vector3(-6f, -5f, 0f), GameObject.Find("Throttle").transform.position);
        Assert.Equal(new Vector3(6f, -5f, 0f), GameObject.Find("Brake").transform.position);

        var race = (RaceSettings)UnityEngine.Object.FindObjectOfType(typeof(RaceSettings));
        Assert.Equal("Long Beach", race.trackSettings.environmentName);
        Assert.Equal("Player 1", Assert.IsType<HumanCompetitorSettings>(race.competitorSettings[0]).name);
        Assert.Equal("Orange Zebra", Assert.IsType<NetworkCompetitorSettings>(race.competitorSettings[1]).vehiclePaintSchemeName);

        // Back to the main menu, which sends a player without the start to it, and so to the promo.
        Assert.Contains("== level: UI - Promo", play.Do("tap Main Menu", "wait 1"));
    }

    [Theory]
    [InlineData(1136, 640, 0.0775f, 0f, 0.8451f, 1f, 1f, 1f)]
    [InlineData(1024, 768, 0f, 0.0556f, 1f, 0.8889f, 1.0667f, 1.0672f)]
    public void TheScreenScalerBoxesTheViewToThreeByTwoAndScalesTheGui(int width, int height,
        float x, float y, float w, float h, float scaleX, float scaleY)
    {
        Host.ScreenWidth = width;
        Host.ScreenHeight = height;
        try
        {
            new Play(setup: o => o.Level = "GUI Features");
            var rect = ((MITETORScreenScaler)UnityEngine.Object.FindObjectOfType(typeof(MITETORScreenScaler))).camera.rect;
            var scale = ((GUILayout2)UnityEngine.Object.FindObjectOfType(typeof(GUILayout2))).pixelScale;
            Assert.Equal(new[] { x, y, w, h, scaleX, scaleY }, new[] { rect.x, rect.y, rect.width, rect.height, scale.x, scale.y },
                (a, b) => Math.Abs(a - b) < 1e-3);
        }
        finally
        {
            Host.ScreenWidth = 960;
            Host.ScreenHeight = 640;
        }
    }

    [Fact]
    public void ResultsAndPromoAnswersComeBackFromJson()
    {
        // The promo unlock request serialises its code under the key "code".
        Assert.Contains("\"code\":\"ABC\"", JsonMapper.ToJson(new MITETORPromoUnlock { code = "ABC" }));
        var results = new MITETORRaceResultsData();
        var player = new MITETORRaceResultPlayer { playerName = "Ann", score = 120.5 };
        var clipping = new MITETORRaceResultClipping();
        clipping.items.Add(new MITETORRaceResultClippingItem { turn = 2, turnValue = 40 });
        player.clipRounds.Add(new MITETORRaceResultClippingRound { clippings = { clipping } });
        results.players.Add(player);
        var back = JsonMapper.ToObject<MITETORRaceResultsData>(results.ToJson()).players[0];
        // The round trip must keep nested lists, players down to clipping items, as well as
        // fractional scores.
        Assert.Equal((120.5, 40), (back.score, back.clipRounds[0].clippings[0].items[0].turnValue));
    }

    [Fact]
    public void NpcValuesAreReplacedByCodeAndCareerTempEventsGoOnReset()
    {
        var npc = NONPCs.Current;
        Assert.Equal("Long Beach", npc.GetNPCValue("track"));
        npc.SetNPCValue("track", "Harbor Docks");
        Assert.Equal("Harbor Docks", npc.GetNPCValue("track"));
        // A code with no value gives an empty string, not null.
        Assert.Equal("", npc.GetNPCValue("missing"));
        // Resets the shared NPC object after the change above.
        npc.Reset();

        var career = new MITETORCareer();
        career.ClearEvents();
        career.LoadTempEvents();
        // Temp events are exactly event1 and event2 once the list has been cleared.
        Assert.Equal(new[] { "event1", "event2" }, career.events.Keys.OrderBy(k => k));
        career.ResetEvents();
        // ResetEvents drops the temp events.
        Assert.False(career.events.ContainsKey("event1"));
    }
}
