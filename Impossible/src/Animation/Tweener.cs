using UnityEngine;

namespace Impossible.Animation
{
	/// <summary>
	/// A tween and the object it is applied to.
	/// </summary>
	[System.Serializable]
	public class Tweener
	{

		public Tween tween;
		public GameObject target;

	}
}
