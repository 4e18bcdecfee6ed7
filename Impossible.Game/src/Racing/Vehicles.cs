using System.Collections.Generic;
using Impossible.Engine;
using Impossible.Engine.Json;

namespace Impossible.Game.Racing
{
	/// <summary>
	/// The vehicle list, read from the data file vehicles.json (a copy in the save folder comes
	/// first).
	/// </summary>
	public static class Vehicles
	{

		private const string FileName = "vehicles.json";

		/// <summary>
		/// Every vehicle, in the file's order (the order the menus show them in).
		/// </summary>
		public static List<VehicleInfo> GetInfoList()
		{
			return JsonMapper.ToObject<List<VehicleInfo>>(Files.ReadString(VirtualFile.Resolve(FileName)));
		}

		/// <summary>
		/// Any one of the vehicles, locked or not, picked with the engine's random numbers.
		/// </summary>
		public static VehicleInfo GetRandom()
		{
			List<VehicleInfo> infoList = GetInfoList();
			return infoList[UnityEngine.Random.Range(0, infoList.Count)];
		}

	}
}
