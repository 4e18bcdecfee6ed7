using System.Collections.Generic;
using Impossible.Engine;
using Impossible.Engine.Json;

namespace Impossible.Game.Racing
{
	/// <summary>
	/// The track list, read from the data file tracks.json (a copy in the save folder comes first).
	/// </summary>
	public static class Tracks
	{

		private const string FileName = "tracks.json";

		/// <summary>
		/// Every track, in the file's order (the order the menus show them in).
		/// </summary>
		public static List<TrackInfo> GetInfoList()
		{
			return JsonMapper.ToObject<List<TrackInfo>>(Files.ReadString(VirtualFile.Resolve(FileName)));
		}

		/// <summary>
		/// The track with that name, or null.
		/// </summary>
		public static TrackInfo GetByName(string name)
		{
			return GetInfoList().Find((TrackInfo info) => info.name == name);
		}

	}
}
