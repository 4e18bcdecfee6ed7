using UnityEngine;

namespace Impossible.Graphics
{
	/// <summary>
	/// A line of text shown on screen.
	/// </summary>
	public class GUIText2 : MonoBehaviour
	{

		public string text;

	}
}
