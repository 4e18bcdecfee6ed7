/*
 * Engine state of RPM and throttle, with torque read from a torque-versus-RPM curve whose first
 * and last key times set the RPM range. Drivetrain advances RPM and reads Torque and
 * FrictionTorque each step.
 */
using UnityEngine;

namespace Impossible.Simulation.Vehicles
{
	[System.Serializable]
	public class Engine
	{

		public enum Orientation
		{
			Forward, Right, Left
		}

		public Orientation orientation = Orientation.Forward;
		public float inertia = 0.3f;

		public AnimationCurve torqueCurve;
		public float frictionBase = 25;
		public float frictionRPM = 0.1f;

		private float rpm = 0.0f;

		private float throttle = 0.0f;

		public void Initialize()
		{
			Reset();
		}

		public void Reset()
		{
			rpm = throttle = 0.0f;
		}

		public float Throttle
		{
			get
			{
				return throttle;
			}
			set
			{
				throttle = Maths.UnitClamp(value);
			}
		}

		public float MinRPM
		{
			get
			{
				return Mathf.Floor(torqueCurve.keys[0].time);
			}
		}

		public float MaxRPM
		{
			get
			{
				return Mathf.Floor(torqueCurve.keys[torqueCurve.length - 1].time);
			}
		}

		public float RPM
		{
			get
			{
				return rpm;
			}
			set
			{
				rpm = Mathf.Max(value, MinRPM);
			}
		}

		public float FrictionTorque
		{
			get
			{
				return frictionBase + rpm * frictionRPM;
			}
		}

		public float Torque
		{
			get
			{
				// Friction is added back before scaling by throttle, so at full throttle Torque
				// minus FrictionTorque equals the curve value, e.g. curve 200 plus friction 125 at
				// 1000 RPM gives 325.
				return (torqueCurve.Evaluate(rpm) + Mathf.Abs(FrictionTorque)) * throttle;
			}
		}

	}

}
