using System.Collections.Generic;
using System.IO;
using Impossible.Engine;

namespace Impossible.Game.UserData
{
	/// <summary>
	/// A user's career progress and attributes, saved as one file per user in the save folder.
	/// </summary>
	public class Career
	{

		public Dictionary<string, DataAttribute> attributes;
		public string filePath;
		public string fileName;
		public string fileFullPath;

		public virtual void Reset()
		{
			attributes = new Dictionary<string, DataAttribute>();
			filePath = Paths.AppContentPersistencePath;
			fileName = "career.json";
			fileFullPath = Path.Combine(filePath, fileName);
		}

		/// <summary>
		/// Points the career at the named user's file in the save folder; the values held are kept
		/// until that file is loaded.
		/// </summary>
		public void ChangeUser(string user)
		{
			filePath = Paths.AppContentPersistencePath;
			fileName = "career-" + user + ".json";
			fileFullPath = Path.Combine(filePath, fileName);
		}

	}
}
