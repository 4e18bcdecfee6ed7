namespace Impossible.Game.Racing
{
	/// <summary>
	/// One entry of the track list that ships with the game (tracks.json).
	/// </summary>
	public class TrackInfo
	{

		/// <summary>
		/// The track's name, which is also the name of its environment level.
		/// </summary>
		public string name;
		public string titleImageFilename;
		public string previewImageFilename;
		/// <summary>
		/// 0 is open to every player; anything else needs the game unlocked.
		/// </summary>
		public int unlockLevel;

	}
}
