namespace Impossible.Game.Racing
{
	/// <summary>
	/// A seat driven by the player on this device.
	/// </summary>
	public class HumanCompetitorSettings : CompetitorSettings
	{

		public enum ControlSetup
		{
			Racing,
			SETUP_KEYBOARD_LEFT
		}

		public ControlSetup controlSetup;

	}
}
