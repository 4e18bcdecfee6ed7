/*
 * Checks the car simulation both end to end and part by part. Ground starts the player, then loads
 * flat ground with a skid marks manager, a far camera and two touch pads wired as throttle and
 * brake. Car instantiates the car resource and adds the chosen controller. The driving tests feed
 * keys, touches and tilt through Play.Do and read speed, gear, heading, wheel states and skid
 * vertices. The remaining tests build Drivetrain, Engine, friction curves, ShockAbsorber and
 * Pathway directly and check their numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Impossible.Input;
using Impossible.Simulation;
using Impossible.Simulation.Vehicles;
using Impossible.Simulation.Vehicles.Effects;
using UnityEngine;
using Xunit;

public class VehicleTests
{
    /// <summary>
    /// The player started (its templates registered), then a level of flat ground with the skid
    /// marks manager and a phone's pedals before a far camera.
    /// </summary>
    static Play Ground()
    {
        var play = new Play();
        // The second of play runs before the test level is registered and loaded, so the player's
        // start-up finishes on its own level.
        play.Do("wait 1");
        Host.RegisterLevel("Flat Ground", () =>
        {
            var ground = new GameObject("Ground");
            // The ground is 2000 by 2000 units; the 1-unit box is centred half a unit down, so its
            // top face is at y 0.
            ground.AddComponent<BoxCollider>().size = new Vector3(2000f, 1f, 2000f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            new GameObject("Skidmarks").AddComponent<SkidmarksManager>();
            new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 50f, -500f);
            var controls = new GameObject("Controls").AddComponent<ThrottleBrakeControls>();
            controls.throttle = Pad("Throttle", 3f);
            controls.brake = Pad("Brake", -3f);
        });
        Host.LoadLevelNow("Flat Ground");
        return play;
    }

    static Touchpad Pad(string name, float x)
    {
        var pad = new GameObject(name);
        // The pads sit 10 units in front of the camera at (0, 50, -500), on either side of its
        // centre, so touches aimed at them hit their colliders.
        pad.transform.position = new Vector3(x, 50f, -490f);
        pad.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.1f);
        return pad.AddComponent<Touchpad>();
    }

    /// <summary>The player's "370z" at the point, its controller set up before it wakes (as a race does).</summary>
    static Vehicle Car<T>(Vector3 position, Action<T> setup = null) where T : Controller
    {
        // Instantiate returns an Object, so the cast to GameObject is needed before components can
        // be added.
        var car = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("370z"), position, Quaternion.identity);
        car.active = false;
        var controller = car.AddComponent<T>();
        setup?.Invoke(controller);
        car.active = true;
        return car.GetComponent<Vehicle>();
    }

    static int SkidVertices()
    {
        var manager = (SkidmarksManager)UnityEngine.Object.FindObjectOfType(typeof(SkidmarksManager));
        var vertices = manager.GetComponent<MeshFilter>().sharedMesh.vertices;
        // Zero vectors are not counted, so the result is the number of vertices placed away from
        // the origin; a null array gives 0.
        return vertices == null ? 0 : Array.FindAll(vertices, v => v != Vector3.zero).Length;
    }

    [Fact]
    public void UnderTheKeyboardTheCarSpeedsUpShiftsSteersHandbrakesWithSkidMarksAndBrakes()
    {
        var play = Ground();
        var car = Car<KeyboardController>(Vector3.zero);
        var body = car.rigidbody;

        // Left Shift only overrides traction control while the throttle is held.
        play.Do("hold LeftShift", "wait 1", "release LeftShift");
        Assert.True(body.velocity.magnitude < 0.1f, "speed " + body.velocity.magnitude);
        play.Do("hold UpArrow", "wait 5");
        // Five seconds of throttle must pass a speed of 15 and reach at least second gear, without
        // leaving skid marks.
        Assert.True(body.velocity.magnitude > 15f, "speed " + body.velocity.magnitude);
        Assert.True(car.drivetrain.Gear >= 2, "gear " + car.drivetrain.Gear);
        Assert.Equal(0, SkidVertices());

        play.Do("hold RightArrow", "wait 0.5", "release RightArrow");
        float heading = car.transform.eulerAngles.y;
        // eulerAngles.y runs from 0 to 360, so a right turn reads between 3 and 90, while a turn
        // to the left would read near 360 and fail.
        Assert.True(heading > 3f && heading < 90f, "heading " + heading);

        play.Do("release UpArrow", "hold Space", "wait 1");
        // With Space held the rear wheels lock at 0 while the fronts still spin above 20, and the
        // locked wheels leave skid marks.
        Assert.Equal(0f, car.rearWheelSet.wheelLeft.AngularVelocity);
        Assert.True(car.frontWheelSet.wheelLeft.AngularVelocity > 20f);
        Assert.True(SkidVertices() > 0);

        play.Do("release Space", "hold DownArrow", "wait 3");
        Assert.True(body.velocity.magnitude < 1f, "speed " + body.velocity.magnitude);
        // Three seconds of brake bring the speed under 1, and the car must stay upright with up.y
        // above 0.99.
        Assert.True(Math.Abs(car.transform.up.y) > 0.99f);
    }

    [Fact]
    public void OnAPhoneTiltSteersThePadsDriveAndBrakeAndBothAtRestReverse()
    {
        var play = Ground();
        var car = Car<HandheldController>(Vector3.zero);
        var body = car.rigidbody;

        play.Do("touch Throttle", "wait 2");
        // The throttle pad drives straight: over 5 in speed with almost no sideways heading.
        Assert.True(body.velocity.magnitude > 5f);
        Assert.True(Math.Abs(car.transform.forward.x) < 0.01f);

        play.Do("tilt 0.5", "wait 0.5");
        // Tilt 0.5 gives the same 14° on the right front wheel as a steering value of 0.5 in the
        // wheel-set test.
        Assert.Equal(14f, car.frontWheelSet.wheelRight.SteeringAngle, 1);
        Assert.True(car.transform.forward.x > 0.2f);

        play.Do("tilt 0", "untouch Throttle", "touch Brake", "wait 2");
        Assert.True(body.velocity.magnitude < 1f);
        // With the brake pad still held, adding the throttle at rest selects gear -1 and drives
        // backwards faster than 2 along the car's forward axis.
        Assert.Equal(1, car.drivetrain.Gear);

        play.Do("touch Throttle", "wait 1");
        Assert.Equal(-1, car.drivetrain.Gear);
        Assert.True(Vector3.Dot(body.velocity, car.transform.forward) < -2f);
    }

    [Fact]
    public void SteeringAcrossStraightAheadTurnsTheCarTheOtherWayWithoutAJerkBack()
    {
        var play = Ground();
        var car = Car<HandheldController>(Vector3.zero);
        // The tilt goes from -0.1 to 0.1, crossing straight ahead while the car rolls on without
        // throttle.
        play.Do("touch Throttle", "wait 1.5", "untouch Throttle", "tilt -0.1", "wait 0.2", "tilt 0.1");
        // From the step that reaches straight ahead (0) on, the yaw only swings to the right.
        float yaw = float.MinValue;
        for (int i = 0; i < 6; i++)
        {
            play.Do("wait 0.02");
            // Angles read 0 to 360, so values above 180 are steps still steering left; those steps
            // are skipped.
            if (car.frontWheelSet.wheelRight.SteeringAngle > 180f) continue;
            // From the first step that is no longer steering left, the yaw rate must not fall
            // between samples.
            Assert.True(car.rigidbody.angularVelocity.y >= yaw, "yaw " + car.rigidbody.angularVelocity.y + " after " + yaw);
            yaw = car.rigidbody.angularVelocity.y;
        }
    }

    [Fact]
    public void TheAIFollowsItsWaypointsAndWhenStuckIsPutOnTheNearestNodeWhileANetworkCarStays()
    {
        var play = Ground();
        var points = new List<Transform>();
        // The waypoints run 40 units straight on, then bend right through (30, 0, 80) to (80, 0,
        // 90).
        foreach (var point in new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 40f), new Vector3(30f, 0f, 80f), new Vector3(80f, 0f, 90f) })
        {
            points.Add(new GameObject("Waypoint").transform);
            points[points.Count - 1].position = point;
        }
        var car = Car<AIController>(Vector3.zero, ai => ai.waypoints = points);
        // The network-controlled car gets no input, so it must stay within 0.1 of where it was
        // placed.
        var remote = Car<NetworkController>(new Vector3(-10f, 0f, 0f));

        play.Do("wait 6");
        Vector3 position = car.transform.position;
        // Six seconds take the AI past the bend: z over 45 and x over 10.
        Assert.True(position.z > 45f && position.x > 10f, "at " + position);
        Assert.True(Vector3.Distance(remote.transform.position, new Vector3(-10f, 0f, 0f)) < 0.1f);

        // A kinematic body with no velocity, placed at (35, 0, 60), cannot move. Its nearest path
        // segment starts at (0, 0, 40), about 16 units away, so it is expected to be put there
        // facing (30, 0, 80): atan2(30, 40) = 36.87°.
        car.rigidbody.isKinematic = true;
        car.rigidbody.velocity = Vector3.zero;
        car.transform.position = new Vector3(35f, 0f, 60f);
        play.Do("wait 1.5");
        Assert.Equal(new Vector3(0f, 0f, 40f), car.transform.position);
        Assert.Equal(36.87f, car.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void AFrontSetSteersItsInnerWheelFurther()
    {
        var play = Ground();
        var car = Car<NetworkController>(Vector3.zero);
        play.Do("wait 0.1");
        var front = car.frontWheelSet;

        // The right wheel takes the steering value times 28°: 0.5 gives 14° and -0.5 gives 346°,
        // which is -14°. The left wheel is set so the inner wheel turns further: 12.21° on the
        // outside of a right turn, and 343.6° (-16.4°) on the inside of a left one.
        car.Steering = 0.5f;
        Assert.Equal(14f, front.wheelRight.SteeringAngle, 2);
        Assert.Equal(12.21f, front.wheelLeft.SteeringAngle, 1);
        car.Steering = -0.5f;
        Assert.Equal(346f, front.wheelRight.SteeringAngle, 2);
        Assert.Equal(343.6f, front.wheelLeft.SteeringAngle, 1);
        // An input of 3 gives the same 28° as full lock.
        car.Steering = 3f;
        Assert.Equal(28f, front.wheelRight.SteeringAngle, 2);
        car.Steering = 0f;
        Assert.Equal(0f, front.wheelLeft.SteeringAngle);
        // The rear wheels do not steer, and centred steering returns exactly 0.
        Assert.Equal(0f, car.rearWheelSet.wheelLeft.SteeringAngle);
    }

    [Fact]
    public void TheStabilizerBarsBringARolledCarBackLevel()
    {
        var play = Ground();
        var car = Car<NetworkController>(Vector3.zero);
        play.Do("wait 0.5");
        // A 3° roll after half a second of settling. After 1.5 s the car must be level to within
        // up.y > 0.9999 and must not have sunk into the ground.
        car.transform.rotation = Quaternion.Euler(0f, 0f, 3f);
        play.Do("wait 1.5");
        Assert.True(car.transform.up.y > 0.9999f, "up " + car.transform.up);
        Assert.True(car.transform.position.y > -0.1f);
    }

    class NoWheels : IWheelSet
    {
        /// <summary>
        /// Reports a count of 1 but yields no wheels, so Simulate has no wheel speed to follow.
        /// </summary>
        public int Count { get { return 1; } }
        public IEnumerator<Wheel> GetEnumerator() { yield break; }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    static Drivetrain Gearbox(Engine engine, int gear, float engineThrottle, float throttle)
    {
        // Gear ratio as a curve over gear number: -1 gives -3.4 for reverse, 0 is neutral, 1 gives
        // 3.8, and the ratio falls to 0.8 at 6, with Unity interpolating the gears in between.
        var drivetrain = new Drivetrain { gearRatios = new AnimationCurve(new Keyframe(-1f, -3.4f), new Keyframe(0f, 0f), new Keyframe(1f, 3.8f), new Keyframe(6f, 0.8f)) };
        // Both parts are initialised before gear and throttles are set, and the gear read
        // afterwards reflects the single Simulate step below.
        drivetrain.Initialize();
        drivetrain.Gear = gear;
        engine.Initialize();
        engine.Throttle = engineThrottle;
        drivetrain.Throttle = throttle;
        // With the wheels at rest the engine idles, or in first holds MinRPM + 3000 × throttle.
        drivetrain.Simulate(engine, new NoWheels(), null);
        return drivetrain;
    }

    [Fact]
    public void TheGearboxShiftsByEngineSpeedAgainstThrottleAndNegativeThrottleAtIdleSelectsReverse()
    {
        var engine = new Engine { torqueCurve = new AnimationCurve(new Keyframe(1000f, 250f), new Keyframe(7500f, 300f)) };
        // 4000 rpm is past half of MaxRPM (upshift at no throttle) but short of full MaxRPM.
        Assert.Equal(2, Gearbox(engine, 1, 1f, 0f).Gear);
        // Full drivetrain throttle keeps first gear at 4000 rpm, which is short of the MaxRPM of
        // 7500 taken from the torque curve's last key.
        Assert.Equal(1, Gearbox(engine, 1, 1f, 1f).Gear);
        // Idling in third is below a quarter of MaxRPM.
        Assert.Equal(2, Gearbox(engine, 3, 0f, 0f).Gear);
        // Negative throttle while idling in first selects reverse; zero throttle at idle stays in
        // first.
        Assert.Equal(-1, Gearbox(engine, 1, 0f, -1f).Gear);
        Assert.Equal(1, Gearbox(engine, 1, 0f, 0f).Gear);

        var manual = Gearbox(engine, 6, 0f, 0f);
        // Manual shifts stop at the ends: two ups from 6 stay at 6, and nine downs stop at -1.
        manual.ShiftUp();
        manual.ShiftUp();
        Assert.Equal(6, manual.Gear);
        for (int i = 0; i < 9; i++) manual.ShiftDown();
        Assert.Equal(-1, manual.Gear);
    }

    [Fact]
    public void TheEngineRevsBetweenItsCurvesEndsAndNetsTheCurveAtFullThrottle()
    {
        // MinRPM and MaxRPM come from the torque curve's first and last keys, cut down to whole
        // numbers: 999.6 gives 999 and 7500.9 gives 7500.
        var engine = new Engine { torqueCurve = new AnimationCurve(new Keyframe(999.6f, 250f), new Keyframe(7500.9f, 300f)) };
        engine.Initialize();
        Assert.Equal(999f, engine.MinRPM);
        Assert.Equal(7500f, engine.MaxRPM);
        // An RPM below the range is raised to MinRPM, and with no throttle the torque is 0.
        engine.RPM = 200f;
        Assert.Equal(999f, engine.RPM);
        Assert.Equal(0f, engine.Torque);
        engine.Throttle = 2f;
        engine.RPM = 7600f;
        // At throttle 2 and 7600 rpm, the expected torque is the curve's top value of 300 plus 25
        // and 760.
        Assert.Equal(300f + 25f + 760f, engine.Torque, 2);
    }

    [Fact]
    public void EachFrictionCurveHasLevelledOffAtItsMaximaWhichIsTheUnitOfSlip()
    {
        // The curves rise from zero towards a limit; Maxima is where 0.001 more slip no longer adds.
        foreach (FrictionCurve curve in new FrictionCurve[] { new LongitudinalFrictionCurve(), new LateralFrictionCurve() })
        {
            // Load 4000 is the first argument, and peak is the curve's value at Maxima.
            float peak = curve.Evaluate(4000f, curve.Maxima);
            // At slip 0.01 the curve is under half its peak, so it is still rising there. Stepping
            // by 0.01 up to three times Maxima, no slip exceeds the peak by more than 0.01%.
            Assert.True(curve.Evaluate(4000f, 0.01f) < 0.5f * peak);
            for (float slip = 0.01f; slip < 3f * curve.Maxima; slip += 0.01f)
                Assert.True(curve.Evaluate(4000f, slip) < 1.0001f * peak, "slip " + slip);
            // EvaluateUnit measures slip in units of Maxima, so 0.5 at load 3000 equals Evaluate
            // at Maxima / 2.
            Assert.Equal(curve.Evaluate(3000f, curve.Maxima / 2f), curve.EvaluateUnit(3000f, 0.5f));
        }
    }

    [Fact]
    public void AShockAbsorberSpringsByItsClampedCompressionLessItsDamping()
    {
        var shock = new ShockAbsorber();
        // 8000 is the full spring force. Compression is clamped to 0..1, so 1.5 gives 8000 and -1
        // gives 0.
        shock.Initialize(8000f);
        shock.Compression = 1.5f;
        Assert.Equal(8000f, shock.Force);
        shock.Compression = -1f;
        Assert.Equal(0f, shock.Force);
        shock.Compression = 0.5f;
        // At compression 0.5 the spring gives 4000, and a rod velocity of 0.1 takes 500 off,
        // leaving 3500.
        shock.RodVelocity = 0.1f;
        Assert.Equal(3500f, shock.Force, 2);
    }

    [Fact]
    public void APathwayFindsTheNearestSegmentsStartAndItsNextNode()
    {
        var pathway = new Pathway(new[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 10f), new Vector3(10f, 0f, 10f) });
        Assert.Equal(3, pathway.Length);
        Assert.Equal(new Vector3(10f, 0f, 10f), pathway[2].position);
        // The last node has no following point, so it repeats the last segment's direction, (10,
        // 0, 0), unnormalised.
        Assert.Equal(new Vector3(10f, 0f, 0f), pathway[2].direction);
        // (-1, 0, 3) is nearest the first segment, giving index 0. (6, 0, 12) is nearest the
        // second segment, which starts at node 1. The last node has no next node, so its next
        // index is -1.
        Assert.Equal(0, pathway.FindNearestNodeIndex(new Vector3(-1f, 0f, 3f)));
        Assert.Equal(1, pathway.FindNearestNodeIndex(new Vector3(6f, 0f, 12f)));
        Assert.Equal(2, pathway.FindNextNodeIndex(1));
        Assert.Equal(-1, pathway.FindNextNodeIndex(2));
        var nearest = pathway.FindNearestNode(new Vector3(6f, 0f, 12f));
        // The nearest node is the projection onto that segment, (6, 0, 10), carrying the segment's
        // direction.
        Assert.Equal(new Vector3(6f, 0f, 10f), nearest.position);
        Assert.Equal(new Vector3(10f, 0f, 0f), nearest.direction);
    }

    [Fact]
    public void PathwaysAverageWeighsEachPointAndRefusesUnequalLengths()
    {
        var a = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 10f) };
        var b = new List<Vector3> { new Vector3(4f, 0f, 0f), new Vector3(4f, 0f, 10f) };
        // Points are averaged pairwise by weight: 0.25 × 0 + 0.75 × 4 = 3 on x. Equal weights give
        // 2.
        Assert.Equal(new Vector3(3f, 0f, 10f), Pathways.Average(a, 0.25f, b, 0.75f)[1]);
        Assert.Equal(new Vector3(2f, 0f, 10f), Pathways.Average(new Pathway(a), 0.5f, new Pathway(b), 0.5f)[1].position);
        b.Add(new Vector3(4f, 0f, 20f));
        // Inputs of 2 and 3 points throw InvalidOperationException, both for plain lists and for
        // pathways.
        Assert.Throws<InvalidOperationException>(() => Pathways.Average(a, 0.5f, b, 0.5f));
        Assert.Throws<InvalidOperationException>(() => Pathways.Average(new Pathway(a), 0.5f, new Pathway(b), 0.5f));
    }
}
