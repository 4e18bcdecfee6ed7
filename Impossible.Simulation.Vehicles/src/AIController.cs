/*
 * Drives a vehicle along an ordered list of waypoints with no player input. Each frame, Update
 * widens a look-ahead radius as speed rises and moves the target to the next waypoint once the car
 * is inside that radius. It puts the car back on the path after it has stayed nearly still for too
 * long, then steers toward the target and ramps the throttle. Steering and throttle stay in fields
 * between frames, so each frame only nudges them before writing them to the vehicle. OnEnable must
 * run first, since it builds the Pathway every other method reads.
 */
using UnityEngine;
using System.Collections.Generic;
using Impossible.General;

namespace Impossible.Simulation.Vehicles {
public class AIController:Controller {
#region Inspector
public List<Transform> waypoints = null; //waypoints to use, these must be arranged in the correct order
public float steeringSmooth = 0.05f;
public float radarDistanceMin = 5.0f; //radar distance is a function of velocity
public float radarDistanceMax = 20.0f;
public float resetVelocity = 1.0f; //reset when no motion is detected
public float resetTime = 1.0f;
public float throttleTime = 1.0f;
public float throttleTimeTraction = 10.0f;
public float throttleReleaseTime = 0.5f;
public float throttleReleaseTimeTraction = 0.1f;
#endregion
#region Fields
	/// <summary>
	/// An index of -1 means there is no target; UpdateSteering then centres the wheels and
	/// UpdateThrottleBrake brakes fully.
	/// </summary>
	protected int targetPathwayNodeIndex; //waypoint closest to vehicle that is ahead of it
	protected Pathway pathway;
	
	//Controls Settings
	protected float steering;
	protected float throttle;
	/// <summary>
	/// Goes to the engine, while throttle goes to the drivetrain; it rises more slowly, or falls,
	/// while the drive wheels slip.
	/// </summary>
	protected float controlledThrottle; //takes Traction control into account //controlledThrottle <= throttle
	protected float brake;
	
	protected float resetTimer;
	
	//variables for calculating dynamic radar distance
	protected float radarDistance; //how close to the target waypoint it must be before switching to the next
	
	private float steeringAngle;
	private float steeringDirection;
	private float steeringValue;
#endregion
#region Lifecycle Methods

public override float SteeringInput {
	get { return steering; }
}
public override float ThrottleInput {
	get { return throttle; }
}
public override float BrakeInput {
	get { return brake; }
}
/// <summary>
/// Without waypoints the component turns itself off, so no update runs against a pathway that was
/// never built.
/// </summary>
public virtual void OnEnable() {
	if (waypoints == null) {
		this.enabled = false;
		return;
	}

	pathway = new Pathway(waypoints);
	targetPathwayNodeIndex = 0;

	steering = 0;
	throttle = 0;
	controlledThrottle = 0;
	brake = 0;

	resetTimer = 0;

	radarDistance = 0;
}
/// <summary>
/// Zeroes every control so the vehicle does not keep driving on the last AI inputs once the
/// component is off.
/// </summary>
public virtual void OnDisable() {
	if (vehicle != null) {
		vehicle.drivetrain.Throttle = 0;
		vehicle.engine.Throttle = 0;
		vehicle.Brake = 0;
		vehicle.Steering = 0;
	}
}
public override void Update() {
	// Speed is mapped between the Maths.MPHToMPS values for 0 and 70 to a 0..1 fraction, then to a
	// radius; with the defaults 5 and 20, a car at half that top speed gets 12.5.
	radarDistance = Mathf.Lerp(radarDistanceMin, radarDistanceMax, Mathf.InverseLerp(Maths.MPHToMPS(0), Maths.MPHToMPS(70), this.rigidbody.velocity.magnitude));
	
	//as it gets closer to the target waypoint it switches to the next one
	if (targetPathwayNodeIndex == -1)
		targetPathwayNodeIndex = pathway.FindNearestNodeIndex(transform.position);
	// Once the car is inside the radius the target moves on, so faster cars switch target from
	// farther away.
	if (Vector3.Distance(pathway[targetPathwayNodeIndex].position, transform.position) < radarDistance)
		targetPathwayNodeIndex = pathway.FindNextNodeIndex(targetPathwayNodeIndex);
	
	//reset if stuck
	if (ResetCheck())
		Reset();
	
	//sets the movement controls
	UpdateSteering(false);
	UpdateThrottleBrake();
}

public virtual void UpdateSteering(bool immediate) {
	if (targetPathwayNodeIndex == -1) {
		steering = 0;
		return;
	}

	Vector3 frontPosition = vehicle.frontWheelSet.CenterPosition;
	Vector3 target;
	Pathway.Node node = pathway[targetPathwayNodeIndex];
	target = (node.position - frontPosition).normalized;

	// Vector3.Angle is unsigned, so the side comes from the sign of the target's local x; below 2
	// degrees the last steering value is kept unless immediate is set.
	steeringAngle = Vector3.Angle(transform.forward, target);
	if (steeringAngle > 2 || immediate) {
		steeringDirection = Mathf.Sign(transform.InverseTransformDirection(target).x);
		// Half the angle over the maximum steering angle: a 30 degree error with a 30 degree
		// maximum gives 0.5, negated when the target lies to the left.
		steeringValue = (steeringAngle / 2.0f) / (vehicle.MaximumSteeringAngle) * steeringDirection;

		if (immediate) {
			steering = steeringValue;
		} else {
			// steeringSmooth is a step per frame and is not scaled by deltaTime.
			steering = Mathf.MoveTowards(steering, steeringValue, steeringSmooth);
		}
	}
	vehicle.Steering = steering;
}

public virtual void UpdateThrottleBrake() {
	if (targetPathwayNodeIndex == -1) {
		this.brake = 1;
		this.throttle = 0;
		return;
	}

	// Outside the radius the car accelerates; inside it both throttles wind down.
	if (Vector3.Distance(pathway[targetPathwayNodeIndex].position, transform.position) > radarDistance) //still moving
	{
		if (vehicle.drivetrain.SlipRatio < 0.1f) {
			// With little slip the engine throttle goes from 0 to full in throttleTime seconds (1
			// by default); when slipping without traction control it climbs over
			// throttleTimeTraction instead, and with traction control it backs off.
			controlledThrottle += Time.deltaTime / throttleTime;
		} else if (!vehicle.tractionControl) {
			controlledThrottle += Time.deltaTime / throttleTimeTraction;
		} else {
			controlledThrottle -= Time.deltaTime / throttleReleaseTime;
		}
		if (this.throttle < 0.0f)
			this.throttle = 0.0f;
		throttle += Time.deltaTime / throttleTime;
		brake = 0.0f;
	} else { //stopping
		if (vehicle.drivetrain.SlipRatio < 0.2f)
			controlledThrottle -= Time.deltaTime / throttleReleaseTime;
		else
			controlledThrottle -= Time.deltaTime / throttleReleaseTimeTraction;
		throttle -= Time.deltaTime / throttleReleaseTime;
	}

	throttle = Maths.UnitClamp(throttle);
	controlledThrottle = Maths.UnitClamp(controlledThrottle);
	vehicle.drivetrain.Throttle = throttle;
	vehicle.engine.Throttle = controlledThrottle;
	vehicle.Brake = brake;
}
#endregion
#region Auxiliary Methods
/// <summary>
/// Counts seconds spent below resetVelocity and restarts the count on any faster frame; returns
/// true once the count passes resetTime.
/// </summary>
protected virtual bool ResetCheck() {
	if (vehicle.rigidbody.velocity.magnitude < resetVelocity) {
		resetTimer += Time.deltaTime;
	} else {
		resetTimer = 0;
	}
	if (resetTimer > resetTime) {
		return true;
	}
	return false;
}
protected virtual void Reset() {
	resetTimer = 0.0f;

	targetPathwayNodeIndex = pathway.FindNearestNodeIndex(transform.position);
	if (targetPathwayNodeIndex == -1)
		targetPathwayNodeIndex = 0;
	Pathway.Node node = pathway[targetPathwayNodeIndex];
	// The car is placed on the nearest node, facing that node's direction, and then aims at the
	// following node so it does not target the spot it stands on.
	vehicle.ResetTo(node.position, Quaternion.LookRotation(node.direction));
	targetPathwayNodeIndex = pathway.FindNextNodeIndex(targetPathwayNodeIndex);

	// Immediate steering snaps the wheels to the new target instead of easing from the value held
	// before the reset.
	UpdateSteering(true);

	throttle = 0;
	controlledThrottle = 0;
	brake = 0;
}
#endregion
}
}
