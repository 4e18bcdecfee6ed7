/*
 * Drives the UI layer both through the Play harness and directly. In starts a Play, registers a
 * level built by a callback, loads it and steps one frame. Quad makes a thin box-collided object
 * that presses and rays can hit. The tests cover carousel turning, index and deviation maths, and
 * the menu flow read from ui-flow.json. They also cover tap and swipe recognition from raw
 * presses, how the manager routes presses between hit controls and a full-screen carousel, action
 * buttons, and billboard meshes that follow their texture.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Impossible.Animation;
using Impossible.Engine.Json;
using Impossible.Input;
using Impossible.UI;
using Player;
using UnityEngine;
using Xunit;

public class UiTests
{
    // A player in the level that build makes.
    static Play In(System.Action build)
    {
        // The Play is built on the GUI Features level, then the test level is registered and
        // loaded in its place. "Other" is a second, empty level that level-loading actions can
        // move to.
        var play = new Play(setup: o => o.Level = "GUI Features");
        Host.RegisterLevel("UI Test", build);
        Host.RegisterLevel("Other", () => { });
        Host.LoadLevelNow("UI Test");
        // One frame lets the built objects wake and start before the test touches them.
        Host.Frame();
        return play;
    }

    static T Quad<T>(string name, Vector3 position) where T : Component
    {
        var quad = new GameObject(name);
        quad.transform.position = position;
        // The quad is 4 by 1 by 0.1 units, so its front face lies 0.05 in front of its centre,
        // which the world-point test relies on.
        quad.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 0.1f);
        return quad.AddComponent<T>();
    }

    static Flow LoadFlow()
    {
        // The flow comes from the game's own data folder, so the paths asserted below follow that
        // file.
        string text = File.ReadAllText(Path.Combine(new Options().DataFolder(), "ui-flow.json"));
        return Host.CreateAsset<Flow>(flow => flow.roots = JsonMapper.ToObject<List<Flow.Node>>(text));
    }

    static float[] Scales(Carousel carousel)
    {
        // Scales are read in child order and rounded to two places so eased values compare
        // exactly.
        return carousel.transform.Cast<Transform>().Select(item => (float)System.Math.Round(item.FindChild("Graphic").localScale.x, 2)).ToArray();
    }

    [Fact]
    public void ACarouselTurnsWithASwipeAndATapOnItFollowsTheFlow()
    {
        var play = new Play();
        // A second of play settles the start menu, whose report lists the carousel's two items and
        // index 0.
        Assert.Contains("[Enter Promo Code, Play Free] at 0", play.Do("wait 1"));
        var carousel = (Carousel)Object.FindObjectOfType(typeof(Carousel));
        // The front item is whole and opaque, the one behind shrunk and clear.
        Assert.Equal(new[] { 1f, 0.5f }, Scales(carousel));
        // The item behind has alpha 0 on its renderer.
        Assert.Equal(0f, carousel.transform.GetChild(1).GetComponentInChildren<Renderer>().material.color.a);

        // A long swipe turns to index 1 and swaps which item is full size.
        Assert.Contains("at 1", play.Do("swipe 1800"));
        Assert.Equal(new[] { 0.5f, 1f }, Scales(carousel));
        // Play Free retreats from the flow's root, which stays: the menu.
        Assert.Contains("== level: UI\n", play.Do("tap 480 320", "wait 1").Replace("\r", ""));

        // After the reload, a shorter swipe again reaches index 1, and a tap there leaves the
        // global flow on the Options node.
        Assert.Contains("at 1", play.Do("swipe 720"));
        play.Do("tap 480 320");
        var global = (MITETORGlobal)Object.FindObjectOfType(typeof(MITETORGlobal));
        Assert.Equal("Options", global.uiFlow.CurrentNode.name);
    }

    [Fact]
    public void FlowPathsGoRootFirstAndAdvanceWithoutAnIndexNeedsASingleChild()
    {
        // The flow asset is created outside any level, so the host is reset first.
        Host.Reset();
        var flow = LoadFlow();
        // A fresh flow offers more than one way on, so Advance without an index throws
        // InvalidOperationException.
        Assert.Throws<System.InvalidOperationException>(() => flow.Advance());
        // The path lists child indices from the root down: 0, then 0, then 2, then 0. An unknown
        // name gives null, not an empty path.
        Assert.Equal(new[] { 0, 0, 2, 0 }, flow.FindPathByName("Career Event Select"));
        Assert.Null(flow.FindPathByName("Nowhere"));
        // JumpTo takes either a name or a path, and Retreat returns the parent node.
        flow.JumpTo("Career Event Select");
        Assert.Equal("Career Start", flow.Retreat().name);
        flow.JumpTo(flow.FindPathByName("Track Select"));
        // Advance without an index succeeds here because the node has a single way on; Advance(0)
        // picks the first child explicitly.
        Assert.Equal("Vehicle Select", flow.Advance().name);
        Assert.Equal("Race", flow.Advance(0).name);
    }

    [Fact]
    public void CarouselIndexAndDeviationFollowItsRotation()
    {
        Carousel carousel = null;
        In(() =>
        {
            carousel = new GameObject("Carousel").AddComponent<Carousel>();
            // Five sections of 72° each but only three items, so sections 3 and 4 are unused.
            carousel.sections = 5;
            for (int i = 0; i < 3; i++) carousel.AddItem(new GameObject("Graphic " + i).transform, null);
        });
        // Setting the index turns the carousel, and reading it back gives the same item.
        carousel.NearestItemIndex = 2;
        Assert.Equal(2, carousel.NearestItemIndex);
        // Turned back past item 0 into the unused sections: still item 0, then the last item.
        carousel.transform.localEulerAngles = new Vector3(0f, 72f, 0f);
        Assert.Equal(0, carousel.NearestItemIndex);
        carousel.transform.localEulerAngles = new Vector3(0f, 144f, 0f);
        Assert.Equal(2, carousel.NearestItemIndex);

        carousel.transform.localEulerAngles = new Vector3(0f, -36f, 0f);
        // At -36°, halfway between items 0 and 1, both read 0.5 and the far item 2 reads 0.
        Assert.Equal(0.5f, carousel.DeviationFromItem(0), 3);
        Assert.Equal(0.5f, carousel.DeviationFromItem(1), 3);
        Assert.Equal(0f, carousel.DeviationFromItem(2), 3);

        int changing = 0;
        carousel.SelectionChanging += sender => changing++;
        carousel.NearestItemIndex = 0;
        // While the 0.5 s expansion runs the index reads -1. After 0.6 s it is 0 again, and one
        // SelectionChanging has been raised across the index set and the expansion.
        carousel.Expand(0.5f, EaseType.Out);
        Assert.Equal(-1, carousel.NearestItemIndex);
        Host.Run(0.6f);
        Assert.Equal(0, carousel.NearestItemIndex);
        Assert.Equal(1, changing);
    }

    static Gesture.State Feed(Gesture gesture, params (PressPhase phase, float x)[] presses)
    {
        // Every press shares the same two integer arguments and y of 100; only phase and x vary.
        // The state after the last press is returned.
        foreach (var press in presses) gesture.HandlePress(new Press(press.phase, 1, 1, new Vector2(press.x, 100f)));
        return gesture.CurrentState;
    }

    [Fact]
    public void ATapEndsNearAndSoonAfterItBegan()
    {
        Host.Reset();
        var tap = new TapGesture();
        int raised = 0;
        tap.TapStateChanged += sender => raised++;
        // A 5-pixel move is recognised and raises TapStateChanged once. A 20-pixel move fails, a
        // press that never began fails, and an end 0.6 s after the begin fails.
        Assert.Equal(Gesture.State.Recognized, Feed(tap, (PressPhase.Began, 100f), (PressPhase.Ended, 105f)));
        Assert.Equal(1, raised);
        tap.Reset();
        Assert.Equal(Gesture.State.Failed, Feed(tap, (PressPhase.Began, 100f), (PressPhase.Moved, 120f)));
        tap.Reset();
        Assert.Equal(Gesture.State.Failed, Feed(tap, (PressPhase.Moved, 100f)));
        tap.Reset();
        Feed(tap, (PressPhase.Began, 100f));
        Host.Run(0.6f);
        Assert.Equal(Gesture.State.Failed, Feed(tap, (PressPhase.Ended, 100f)));
    }

    [Fact]
    public void ASwipeBeginsPastItsThresholdAndIsRecognisedWhenThePressEnds()
    {
        var swipe = new SwipeGesture();
        var seen = new List<Gesture.State>();
        swipe.SwipeStateChanged += sender => seen.Add(sender.CurrentState);
        // 5 pixels keep the swipe Possible. By x 160 it has begun and changed, with DeltaPosition
        // 60 measured from the start at 100.
        Assert.Equal(Gesture.State.Possible, Feed(swipe, (PressPhase.Moved, 100f), (PressPhase.Moved, 105f)));
        Feed(swipe, (PressPhase.Moved, 120f), (PressPhase.Moved, 160f));
        Assert.Equal(60f, swipe.DeltaPosition.x);
        Feed(swipe, (PressPhase.Ended, 160f));
        // One event per state: Began, Changed, then Recognized when the press ends.
        Assert.Equal(new[] { Gesture.State.Began, Gesture.State.Changed, Gesture.State.Recognized }, seen);
        seen.Clear();
        swipe.Reset();
        // A 2-pixel press never passes the threshold, so the swipe fails without raising its
        // event.
        Assert.Equal(Gesture.State.Failed, Feed(swipe, (PressPhase.Began, 100f), (PressPhase.Ended, 102f)));
        Assert.Empty(seen);
    }

    [Fact]
    public void TheManagerGivesAPressToAHitControlBeforeAFullScreenOne()
    {
        Button button = null;
        Carousel carousel = null;
        var play = In(() =>
        {
            Levels.Carousel(Levels.Camera(), "One", "Two");
            carousel = (Carousel)Object.FindObjectOfType(typeof(Carousel));
            button = Quad<Button>("Button", new Vector3(0f, 0f, 10f));
        });
        int clicks = 0, selected = 0, turning = 0;
        button.Click += sender => clicks++;
        carousel.Selected += sender => selected++;
        carousel.SelectionChanging += sender => turning++;
        // Tapping the button clicks it without selecting the carousel; a tap elsewhere on screen
        // selects the carousel only.
        play.Do("tap Button");
        Assert.Equal((1, 0), (clicks, selected));
        play.Do("tap 480 600");
        Assert.Equal((1, 1), (clicks, selected));
        // A drag from the button: its tap fails, the carousel's tap never saw the press begin, so
        // the carousel's swipe takes it.
        play.Do("swipe 180");
        Assert.Equal((1, 1), (clicks, selected));
        Assert.True(turning > 0);
    }

    [Fact]
    public void EachFingerPressesTheControlUnderItAndAControlsWorldPointIsWhereTheRayMeetsIt()
    {
        Button right = null;
        Camera camera = null;
        var play = In(() =>
        {
            camera = Levels.Camera();
            new GameObject("UI Manager").AddComponent<Manager>();
            Quad<Button>("Left", new Vector3(-3f, 0f, 10f));
            right = Quad<Button>("Right", new Vector3(3f, 0f, 10f));
        });
        int rights = 0;
        right.Click += sender => rights++;
        // One finger holds Left while another taps Right, and Right still gets exactly one click,
        // so each finger goes to its own control.
        play.Do("touch Left", "tap Right", "untouch Left", "wait 0.1");
        Assert.Equal(1, rights);

        var manager = (Manager)Object.FindObjectOfType(typeof(Manager));
        Vector3 point;
        // The screen point of the quad's centre is turned back into a ray that must meet the
        // quad's collider.
        Assert.True(manager.ScreenToWorldPoint(right, camera.WorldToScreenPoint(new Vector3(3f, 0f, 10f)), out point));
        // The ray to the quad's centre meets its front face at z 9.95.
        Assert.Equal(9.95f, point.z, 3);
        // The hit lies on the ray towards (3, 0, 10), so x shrinks with z: 3 × 9.95 / 10 = 2.985.
        Assert.Equal(3f * 9.95f / 10f, point.x, 3);
    }

    [Fact]
    public void AnActionButtonRunsEachPairsActionOnItsTarget()
    {
        GameObject spinner = null;
        var play = In(() =>
        {
            spinner = new GameObject("Spinner");
            Levels.Camera();
            new GameObject("UI Manager").AddComponent<Manager>();
            // A 0.1 s rotation to 90° about y, applied to the spinner target.
            var spin = Host.CreateAsset<TweenAction>(t => t.tweens = new List<Tween> {
                new Tween { type = Tween.Type.RotateTo, vector = new Vector3(0f, 90f, 0f), time = 0.1f } });
            Quad<ActionButton>("Later", new Vector3(-3f, 0f, 10f)).pairs = new List<ActionButton.Pair> {
                new ActionButton.Pair { target = spinner, action = spin },
                new ActionButton.Pair { action = Host.CreateAsset<OpenBrowserUrlAction>(o => o.url = "http://example.invalid/") },
                new ActionButton.Pair { action = Host.CreateAsset<LoadLevelAction>(l => { l.levelName = "Other"; l.delay = 1f; }) } };
            Quad<ActionButton>("Now", new Vector3(3f, 0f, 10f)).pairs = new List<ActionButton.Pair> {
                new ActionButton.Pair { action = Host.CreateAsset<LoadLevelAction>(l => l.levelName = "Other") } };
        });
        // The browser action's output is checked on stdout. By the time the tap returns the spin
        // has reached 90°, but the level load delayed by 1 s has not run.
        Assert.Contains("OpenURL: http://example.invalid/", FeaturesTests.Capture(() => play.Do("tap Later"), stdout: true));
        Assert.Equal(90f, spinner.transform.eulerAngles.y, 1);
        Assert.Equal("UI Test", Host.LevelName);
        play.Do("wait 1");
        // After one more second the delayed load has moved to the other level.
        Assert.Equal("Other", Host.LevelName);

        Host.LoadLevelNow("UI Test");
        // This button's load has no delay set, so the level changes within the tap.
        play.Do("tap Now");
        Assert.Equal("Other", Host.LevelName);
    }

    [Fact]
    public void ABillboardsQuadTakesItsTexturesSize()
    {
        GraphicBillboard billboard = null;
        In(() =>
        {
            new GameObject("Camera").AddComponent<Camera>();
            // The third argument, 0.01, becomes the transform's scale, while the mesh stays in
            // texture pixels.
            billboard = GraphicBillboards.Create(new Texture2D(256, 128), Shader.Find("Transparent/Diffuse"), 0.01f);
        });
        Host.Frame();
        Assert.Equal(new Vector3(256f, 128f, 0f), billboard.GetComponent<MeshFilter>().sharedMesh.bounds.size);
        Assert.Equal(0.01f, billboard.transform.localScale.x);
        // A new texture is picked up on the next frame, resizing the mesh to 64 by 32.
        billboard.renderer.sharedMaterial.mainTexture = new Texture2D(64, 32);
        Host.Frame();
        Assert.Equal(new Vector3(64f, 32f, 0f), billboard.GetComponent<MeshFilter>().sharedMesh.bounds.size);
    }
}
