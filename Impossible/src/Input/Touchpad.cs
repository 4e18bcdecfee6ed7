using UnityEngine;

namespace Impossible.Input
{
	/// <summary>
	/// An on-screen pad (a pedal): pressed while a touch is held on its collider, as seen through
	/// any camera of the scene.
	/// </summary>
	public class Touchpad : MonoBehaviour
	{

		public bool IsPressed
		{
			get
			{
				foreach (Touch touch in UnityEngine.Input.touches)
				{
					// A touch ending this frame no longer holds the pad.
					if (touch.phase != TouchPhase.Ended && HitTest(touch.position))
					{
						return true;
					}
				}
				return false;
			}
		}

		private bool HitTest(Vector2 position)
		{
			foreach (Camera camera in FindObjectsOfType(typeof(Camera)))
			{
				RaycastHit hit;
				if (collider.Raycast(camera.ScreenPointToRay(position), out hit, float.PositiveInfinity))
				{
					return true;
				}
			}
			return false;
		}

	}
}
