/*
 * Top-level vehicle component that owns the engine, drivetrain and front and rear wheel sets, and
 * drives them from Unity's callbacks. Start initializes each part that is present, Update
 * refreshes wheel visuals, and FixedUpdate runs the physics. Steering, brake and gear requests are
 * forwarded to the parts that use them.
 */
using UnityEngine;

namespace Impossible.Simulation.Vehicles
{
	public class Vehicle : MonoBehaviour
	{

		public Engine engine;
		public Drivetrain drivetrain;

		public WheelSet frontWheelSet;
		public WheelSet rearWheelSet;

		public Transform centerOfMass;

		public bool tractionControl = false;

		public float brake = 0.0f;
		public float handBrake = 0.0f;

		public void Start()
		{

			if (centerOfMass != null)
			{
				rigidbody.centerOfMass = centerOfMass.localPosition;
			}

			if (engine != null)
			{
				engine.Initialize();
			}
			
			if (drivetrain != null)
			{
				drivetrain.Initialize();
			}
			
			if (frontWheelSet != null)
			{
				// Each wheel set reads WheelBase here, which uses both sets' wheel positions, and
				// each wheel sizes its spring from the rigidbody mass.
				frontWheelSet.Initialize(this);
			}
			
			if (rearWheelSet != null)
			{
				rearWheelSet.Initialize(this);
			}

		}

		public float WheelBase
		{
			get
			{
				return Vector3.Distance(frontWheelSet.CenterPosition, rearWheelSet.CenterPosition);
			}
		}

		public float SlipVelocity
		{	
			get
			{

				float slipVelocity = 0.0f;

				foreach (Wheel wheel in frontWheelSet)
				{
					// Each set contributes its own mean, so the result is the sum of the front and
					// rear averages, e.g. 1 and 2 m/s give 3.
					slipVelocity += wheel.SlipVelocity / frontWheelSet.Count;
				}

				foreach (Wheel wheel in rearWheelSet)
				{
					slipVelocity += wheel.SlipVelocity / rearWheelSet.Count;
				}

				return slipVelocity;

			}
		}

		public float Steering
		{
			set
			{
				frontWheelSet.Steering = Maths.MirrorUnitClamp(value);
			}
		}

		public float MaximumSteeringAngle
		{
			get
			{
				return frontWheelSet.maximumSteeringAngle;
			}
		}

		public float Brake
		{
			get
			{
				return brake;
			}
			set
			{
				brake = value;
				frontWheelSet.Brake = value;
				rearWheelSet.Brake = value;
			}
		}

		public float HandBrake
		{
			get
			{
				return handBrake;
			}
			set
			{
				handBrake = value;
				// Only the rear wheels receive the handbrake.
				rearWheelSet.HandBrake = value;
			}
		}

		public void ShiftUp()
		{
			drivetrain.ShiftUp();
		}

		public void ShiftDown()
		{
			drivetrain.ShiftDown();
		}

		public void ResetTo(Vector3 position, Quaternion rotation)
		{

			if (engine != null)
			{
				engine.Reset();
			}

			if (drivetrain != null)
			{
				drivetrain.Reset();
			}

			if (frontWheelSet != null)
			{
				frontWheelSet.Reset();
			}

			if (rearWheelSet != null)
			{
				rearWheelSet.Reset();
			}

			// Velocities are cleared before the move so the body carries no motion into the new
			// pose.
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;

			transform.position = position;
			transform.rotation = rotation;

		}

		public void Update()
		{

			if (frontWheelSet != null)
			{
				frontWheelSet.Update();
			}

			if (rearWheelSet != null)
			{
				rearWheelSet.Update();
			}

		}

		public void FixedUpdate()
		{
		
			if (frontWheelSet != null)
			{
				// Front wheels get no drive torque; the rear set is stepped inside
				// Drivetrain.Simulate with the engine's torque.
				frontWheelSet.Simulate(0.0f, 0.0f, 0.0f);
			}

			if (drivetrain != null)
			{
				drivetrain.Simulate(engine, rearWheelSet, rigidbody);
			}

		}

	}

}
