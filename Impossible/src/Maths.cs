using UnityEngine;

namespace Impossible
{
	/// <summary>
	/// Small numeric helpers shared by the UI and the vehicle simulation.
	/// </summary>
	public static class Maths
	{

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		/// <summary>
		/// The point at angle (radians) on a circle of the given radius, as (x, z) on the ground
		/// plane. The angle is a yaw: 0 points along +z and positive angles turn towards +x, the
		/// way a positive Y rotation turns, so rotating the circle by −angle brings that point to 0.
		/// </summary>
		public static Vector2 Circle(float angle, float radius)
		{
			return new Vector2(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius);
		}

		/// <summary>
		/// Clamps to 0–1.
		/// </summary>
		public static float UnitClamp(float value)
		{
			return Mathf.Clamp01(value);
		}

		/// <summary>
		/// Clamps to −1–1.
		/// </summary>
		public static float MirrorUnitClamp(float value)
		{
			return Mathf.Clamp(value, -1.0f, 1.0f);
		}

		public static float Square(float value)
		{
			return value * value;
		}

		public static float Hypotenuse(float a, float b)
		{
			return Mathf.Sqrt(a * a + b * b);
		}

		/// <summary>
		/// Angular velocity in radians per second to revolutions per minute.
		/// </summary>
		public static float AVToRPM(float angularVelocity)
		{
			return angularVelocity * 60.0f / (2.0f * Mathf.PI);
		}

		/// <summary>
		/// Miles per hour to metres per second.
		/// </summary>
		public static float MPHToMPS(float mph)
		{
			return mph * MetresPerSecondPerMPH;
		}

		/// <summary>
		/// Metres per second to miles per hour.
		/// </summary>
		public static float MPSToMPH(float mps)
		{
			return mps / MetresPerSecondPerMPH;
		}

		// One mile is 1609.344 m, so 1 mph is 1609.344 / 3600 m/s.
		private const float MetresPerSecondPerMPH = 0.44704f;

	}
}
