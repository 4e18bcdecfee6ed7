namespace Impossible.Game.Racing
{
	/// <summary>
	/// One entry of the vehicle list that ships with the game (vehicles.json): a vehicle in one
	/// paint and sound scheme.
	/// </summary>
	public class VehicleInfo
	{

		/// <summary>
		/// The name of the vehicle's template in Resources.
		/// </summary>
		public string vehicleName;
		public string paintSchemeName;
		public string soundSchemeName;
		public string titleImageFilename;
		public string previewImageFilename;
		/// <summary>
		/// 0 is open to every player; anything else needs the game unlocked.
		/// </summary>
		public int unlockLevel;

	}
}
