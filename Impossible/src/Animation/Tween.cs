using UnityEngine;

namespace Impossible.Animation
{
	/// <summary>
	/// One animation of an object, set up as data (a button's action, a scene's enter and exit
	/// animations) and run by iTween on whatever target it is applied to.
	/// </summary>
	[System.Serializable]
	public class Tween
	{

		public enum Type { MoveTo, RotateTo, RotateFrom, FadeTo }

		public Type type;
		/// <summary>
		/// The world position (MoveTo) or Euler angles (RotateTo, RotateFrom).
		/// </summary>
		public Vector3 vector;
		/// <summary>
		/// The alpha faded to (FadeTo).
		/// </summary>
		public float alpha;
		public float time = 1.0f;
		public float delay;
		public EaseType easeType;

		/// <summary>
		/// Seconds from Apply until the tween is over: its delay and then its time.
		/// </summary>
		public float TotalTime
		{
			get
			{
				return delay + time;
			}
		}

		public void Apply(GameObject target)
		{
			switch (type)
			{
			case Type.MoveTo:
				iTween.MoveTo(target, Args("position", vector));
				break;
			case Type.RotateTo:
				iTween.RotateTo(target, Args("rotation", vector));
				break;
			case Type.RotateFrom:
				iTween.RotateFrom(target, Args("rotation", vector));
				break;
			case Type.FadeTo:
				iTween.FadeTo(target, Args("alpha", alpha));
				break;
			}
		}

		private System.Collections.Hashtable Args(string key, object value)
		{
			return iTween.Hash(key, value, "time", time, "delay", delay, "easetype", easeType.ToString());
		}

	}
}
