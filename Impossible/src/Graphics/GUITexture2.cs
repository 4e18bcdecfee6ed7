using UnityEngine;

namespace Impossible.Graphics
{
	/// <summary>
	/// An image shown on screen.
	/// </summary>
	public class GUITexture2 : MonoBehaviour
	{

	}
}
