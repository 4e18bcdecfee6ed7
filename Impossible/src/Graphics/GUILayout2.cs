using UnityEngine;

namespace Impossible.Graphics
{
	/// <summary>
	/// Lays out screen elements authored at one screen size; pixelScale maps that size onto the
	/// actual screen (set by MITETORScreenScaler).
	/// </summary>
	public class GUILayout2 : MonoBehaviour
	{

		public Vector2 pixelScale = Vector2.one;

	}
}
