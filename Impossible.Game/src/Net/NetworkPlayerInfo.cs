using System.Collections.Generic;
using UnityEngine;

namespace Impossible.Net
{
	/// <summary>
	/// One player of a matchup: who they are in the network session, the name they play under and
	/// the attributes they have published (string values by key).
	/// </summary>
	public class NetworkPlayerInfo
	{

		public NetworkPlayer player;
		public string name = string.Empty;
		public Dictionary<string, string> attributes = new Dictionary<string, string>();

	}
}
