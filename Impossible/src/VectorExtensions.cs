using UnityEngine;

namespace Impossible
{
	public static class VectorExtensions
	{

		/// <summary>
		/// A copy of the vector with y replaced.
		/// </summary>
		public static Vector3 WithY(this Vector3 vector, float y)
		{
			return new Vector3(vector.x, y, vector.z);
		}

		/// <summary>
		/// A copy of the vector with z replaced.
		/// </summary>
		public static Vector3 WithZ(this Vector3 vector, float z)
		{
			return new Vector3(vector.x, vector.y, z);
		}

	}
}
