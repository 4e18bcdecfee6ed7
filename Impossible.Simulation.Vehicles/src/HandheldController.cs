/*
 * Turns device tilt into steering, and two on-screen touchpads into throttle, brake and reverse,
 * for a vehicle. Each frame, Update refreshes the tilt reading and eases the stored steering
 * toward it. It then passes the touchpad states to UpdateThrottleBrake, which ramps throttle,
 * engine throttle and brake over time and writes them to the vehicle. Holding both pads at low
 * speed in a low gear selects reverse.
 */
using UnityEngine;
using Impossible.Input;
using Impossible.Engine;
using Impossible.General;

namespace Impossible.Simulation.Vehicles {
public class HandheldController:Controller {
#region Inspector
public Tilt tilt;
public ThrottleBrakeControls controls;
public float steeringSmooth = 0.05f;
public float steeringReturnSmooth = 0.05f;
public float throttleTime = 1.0f;
public float throttleTimeTraction = 10.0f;
public float throttleReleaseTime = 0.5f;
public float throttleReleaseTimeTraction = 0.1f;
public float reverseThreshold = 10.0f;
#endregion
#region Fields
private float steering;
private float throttle;
private float controlledThrottle; //takes Traction control into account //controlledThrottle <= throttle
private float brake;
private float handBrake;
#endregion
#region Methods
public override void Awake() {
	base.Awake();
	// A new Tilt is created here and replaces any Tilt assigned in the Inspector.
	tilt = new Tilt();

	if (controls == null)
		controls = Objects.FindRequiredObject<ThrottleBrakeControls>();
}
public void OnDisable() {
	if (vehicle != null) {
		// With both the brake and override flags set, the brake branch takes back the throttle
		// step the override added and zeroes the engine throttle, leaving the hand brake on and
		// the brake one step higher.
		UpdateThrottleBrake(false, true, true, true);
	}
}
#endregion
#region Extern Methods
public override void Update() {
	base.Update();
	tilt.Update();

	float tiltValue = this.tilt.Value;
	// When steering is heading back toward the centre from either side, steeringReturnSmooth sets
	// the step per frame; otherwise steeringSmooth does.
	if (steering < tiltValue && steering < 0 || steering > tiltValue && steering > 0)
		steering = Mathf.MoveTowards(steering, this.tilt.Value, steeringReturnSmooth);
	else
		steering = Mathf.MoveTowards(steering, this.tilt.Value, steeringSmooth);
	vehicle.Steering = steering;

	UpdateThrottleBrake(controls.throttle.IsPressed, controls.brake.IsPressed, false, false);
}

public override float SteeringInput {
	// Reports the raw tilt, not the smoothed value sent to the vehicle.
	get { return tilt.Value; }
}
public override float ThrottleInput {
	get { return throttle; }
}
public override float BrakeInput {
	get { return brake; }
}
#endregion
#region Auxiliary Methods
protected virtual void UpdateThrottleBrake(bool throttleInput, bool brakeInput, bool handBrakeInput, bool tractionControlOverride) {
	if (tractionControlOverride) {
		// The override ramps both throttles without regard to wheel slip.
		controlledThrottle += Time.deltaTime / throttleTime;
		throttle += Time.deltaTime / throttleTime;
	} else if (throttleInput) {
		if (vehicle.drivetrain.SlipRatio < 0.1f) {
			controlledThrottle += Time.deltaTime / throttleTime;
		} else if (!vehicle.tractionControl) {
			controlledThrottle += Time.deltaTime / throttleTimeTraction;
		} else {
			controlledThrottle -= Time.deltaTime / throttleReleaseTime;
		}
		if (throttle < 0.0f)
			throttle = 0.0f;
		throttle += Time.deltaTime / throttleTime;
		brake = 0.0f;
	} else { //!throttleInput
		if (vehicle.drivetrain.SlipRatio < 0.2f)
			controlledThrottle -= Time.deltaTime / throttleReleaseTime;
		else
			controlledThrottle -= Time.deltaTime / throttleReleaseTimeTraction;
		throttle -= Time.deltaTime / throttleReleaseTime;
	}

	if (brakeInput) {
		// Brake builds over throttleTime seconds, or over throttleTimeTraction while slipping;
		// when released it drops over throttleReleaseTime, or over throttleReleaseTimeTraction
		// while slipping.
		if (vehicle.drivetrain.SlipRatio < 0.2f)
			brake += Time.deltaTime / throttleTime;
		else
			brake += Time.deltaTime / throttleTimeTraction;
		// Braking cuts the engine throttle at once and winds the drivetrain throttle down at the
		// rate it would rise.
		controlledThrottle = 0.0f;
		throttle -= Time.deltaTime / throttleTime; //reverse the forward throttle value
	} else { //!brakeInput
		if (vehicle.drivetrain.SlipRatio < 0.2f)
			brake -= Time.deltaTime / throttleReleaseTime;
		else
			brake -= Time.deltaTime / throttleReleaseTimeTraction;
	}

	throttle = Maths.UnitClamp(throttle);
	controlledThrottle = Maths.UnitClamp(controlledThrottle);
	brake = Maths.UnitClamp(brake);

	// Holding both pads below reverseThreshold speed with the gear under 2 gives full throttle in
	// gear -1; as soon as that stops, gear -1 is switched back to 1.
	if (throttleInput && brakeInput && vehicle.drivetrain.Gear < 2 && rigidbody.velocity.magnitude < reverseThreshold) {
		throttle = controlledThrottle = 1;
		vehicle.drivetrain.Gear = -1;
	} else {
		if (vehicle.drivetrain.Gear == -1)
			vehicle.drivetrain.Gear = 1;
	}

	handBrake = handBrakeInput ? 1 : 0;

	vehicle.Brake = brake;
	vehicle.HandBrake = handBrake;
	vehicle.engine.Throttle = controlledThrottle;
	vehicle.drivetrain.Throttle = throttle;
}
#endregion
}
}
