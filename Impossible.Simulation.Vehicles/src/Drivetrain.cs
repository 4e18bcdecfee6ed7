/*
 * Gearbox and differential that couple an Engine to a set of powered wheels each physics step. In
 * neutral the engine revs freely and its torque twists the body; in gear, engine torque is split
 * evenly across the wheels and engine RPM is then taken from their mean spin. With automatic on,
 * it picks gears from RPM thresholds and fades engine throttle back in after each shift.
 * Initialize must run before Simulate so the neutral ratio and maxGear are set.
 */
using UnityEngine;

namespace Impossible.Simulation.Vehicles
{

	[System.Serializable]
	public class Drivetrain
	{

		/// <summary>
		/// Curve keyed by gear number, with −1 reverse and 0 neutral; Evaluate(gear) gives the
		/// gear's ratio, which is then multiplied by the final drive.
		/// </summary>
		public AnimationCurve gearRatios;
		public float finalDriveRatio = 3.23f;

		private int maxGear;
		private int gear;

		public float differentialLockCoefficient = 0.0f;

		public bool automatic = true;
		public float shiftSpeed = 0.8f;

		private float throttle;
		private float slipRatio;

		private float lastShiftTime;

		public void Initialize()
		{
			// keys is a copy, so the neutral key is set on it and the copy set back.
			Keyframe[] keys = gearRatios.keys;
			keys[1].value = 0.0f;
			gearRatios.keys = keys;
			maxGear = Mathf.CeilToInt(gearRatios.keys[gearRatios.length - 1].time);
			Reset();
		}

		public void Reset()
		{
			gear = 1;
			throttle = 0.0f;
			slipRatio = 0.0f;
		}

		public bool Automatic
		{
			get
			{
				return automatic;
			}
			set
			{
				automatic = value;
			}
		}

		public float Throttle
		{
			get
			{
				return throttle;
			}
			set
			{
				throttle = value;
			}
		}

		public int Gear
		{
			get
			{
				return gear;
			}
			set
			{
				gear = Mathf.Clamp(value, -1, maxGear);
			}
		}

		public float SlipRatio
		{
			get
			{
				return slipRatio;
			}
		}

		public void Simulate(Engine engine, IWheelSet poweredWheels, Rigidbody rigidbody)
		{

			float gearRatio = gearRatios.Evaluate(gear) * finalDriveRatio;
			slipRatio = 0.0f;

			if (gear == 0)
			{

				// Neutral: the engine accelerates on its own inertia alone, and the wheels are
				// stepped with no drive torque.
				float acceleration = (engine.Torque - engine.FrictionTorque) / engine.inertia;
				engine.RPM += Maths.AVToRPM(acceleration * Time.deltaTime);

				switch (engine.orientation)
				{
					case Engine.Orientation.Forward:
						rigidbody.AddTorque(-rigidbody.transform.forward * engine.Torque);
						break;
					case Engine.Orientation.Right:
						rigidbody.AddTorque(rigidbody.transform.right * engine.Torque);
						break;
					case Engine.Orientation.Left:
						rigidbody.AddTorque(-rigidbody.transform.right * engine.Torque);
						break;
				}
				foreach (Wheel wheel in poweredWheels)
				{
					wheel.Simulate(0.0f, 0.0f, 0.0f);
				}

			}
			else
			{

				// Engine inertia seen at the wheels grows with the square of the total ratio, e.g.
				// inertia 0.3 at ratio 10 gives 30, shared equally among the wheels below.
				float drivetrainInertia = engine.inertia * Maths.Square(gearRatio);

				float wheelCoefficient = 1.0f / poweredWheels.Count;

				float wheelAngularVelocity = 0.0f;

				foreach (Wheel wheel in poweredWheels)
				{
					wheelAngularVelocity += wheel.AngularVelocity * wheelCoefficient;
				}

				foreach (Wheel wheel in poweredWheels)
				{

					float correctedAngularVelocity = wheelAngularVelocity - wheel.AngularVelocity * differentialLockCoefficient;
					float driveTorque = engine.Torque * gearRatio * wheelCoefficient + correctedAngularVelocity;
					float driveFrictionTorque = engine.FrictionTorque * Mathf.Abs(gearRatio) * wheelCoefficient;
					float drivetrainWheelInertia = drivetrainInertia * wheelCoefficient;

					wheel.Simulate(driveTorque, driveFrictionTorque, drivetrainWheelInertia);
					slipRatio += wheel.SlipRatio * wheelCoefficient;

				}

				// Engine RPM follows the wheels' mean spin times the ratio, and the RPM setter
				// floors it at MinRPM.
				engine.RPM = Maths.AVToRPM(wheelAngularVelocity) * gearRatio;

			}

			// Flips the sign when the ratio is negative, so slip under reverse drive has the same
			// sign as under forward drive.
			slipRatio *= Mathf.Sign(gearRatio);

			float minRPM = engine.MinRPM;
			
			if (gear == 1)
			{
				// In first gear the RPM floor rises with engine throttle, e.g. MinRPM 800 at
				// throttle 0.5 becomes 2300, keeping RPM up while pulling away.
				minRPM += engine.Throttle * 3000f;
			}
			
			if (engine.RPM < minRPM)
			{
				engine.RPM = minRPM;
			}

			if (automatic)
			{

				// Engine throttle is scaled by the time since the last shift over shiftSpeed, e.g.
				// 0.4 s after a shift with shiftSpeed 0.8 gives 0.5.
				float throttleCoefficient = Maths.UnitClamp((Time.time - lastShiftTime) / shiftSpeed);
				engine.Throttle *= throttleCoefficient;

				// Thresholds use the drivetrain's own throttle, not engine.Throttle: with MaxRPM
				// 6000 it upshifts at 3000 RPM at throttle 0 and at 6000 at throttle 1, and
				// downshifts below 1500 or 3900 respectively.
				if (engine.RPM >= engine.MaxRPM * (0.5f + 0.5f * throttle) && gear < maxGear)
				{
					ShiftUp();
				}
				else if (engine.RPM <= engine.MaxRPM * (0.25f + 0.4f * throttle) && gear > 1)
				{
					ShiftDown();
				}

				// Negative throttle at idle RPM toggles between reverse and first gear.
				if (throttle < 0.0f && engine.RPM <= engine.MinRPM)
				{
					gear = gear != -1 ? -1 : 1;
				}

			}

		}

		public void ShiftUp()
		{
			lastShiftTime = Time.time;
			// From reverse this lands in neutral because of the lower bound 0; both shift methods
			// stamp lastShiftTime, restarting the throttle fade in Simulate.
			gear = Mathf.Clamp(gear + 1, 0, maxGear);
		}

		public void ShiftDown()
		{
			lastShiftTime = Time.time;
			gear = Mathf.Clamp(gear - 1, -1, maxGear);
		}

	}

}
