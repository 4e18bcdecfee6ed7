using System.IO;
using Impossible.Engine;

namespace Impossible.Game.UserData
{
	/// <summary>
	/// Application settings, saved as one file in the save folder: above all which user was last
	/// logged on, whose profile and career are loaded at start.
	/// </summary>
	public class Config
	{

		public string filePath;
		public string fileName;
		public string fileFullPath;
		public string lastLoggedOnUser;

		public virtual void Reset()
		{
			filePath = Paths.AppContentPersistencePath;
			fileName = "config.json";
			fileFullPath = Path.Combine(filePath, fileName);
			lastLoggedOnUser = "player";
		}

	}
}
