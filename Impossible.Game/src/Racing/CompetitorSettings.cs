using UnityEngine;

namespace Impossible.Game.Racing
{
	/// <summary>
	/// One seat of a race: the competitor's name (the object's name) and the vehicle it drives. The
	/// kind of settings tells who drives it.
	/// </summary>
	public class CompetitorSettings : ScriptableObject
	{

		/// <summary>
		/// The name of the vehicle's template in Resources.
		/// </summary>
		public string vehicleName;
		public string vehiclePaintSchemeName;
		public string vehicleSoundSchemeName;

	}
}
