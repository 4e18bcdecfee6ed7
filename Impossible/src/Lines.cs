using UnityEngine;

namespace Impossible
{
	public static class Lines
	{

		/// <summary>
		/// The point of segment a–b nearest to p; an end point when p lies beyond that end.
		/// </summary>
		public static Vector3 NearestPointOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			return Vector3.Lerp(a, b, SegmentFraction(a, b, p));
		}

		/// <summary>
		/// Weights of a and b for the point of segment a–b nearest to p: pa · a + pb · b is that
		/// point and pa + pb = 1. A point beside a gives 1 and 0, one midway gives 0.5 and 0.5.
		/// </summary>
		public static void NearestPercentagesOnLine(Vector3 a, Vector3 b, Vector3 p, out float pa, out float pb)
		{
			pb = SegmentFraction(a, b, p);
			pa = 1.0f - pb;
		}

		/// <summary>
		/// How far along a–b (0 at a, 1 at b) the projection of p lies, clamped to the segment. A
		/// segment of zero length gives 0.
		/// </summary>
		private static float SegmentFraction(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float lengthSquared = Vector3.Dot(ab, ab);
			if (lengthSquared < float.Epsilon)
			{
				return 0.0f;
			}
			return Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSquared);
		}

	}
}
