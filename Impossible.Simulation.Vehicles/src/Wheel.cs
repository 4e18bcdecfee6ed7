/*
 * Ray-cast wheel that supports and drives the vehicle body. Each physics step Simulate casts down
 * from the isolated pivot, derives suspension compression and rod velocity, adds spring, damper
 * and stabilizer force along the pivot's up, and adds tire friction computed in substeps by
 * CalculateRoadForce; when nothing is hit the wheel only spins under drive and friction torque.
 * Update then moves and spins the visual transforms from the compression and accumulated rotation.
 * Initialize must run first, since it sets the radius, spring strength and the isolator parents
 * that Simulate and Update rely on.
 */
using System;
using UnityEngine;

namespace Impossible.Simulation.Vehicles
{

	[System.Serializable]
	public class Wheel
	{

		public Transform control;
		public Transform model;

		public ShockAbsorber shockAbsorber;

		public float grip = 1.0f;

		/// <summary>
		/// Spin rate; Simulate integrates it into rotation in radians, which Update shows in
		/// degrees.
		/// </summary>
		private float angularVelocity = 0.0f;
		
		private float brake = 0.0f;
		private float handBrake = 0.0f;
		
		private WheelSet wheelSet;

		private RaycastHit lastHit;
		
		private float rotation;

		private float slipVelocity;
		private float slipRatio;
		private float slipAngle;

		private float radius;
		
		/// <summary>
		/// Steering angle from the previous step, where the next step's substep sweep starts.
		/// </summary>
		private float lastSteeringAngle;
		
		/// <summary>
		/// Shared by all wheels, so each curve's peak slip is searched for only once.
		/// </summary>
		private static LongitudinalFrictionCurve longitudinalFrictionCurve = new LongitudinalFrictionCurve();
		private static LateralFrictionCurve lateralFrictionCurve = new LateralFrictionCurve();
		
		private float stabilizerForce = 0.0f;

		public void Initialize(WheelSet wheelSet)
		{

			// The spring's full-compression force is twice this wheel's static weight, e.g. 1200
			// kg × 0.5 / 2 wheels × 2 × 9.81 ≈ 5886 N, so the car rests near half compression.
			this.wheelSet = wheelSet;

			// calculate the radius based on renderers bounds
			radius = TireBounds().size.y / 2.0f;
			// needs to be done after we get the radius
			shockAbsorber.Initialize((wheelSet.Vehicle.rigidbody.mass * (wheelSet.massFraction / wheelSet.Count)) * 2.0f * -Physics.gravity.y);

			// isolate the wheel's control from world transformations so we don't have to use world positions later
			GameObject controlIsolator = new GameObject("Control Isolator");
			
			// The isolator keeps control's world position with zero local rotation under the old
			// parent, and becomes the pivot that Simulate casts from.
			controlIsolator.transform.position = control.position;
			controlIsolator.transform.parent = control.parent;
			controlIsolator.transform.localEulerAngles = Vector3.zero;
			
			control.parent = controlIsolator.transform;

			// isolate control wheel model's spin from world transformations so we don't have to use world positions later
			GameObject spinIsolator = new GameObject("Spin Isolator");
			
			// The spin isolator takes the model's place, so Update can set model.localRotation as
			// pure spin about x.
			spinIsolator.transform.position = model.position;
			spinIsolator.transform.rotation = model.rotation;
			spinIsolator.transform.parent = model.parent;
			spinIsolator.transform.localEulerAngles = Vector3.zero;
			
			model.parent = spinIsolator.transform;
			
		}
		
		public void Reset()
		{
			rotation = slipVelocity = slipRatio = slipAngle = 0.0f;
			lastSteeringAngle = 0.0f;
			brake = handBrake = 0.0f;
			angularVelocity = 0.0f;
		}

		public Vector3 Position
		{
			get
			{
				return control.position;
			}
		}

		public float SteeringAngle
		{
			get
			{
				return control.localEulerAngles.y;
			}
			set
			{
				control.localRotation = Quaternion.Euler(0.0f, value, 0.0f);
			}
		}

		public float Brake
		{
			set
			{
				brake = value;
			}
		}
		
		public float HandBrake
		{
			set
			{
				handBrake = value;
			}
		}

		public float AngularVelocity
		{
			get
			{
				return angularVelocity;
			}
		}

		public float SlipVelocity
		{
			get
			{
				return slipVelocity;
			}
		}

		public float SlipRatio
		{
			get
			{
				return slipRatio;
			}
		}

		public RaycastHit LastHit
		{
			get
			{
				return lastHit;
			}
		}

		public float StabilizerForce
		{
			set
			{
				stabilizerForce = value;
			}
		}

		/// <summary>
		/// Control sits at the pivot at full compression and a full travel below it at none, e.g.
		/// compression 0.5 with travel 0.2 puts it 0.1 down.
		/// </summary>
		public void Update()
		{

			// deflect control wheel up to simulate suspension
			
			control.localPosition = Vector3.up * (shockAbsorber.Compression - 1.0f) * shockAbsorber.travel;
			model.localRotation = Quaternion.Euler(Mathf.Rad2Deg * rotation, 0.0f, 0.0f);

		}

		public void Simulate(float driveTorque, float driveFrictionTorque, float drivetrainInertia)
		{

			Rigidbody rigidbody = wheelSet.Vehicle.rigidbody;
			Transform pivot = control.parent;

			Vector3 position = pivot.position;
			Vector3 up = pivot.up;
			
			// The ray reaches the bottom of the wheel at zero compression.
			float maxDistance = shockAbsorber.travel + radius;
			
			bool hitSomething = Physics.Raycast(position, -up, out lastHit, maxDistance);
			
			if (hitSomething && lastHit.collider.isTrigger)
			{

				hitSomething = false;

				// if we've hit a trigger, go through all the objects we've come in contact with and
				// pick one that's not a trigger and is the closest

				float distance = maxDistance;
				RaycastHit[] hits = Physics.RaycastAll(position, -up, distance);

				foreach (RaycastHit hit in hits)
				{

					if (!hit.collider.isTrigger && hit.distance <= distance)
					{

						lastHit = hit;
						hitSomething = true;
						// Shrinking distance keeps the closest non-trigger hit, since RaycastAll
						// returns hits in no set order.
						distance = hit.distance;

					}

				}

			}
			
			if (hitSomething)
			{

				Quaternion steering = Quaternion.Euler(0.0f, SteeringAngle, 0.0f);
				Quaternion inverseSteering = Quaternion.Inverse(steering);
				
				// The normal and point velocity have the inverse steering rotation applied and are
				// then expressed in pivot space; the damper and tire functions read them in that
				// form.
				Vector3 normal = pivot.InverseTransformDirection(inverseSteering * lastHit.normal);
				Vector3 vehicleVelocity = rigidbody.GetPointVelocity(position);
				Vector3 localVelocity = pivot.InverseTransformDirection(inverseSteering * vehicleVelocity);

				// E.g. travel 0.2, radius 0.3 and a hit at 0.4 give 1 − 0.1/0.2 = 0.5.
				shockAbsorber.Compression = 1.0f - (lastHit.distance - radius) / shockAbsorber.travel;
				// Velocity along the ground normal drives the damper term.
				shockAbsorber.RodVelocity = Vector3.Dot(localVelocity, normal);
	
				// The reaction acts along the pivot's up, not the ground normal, and includes the
				// stabilizer share set before this call.
				Vector3 roadReaction = (shockAbsorber.Force + stabilizerForce) * up;
				Vector3 roadFriction = CalculateRoadForce(driveTorque, driveFrictionTorque, drivetrainInertia,
				                                          vehicleVelocity, localVelocity, normal, pivot, rigidbody);

				rigidbody.AddForceAtPosition(roadReaction + roadFriction, position);
				
			}
			else
			{

				// Airborne: no load and no slip, and the wheel only spins.
				shockAbsorber.Compression = 0.0f;

				slipRatio = 0.0f;
				slipAngle = 0.0f;
				slipVelocity = 0.0f;

				float wheelInertia = wheelSet.wheelInertia + drivetrainInertia;

				float wheelAngularAcceleration = (driveTorque * Time.deltaTime) / wheelInertia;
				float wheelFrictionTorque = (wheelSet.brakeFrictionTorqueMax * brake + wheelSet.handbrakeFrictionTorqueMax * handBrake + wheelSet.frictionTorque + driveFrictionTorque);
				float wheelAngularDeceleration = (wheelFrictionTorque * Time.deltaTime) / wheelInertia;

				angularVelocity += wheelAngularAcceleration;

				// Friction torque slows spin toward zero but never reverses it, e.g. spin 0.5
				// rad/s against a deceleration of 0.8 stops at 0.
				if (Mathf.Abs(angularVelocity) > wheelAngularDeceleration)
				{
					angularVelocity -= wheelAngularDeceleration * Mathf.Sign(angularVelocity);
				}
				else
				{
					angularVelocity = 0.0f;
				}

			}

			// Stored after the step so the next CalculateRoadForce sweeps from here.
			lastSteeringAngle = SteeringAngle;
			rotation += angularVelocity * Time.deltaTime;

		}

		private float CalculateSlipRatio(Vector3 wheelVelocity, Vector3 forward)
		{

			float localVelocity = Vector3.Dot(wheelVelocity, forward);

			// Zero forward speed returns 0 rather than dividing by zero.
			if (localVelocity == 0.0f)
			{
				return 0.0f;
			}

			float absLocalVelocity = Mathf.Abs(localVelocity);
			// Slip fades in below 4 m/s: ground speed 10 with surface speed 11 gives (11 − 10)/10
			// × 1 = 0.1, while 2 with 2.2 gives 0.1 × 0.5 = 0.05.
			float velocityLoss = Mathf.Clamp01(absLocalVelocity / 4.0f);
			
			float wheelVelocityDiff = angularVelocity * radius;
			float slipRatio = wheelVelocityDiff - localVelocity;
			
			return (slipRatio / absLocalVelocity) * velocityLoss;

		}
		
		private float CalculateSlipAngle(Vector3 localVelocity)
		{

			Vector3 horizontalVelocity = localVelocity;
			horizontalVelocity.y = 0.0f;

			// No horizontal motion means no slip angle, and avoids normalizing a zero vector.
			if (horizontalVelocity.sqrMagnitude < float.Epsilon)
			{
				return 0.0f;
			}

			// The sideways share of horizontal velocity is the sine of the slip angle; the clamp
			// keeps Asin in range.
			float sinSlipAngle = horizontalVelocity.normalized.x;
			sinSlipAngle = Mathf.Clamp(sinSlipAngle, -1.0f, 1.0f);

			float velocityLoss = Mathf.Clamp01(localVelocity.magnitude / 2.0f);
			// Fades with the square of speed over 2 m/s, e.g. 1 m/s scales the angle by 0.25, and
			// the sign is flipped.
			return -Mathf.Asin(sinSlipAngle) * Maths.Square(velocityLoss);

		}

		private Vector3 CalculateCombinedForce(float normalForce, float slip, float slipAngle, Vector3 localVelocity, Vector3 groundNormal)
		{

			// Dividing by each curve's peak slip makes 1 mean at the peak on both axes, so the two
			// can be combined.
			float normSlip = slip / longitudinalFrictionCurve.Maxima;
			float normSlipAngle = slipAngle / lateralFrictionCurve.Maxima;
			
			// calculate the length of the resulting vector from longitudinal and lateral forces
			// mu = sqrt(mu_s^2 + mu_a^2) where mu is friction, s is for longitudinal and a for lateral
			float normHypotenuse = Maths.Hypotenuse(normSlip, normSlipAngle);

			if (normHypotenuse > float.Epsilon)
			{

				// resulting vector can be broken into vectors of lateral and longitudinal forces
				// sines and cosines of directions of those two vectors can be calculated from dot product of resulting and individual forces
				// cos(alpha) = mu_s / mu, sin(alpha) = mu_a / mu where mu is friction, alpha direction of mu, s is for longitudinal and a for lateral

				if (slip < -0.8f)
				{
					// Below a slip ratio of −0.8 both magnitudes are summed and pushed straight
					// against localVelocity instead of along the tire axes.
					return -localVelocity.normalized * (Mathf.Abs(normSlipAngle / normHypotenuse * lateralFrictionCurve.EvaluateUnit(normalForce, normHypotenuse))
					                                    + Mathf.Abs(normSlip / normHypotenuse * longitudinalFrictionCurve.EvaluateUnit(normalForce, normHypotenuse)));
				}
				else
				{
					
					// Perpendicular to the ground normal within the y-z plane; on flat ground a
					// normal of (0,1,0) gives (0,0,1).
					Vector3 longitudinalAxis = new Vector3(0.0f, -groundNormal.z, groundNormal.y);
					return Vector3.right * normSlipAngle / normHypotenuse * lateralFrictionCurve.EvaluateUnit(normalForce, normHypotenuse) +
						longitudinalAxis * normSlip / normHypotenuse * longitudinalFrictionCurve.EvaluateUnit(normalForce, normHypotenuse);
					
				}

			}
			else
			{
				// Zero combined slip gives no tire force.
				return Vector3.zero;
			}

		}

		private Vector3 CalculateRoadForce(float driveTorque, float driveFrictionTorque, float drivetrainInertia,
		                                   Vector3 wheelVelocity, Vector3 localVelocity, Vector3 groundNormal, Transform pivot, Rigidbody rigidbody)
		{
			
			// Fewer substeps as the wheel spins faster: 0 rad/s gives 10, 55 gives 4, and 90 or
			// more gives 1.
			int segments = (int)((100.0f - Mathf.Abs(angularVelocity)) / 10.0f);
			if (segments < 1)
			{
				segments = 1;
			}
			
			float segmentFraction = 1.0f / segments;
			
			float wheelInertia = wheelSet.wheelInertia + drivetrainInertia;
			
			// Drive and friction per substep carry segmentFraction, so the whole loop applies one
			// step's worth.
			float wheelAngularAcceleration = driveTorque * Time.deltaTime * segmentFraction / wheelInertia;
			float wheelFrictionTorque = (wheelSet.brakeFrictionTorqueMax * brake + wheelSet.handbrakeFrictionTorqueMax * handBrake + wheelSet.frictionTorque + driveFrictionTorque);
			float wheelAngularDeceleration = wheelFrictionTorque * Time.deltaTime * segmentFraction / wheelInertia;
			
			Vector3 longitudinalAxis = Vector3.forward;
			Vector3 lateralAxis = Vector3.right;
			
			Vector3 totalForce = Vector3.zero;
			
			// Steering is swept from last step's angle to the current one across the substeps, the
			// short way round, as both read 0–360.
			float steeringAngleSpan = Mathf.Repeat(SteeringAngle - lastSteeringAngle + 180.0f, 360.0f) - 180.0f;
			
			for (int i = 0; i < segments; i++)
			{
				
				float delta = i * segmentFraction;
				
				Quaternion steering = Quaternion.Euler(0.0f, lastSteeringAngle + steeringAngleSpan * delta, 0.0f);
				
				longitudinalAxis = pivot.TransformDirection(steering * Vector3.forward);
				lateralAxis = pivot.TransformDirection(steering * Vector3.right);
				
				slipRatio = CalculateSlipRatio(wheelVelocity, longitudinalAxis);
				slipAngle = CalculateSlipAngle(localVelocity);
				
				// Load comes from SpringForce alone, without damper or stabilizer force; weighting
				// by segmentFraction and grip makes totalForce sum to one step's force.
				Vector3 normForce = segmentFraction * grip * CalculateCombinedForce(shockAbsorber.SpringForce, slipRatio, slipAngle, localVelocity, groundNormal);
				Vector3 force = pivot.TransformDirection(steering * normForce);
				
				// Tire reaction torque against the spin; normForce already carries
				// segmentFraction, so Time.deltaTime is not scaled again.
				angularVelocity -= normForce.z * radius * Time.deltaTime / wheelInertia;
				angularVelocity += wheelAngularAcceleration;
				
				if (Mathf.Abs(angularVelocity) > wheelAngularDeceleration)
				{
					angularVelocity -= wheelAngularDeceleration * Mathf.Sign(angularVelocity);
				}
				else
				{
					angularVelocity = 0.0f;
				}
				
				// The contact velocity advances by the substep's force, so later substeps see the
				// response; localVelocity, used for slip angle, is not updated.
				wheelVelocity += force * (1.0f / rigidbody.mass) * Time.deltaTime * segmentFraction;
				totalForce += force;
				
			}
			
			// Slip speed uses the last substep's axes and the advanced velocity.
			float longitudinalVelocity = Mathf.Abs(angularVelocity * radius - Vector3.Dot(wheelVelocity, longitudinalAxis));
			float lateralVelocity = Vector3.Dot(wheelVelocity, lateralAxis);
			
			slipVelocity = Maths.Hypotenuse(longitudinalVelocity, lateralVelocity);
			
			return totalForce;
			
		}
		
		private Bounds TireBounds()
		{

			// Uses the world-space bounds of the model's renderer and every child renderer;
			// Initialize takes half their height as the radius.
			Bounds bounds = model.renderer.bounds;

			foreach (Renderer childRenderer in model.renderer.GetComponentsInChildren<Renderer>())
			{
				bounds.Encapsulate(childRenderer.bounds);
			}
			
			return bounds;
			
		}

	}

}
