using System.Collections.Generic;
using System.IO;
using Impossible.Engine;

namespace Impossible.Game.UserData
{
	/// <summary>
	/// A user's profile: the name they play under, how often it was loaded and their attributes,
	/// saved as one file per user in the save folder.
	/// </summary>
	public class Profile
	{

		public Dictionary<string, DataAttribute> attributes;
		public string username;
		public int loginCount;
		public string filePath;
		public string fileName;
		public string fileFullPath;

		/// <summary>
		/// A new profile has no name yet and no file of its own until ChangeUser picks one.
		/// </summary>
		public virtual void Reset()
		{
			attributes = new Dictionary<string, DataAttribute>();
			username = string.Empty;
			loginCount = 0;
			filePath = Paths.AppContentPersistencePath;
			fileName = "profile.json";
			fileFullPath = Path.Combine(filePath, fileName);
		}

		/// <summary>
		/// Points the profile at the named user's file in the save folder; the values held are
		/// kept until that file is loaded.
		/// </summary>
		public void ChangeUser(string user)
		{
			filePath = Paths.AppContentPersistencePath;
			fileName = "profile-" + user + ".json";
			fileFullPath = Path.Combine(filePath, fileName);
		}

	}
}
