using UnityEngine;

namespace Impossible.Input
{
	/// <summary>
	/// Steering from the device tilt: the phone is held in landscape (home button on the right)
	/// like a steering wheel, and turning it about the screen's normal steers. Value is −1 (full
	/// left) to 1 (full right), reached at 45 degrees of roll; the device held upright or lying
	/// flat reads 0.
	/// </summary>
	[System.Serializable]
	public class Tilt
	{

		private const float FullLockAngle = 45.0f;

		private float value;

		/// <summary>
		/// Reads the accelerometer once; call it each frame before reading Value.
		/// </summary>
		public void Update()
		{
			// Held upright in landscape, gravity reads along the device's −x; turning the top
			// (the device's +y, on the left) upwards, to the right, moves it onto −y. A roll of θ
			// reads (−cos θ, −sin θ) in x and y.
			Vector3 acceleration = UnityEngine.Input.acceleration;
			// Lying flat reads (0, 0) here; negating would give −0s, which Atan2 reads as −180°.
			float roll = Mathf.Atan2(0.0f - acceleration.y, 0.0f - acceleration.x) * Mathf.Rad2Deg;
			value = Maths.MirrorUnitClamp(roll / FullLockAngle);
		}

		public float Value
		{
			get
			{
				return value;
			}
		}

	}
}
