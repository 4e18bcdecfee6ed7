namespace Impossible.Game.Racing
{
	/// <summary>
	/// A seat driven by the opponent on the other end of the network: its vehicle is the one the
	/// opponent's race instantiates over the network.
	/// </summary>
	public class NetworkCompetitorSettings : CompetitorSettings
	{
	}
}
