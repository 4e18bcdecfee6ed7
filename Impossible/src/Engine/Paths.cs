using UnityEngine;

namespace Impossible.Engine
{
	/// <summary>
	/// Where the application keeps its files.
	/// </summary>
	public static class Paths
	{

		/// <summary>
		/// The save folder: user data and the data files copied out of the package live here.
		/// </summary>
		public static string AppContentPersistencePath
		{
			get { return Application.persistentDataPath; }
		}

	}
}
