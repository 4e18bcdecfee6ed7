using System.IO;
using UnityEngine;

namespace Impossible.Engine
{
	/// <summary>
	/// Data files looked up by name: a copy in the save folder comes before the one shipped with
	/// the game.
	/// </summary>
	public static class VirtualFile
	{

		/// <summary>
		/// The full path of the named file in the save folder, else in the shipped data, else null.
		/// </summary>
		public static string Resolve(string name)
		{
			string path = Path.Combine(Paths.AppContentPersistencePath, name);
			if (File.Exists(path))
			{
				return path;
			}
			path = Path.Combine(Application.dataPath, name);
			if (File.Exists(path))
			{
				return path;
			}
			return null;
		}

		/// <summary>
		/// Creates (or empties) the named file in the save folder, with any folders in its name,
		/// and opens it for writing.
		/// </summary>
		public static FileStream Create(string name)
		{
			string path = Path.Combine(Paths.AppContentPersistencePath, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return new FileStream(path, FileMode.Create, FileAccess.Write);
		}

	}
}
