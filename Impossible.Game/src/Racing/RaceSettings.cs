using UnityEngine;

namespace Impossible.Game.Racing
{
	/// <summary>
	/// What the next race is: its track and its seats, in start order. The menus fill it in and the
	/// race reads it, so one instance is kept across levels.
	/// </summary>
	public class RaceSettings : ScriptableObject
	{

		public TrackSettings trackSettings;
		public CompetitorSettings[] competitorSettings;

		/// <summary>
		/// The first seat driven by the player on this device, or null.
		/// </summary>
		public HumanCompetitorSettings GetHumanCompetitorSettings()
		{
			foreach (CompetitorSettings settings in competitorSettings)
			{
				if (settings is HumanCompetitorSettings)
				{
					return (HumanCompetitorSettings) settings;
				}
			}
			return null;
		}

		/// <summary>
		/// The first seat driven over the network, or null.
		/// </summary>
		public NetworkCompetitorSettings GetNetworkCompetitorSettings()
		{
			foreach (CompetitorSettings settings in competitorSettings)
			{
				if (settings is NetworkCompetitorSettings)
				{
					return (NetworkCompetitorSettings) settings;
				}
			}
			return null;
		}

	}
}
