using UnityEngine;

namespace Impossible.Game.Racing
{
	/// <summary>
	/// The track a race is run on.
	/// </summary>
	public class TrackSettings : ScriptableObject
	{

		/// <summary>
		/// The level that holds the track's environment; the same as the track's name in the track
		/// list.
		/// </summary>
		public string environmentName;

	}
}
