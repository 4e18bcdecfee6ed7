/*
 * Drives a vehicle from the keyboard. The Horizontal axis steers, the Up and Down arrows give
 * throttle and brake, Space holds the rear hand brake, Left Shift bypasses traction control, and
 * keypad plus and minus shift gears. Steering is reduced to full left, centre or full right, then
 * eased toward that value at a rate set by speed. It moves faster when it sits far from the value
 * matching the direction of travel. Throttle and brake ramp over time and are written to the wheel
 * sets, engine and drivetrain each frame.
 */
using UnityEngine;
using Impossible.General;

namespace Impossible.Simulation.Vehicles {
public class KeyboardController:Controller {
#region Inspector
public float steerTime = 1.2f;
public float velocitySteerTime = 0.1f;
public float steerReleaseTime = 0.6f;
public float velocitySteerReleaseTime = 0.0f;
public float steerCorrectionFactor = 4;
public float throttleTime = 1.0f;
public float throttleTimeTraction = 10.0f;
public float throttleReleaseTime = 0.5f;
public float throttleReleaseTimeTraction = 0.1f;
#endregion
#region Fields
private float steering;
private float throttle;
private float controlledThrottle; //takes Traction control into account //controlledThrottle <= throttle
private float brake;
private float handBrake;
#endregion
#region Methods
public virtual void Awake() {
	base.Awake();
}
public void OnDisable() {
	if (vehicle != null) {
		// The brake and override flags together zero the engine throttle and apply the hand brake
		// to the rear wheels.
		UpdateThrottleBrake(false, true, true, true);
	}
}
#endregion
#region Extern Methods
public override void Update() {
	UpdateSteering(UnityEngine.Input.GetAxis("Horizontal"));
	UpdateThrottleBrake(UnityEngine.Input.GetKey(KeyCode.UpArrow), UnityEngine.Input.GetKey(KeyCode.DownArrow), UnityEngine.Input.GetKey(KeyCode.Space), UnityEngine.Input.GetKey(KeyCode.LeftShift));
	UpdateShifting(UnityEngine.Input.GetKeyDown(KeyCode.KeypadPlus), UnityEngine.Input.GetKeyDown(KeyCode.KeypadMinus));
}

public override float SteeringInput {
	get { return steering; }
}
public override float ThrottleInput {
	get { return throttle; }
}
public override float BrakeInput {
	get { return brake; }
}
#endregion
#region Auxiliary Methods
protected void UpdateSteering(float input) {
	// Keeps only the sign: 0.3 becomes about 1, -0.5 becomes -1, and 0 stays 0.
	input /= Mathf.Abs(input + float.Epsilon);
	Vector3 direction = transform.forward;

	float velocity = rigidbody.velocity.magnitude;
	Vector3 velocityDirection = rigidbody.velocity * (1.0f / velocity);
	// The y component of the cross product is the sine of the angle between the direction of
	// travel and the heading, so this is that signed angle in radians.
	float ackermannAngle = -Mathf.Asin(Maths.MirrorUnitClamp(Vector3.Cross(velocityDirection, direction).y));
	// Dividing by the maximum wheel angle in radians turns that angle into a steering value.
	float ackermannSteering = ackermannAngle / (vehicle.frontWheelSet.maximumSteeringAngle * Mathf.Deg2Rad);
	if (velocity < 1.0f)
		ackermannSteering = 0; //don't want to steer straight while stationary

	if (input < steering) {
		float steerStep;
		// Easing back toward the centre uses the release time, otherwise steerTime; both grow with
		// speed, so 1.2 + 0.1 × 10 gives a step of about 0.45 per second.
		if (steering > 0.0f)
			steerStep = 1 / (steerReleaseTime + velocitySteerReleaseTime * velocity);
		else
			steerStep = 1 / (steerTime + velocitySteerTime * velocity);
		// The farther steering sits above the value matching travel, the faster it moves down: a
		// gap of 0.25 with the factor 4 doubles the step.
		if (steering > ackermannSteering) //going right
			steerStep *= 1 + (steering - ackermannSteering) * steerCorrectionFactor;
		steering -= steerStep * Time.deltaTime;
		// Stops at the input instead of passing it.
		if (input > steering)
			steering = input;
	} else if (input > steering) {
		float steerStep;
		if (steering < 0.0f)
			steerStep = 1 / (steerReleaseTime + velocitySteerReleaseTime * velocity);
		else
			steerStep = 1 / (steerTime + velocitySteerTime * velocity);
		if (steering < ackermannSteering) //going left
			steerStep *= 1 + (ackermannSteering - steering) * steerCorrectionFactor;
		steering += steerStep * Time.deltaTime;
		if (input < steering)
			steering = input;
	}
	vehicle.Steering = steering;
}
protected void UpdateThrottleBrake(bool throttleInput, bool brakeInput, bool handBrakeInput, bool tractionControlOverride) {
	// In automatic reverse the flags swap, so the Down arrow supplies throttle and the Up arrow
	// brakes.
	if (vehicle.drivetrain.Automatic && vehicle.drivetrain.Gear == -1) {
		General.Utils.Swap(ref throttleInput, ref brakeInput);
	}

	if (throttleInput && tractionControlOverride) {
		controlledThrottle += Time.deltaTime / throttleTime;
		throttle += Time.deltaTime / throttleTime;
	} else if (throttleInput) {
		if (vehicle.drivetrain.SlipRatio < 0.1f) {
			controlledThrottle += Time.deltaTime / throttleTime;
		} else if (!vehicle.tractionControl || Mathf.Abs(steering) > 0.6f) {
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
		if (vehicle.drivetrain.SlipRatio < 0.2f)
			brake += Time.deltaTime / throttleTime;
		else
			brake += Time.deltaTime / throttleTimeTraction;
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

	handBrake = handBrakeInput ? 1 : 0;

	// The brake reaches both axles; the hand brake reaches only the rear set.
	vehicle.frontWheelSet.Brake = brake;
	vehicle.rearWheelSet.Brake = brake;
	vehicle.rearWheelSet.HandBrake = handBrake;
	vehicle.engine.Throttle = controlledThrottle;
	vehicle.drivetrain.Throttle = throttle;
}
/// <summary>
/// Update passes GetKeyDown, so each key press calls a shift once.
/// </summary>
protected void UpdateShifting(bool up, bool down) {
	if (up) {
		vehicle.ShiftUp();
	}
	if (down) {
		vehicle.ShiftDown();
	}
}
#endregion
}
}
