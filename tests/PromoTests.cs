/*
 * Drives the promo and promo unlock screens through the Play harness and checks how unlock answers
 * change what is shown and what the saved profile holds. Promo reaches either screen, Profile
 * reads the saved profile file, Answer builds a finished request from a file in the save folder,
 * and Scene finds the live unlock scene. One test talks to a separate rewards server process
 * through a host mapping; the others feed answers straight into the scene's response handling.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ResponseObject = Impossible.Net.WebRequest.ResponseObject;
using UnityEngine;
using Xunit;

public class PromoTests
{
    /// <summary>
    /// The text the unlock scene shows whenever a request brings back no usable answer; two tests
    /// compare the on-screen label with it.
    /// </summary>
    const string ErrorMessage = "Error receiving unlock response, please try another code or try again later.";

    // A player on the start's promo screen; unlock: item 0 picked, so on the promo unlock screen.
    static Play Promo(bool unlock, Action<Player.Options> setup = null)
    {
        // Each Play gets its own save folder, so profile reads below see only this player's state.
        var play = new Play(setup: setup);
        // Line endings are stripped so the newline in the expected level header matches on any
        // platform.
        Assert.Contains("== level: UI - Promo\n", play.Do("wait 1").Replace("\r", ""));
        if (unlock) Assert.Contains("== level: UI - Promo Unlock", play.Do("tap 480 320", "wait 1"));
        return play;
    }

    static string Profile(Play play)
    {
        // Takes the first file matching the profile pattern; the tests assume the save folder
        // holds exactly one.
        return File.ReadAllText(Directory.GetFiles(play.Save, "profile*.json")[0]);
    }

    // A finished request whose answer is text (null: the request failed).
    static ResponseObject Answer(Play play, string text)
    {
        // The answer lives in the player's save folder, so tests running in parallel do not share
        // it.
        string file = Path.Combine(play.Save, "answer.json");
        // Deleting the file makes the file URL below fail to load, which is how a failed request
        // is produced.
        if (text != null) File.WriteAllText(file, text);
        else File.Delete(file);
        // A WWW over a file URL gives a real finished request without any network.
        var www = new WWW("file://" + file);
        return new ResponseObject { www = www };
    }

    static NOSUIPromoUnlockScene Scene()
    {
        // The scene is found by type, so only one unlock scene may be loaded.
        return (NOSUIPromoUnlockScene)UnityEngine.Object.FindObjectOfType(typeof(NOSUIPromoUnlockScene));
    }

    [Fact]
    public void ThePromosFirstItemOpensTheUnlockScreenAndItsSecondLeadsBackToTheMenu()
    {
        var play = Promo(true);
        // Back from the unlock screen returns to the promo screen.
        Assert.Contains("== level: UI - Promo\n", play.Do("tap Back", "wait 1").Replace("\r", ""));
        // The swipe moves the promo carousel on to its second item, and tapping that leaves the
        // promo for the main menu.
        var screen = play.Do("swipe 1800", "tap 480 320", "wait 1");
        Assert.Contains("== level: UI\n", screen.Replace("\r", ""));
    }

    [Fact]
    public void TheRewardsServerRefusesEachCodeWithItsMessageAndWhenStoppedTheErrorIsShown()
    {
        // The server gets a port known to be free, so several runs do not clash.
        int port = Play.FreePort();
        // Runs the server with the same dotnet host as the tests when the environment names one,
        // otherwise the dotnet on the path.
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(typeof(RewardsServer.Program).Assembly.Location);
        start.ArgumentList.Add(port.ToString());
        var server = Process.Start(start);
        try
        {
            // The server's first output line means it is listening; reading it blocks until then,
            // so no request is sent too early.
            Assert.StartsWith("rewards stand-in on", server.StandardOutput.ReadLine());
            // The host map sends the rewards host name to the local server on the chosen port.
            var play = Promo(true, o => o.HostMap.Add("www.rewards.example=127.0.0.1:" + port));
            // An empty code is refused with its own message.
            Assert.Contains("\"No code was entered. Please enter an unlock code.\"", play.Do("click Unlock"));
            var screen = play.Do("type X-42 & 0", "click Unlock");
            // The refusal message echoes the typed code as entered, special characters included.
            Assert.Contains("gui Label \"The code 'X-42 & 0' is not a valid unlock code.\"", screen);
            // Waiting for exit makes sure the port is closed before the next unlock is tried.
            server.Kill();
            server.WaitForExit();
            Assert.Contains("gui Label \"" + ErrorMessage + "\"", play.Do("click Unlock"));
            // A failed request keeps the player on the unlock screen and leaves the profile
            // locked.
            Assert.Contains("== level: UI - Promo Unlock", play.Do("wait 1"));
            Assert.Contains("\"promoUnlocked\":false", Profile(play));
            Assert.Contains("== level: UI - Promo\n", play.Do("tap Back", "wait 1").Replace("\r", ""));
        }
        finally
        {
            // Kills the server only when an assertion failed before the test killed it itself.
            if (!server.HasExited) server.Kill();
        }
    }

    [Fact]
    public void CodeZeroIsValidAndItsCallbackSavesTheProfileUnlocked()
    {
        var play = Promo(true);
        var scene = Scene();
        scene.promoCode = "TEST-CODE";
        // Handling the answer alone only parses it: the profile below is still locked.
        var response = scene.HandleResponseObject(Answer(play, "{\"code\":\"0\",\"message\":\"Unlocked\"}"));
        Assert.True(response.validResponse);
        Assert.Equal(0, response.error);
        Assert.Equal("Unlocked", response.message);
        // The parsed JSON keeps the code as a string, even though error holds it as the number 0.
        Assert.Equal("0", (string)response.dataValue["code"]);
        Assert.Contains("\"promoUnlocked\":false", Profile(play));

        // The callback is not public, so it is reached through reflection; unlike
        // HandleResponseObject it saves the profile with the typed code and leaves for the main
        // menu.
        typeof(NOSUIPromoUnlockScene).GetMethod("HandlePromoUnlockCallback", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(scene, new object[] { Answer(play, "{\"code\":\"0\",\"message\":\"Unlocked\"}") });
        Assert.Contains("\"promoUnlocked\":true", Profile(play));
        Assert.Contains("\"promoUnlockCode\":\"TEST-CODE\"", Profile(play));
        Assert.Contains("== level: UI\n", play.Do("wait 1").Replace("\r", ""));
    }

    [Fact]
    public void OtherCodesAreRefusedWithTheirMessageAndNoTextGivesTheErrorMessage()
    {
        var play = Promo(true);
        var scene = Scene();
        // A non-zero code is a refusal: error takes its number, dataValue stays null and the
        // server's message becomes the scene's message.
        var refused = scene.HandleResponseObject(Answer(play, "{\"code\":\"7\",\"message\":\"Code expired\"}"));
        Assert.False(refused.validResponse);
        Assert.Equal(7, refused.error);
        Assert.Equal("Code expired", refused.message);
        Assert.Null(refused.dataValue);
        Assert.Equal("Code expired", scene.promoUnlockResponseMessage);

        // With the answer file deleted the request fails, and the scene falls back to the fixed
        // error message.
        var missing = scene.HandleResponseObject(Answer(play, null));
        Assert.False(missing.validResponse);
        Assert.Equal(ErrorMessage, scene.promoUnlockResponseMessage);
        // A short wait is enough for the label to draw the error message.
        Assert.Contains("gui Label \"" + ErrorMessage + "\"", play.Do("wait 0.1"));
        Assert.Contains("\"promoUnlocked\":false", Profile(play));
    }
}
