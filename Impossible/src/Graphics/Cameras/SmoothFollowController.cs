using UnityEngine;

namespace Impossible.Graphics.Cameras
{
	/// <summary>
	/// Keeps the camera behind and above its target (the player's car), easing towards that
	/// place each frame and looking at the target. Disabled, it leaves the camera alone.
	/// </summary>
	public class SmoothFollowController : MonoBehaviour
	{

		public Transform target;
		public float distance = 8.0f;
		public float height = 3.0f;
		/// <summary>
		/// How fast the camera closes on its place: the share of the gap closed per second.
		/// </summary>
		public float damping = 5.0f;

		public void LateUpdate()
		{
			if (target == null)
			{
				return;
			}
			Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
			transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Clamp01(damping * Time.deltaTime));
			transform.LookAt(target);
		}

	}
}
