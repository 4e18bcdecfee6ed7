using System.Collections.Generic;
using UnityEngine;

namespace Impossible.Game.Racing
{
	/// <summary>
	/// The root of a track's environment: where the competitors start and which way the AI drives.
	/// </summary>
	public class Track : MonoBehaviour
	{

		/// <summary>
		/// One place for each seat of the race, in seat order; a vehicle starts on its place's
		/// position, facing its forward.
		/// </summary>
		public Transform[] startPlaces;

		/// <summary>
		/// The waypoints, in driving order, for the AI in seat index. A track without AI pathways
		/// gives none, and an AI controller without waypoints switches itself off.
		/// </summary>
		public virtual List<Transform> GetAIWaypoints(int index)
		{
			return null;
		}

	}
}
