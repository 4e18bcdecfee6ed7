namespace Impossible.Game.Racing
{
	/// <summary>
	/// A seat driven by the computer along the track's AI waypoints.
	/// </summary>
	public class AICompetitorSettings : CompetitorSettings
	{
	}
}
