using System.Collections.Generic;
using UnityEngine;

namespace Impossible.Net
{
	/// <summary>
	/// A matchup of two players on this machine over the engine's Network. The first player to
	/// look for a match listens on Host.MatchupPort and the second connects to it. Each side sends
	/// the other its name and every attribute it sets, so both hold both players' values.
	/// The player list has the local player first and the opponent second, once the opponent's
	/// name has arrived. When the opponent leaves, the matchup is over and the opponent leaves the
	/// list, what it last sent staying readable (the results screen may come after it has gone);
	/// when this side leaves, the list empties.
	/// </summary>
	public class MatchupGame : MonoBehaviour
	{

		public readonly int MAX_CONNECTIONS = 2;

		/// <summary>
		/// True from CreateMatchupSession until the matchup ends (a player left, or ForceDisconnect).
		/// </summary>
		public bool matchupStarted;

		/// <summary>
		/// What the matchmaking is doing, for the matchup screen.
		/// </summary>
		public string matchmakingStatus = string.Empty;

		private NetworkPlayerInfo localPlayer = new NetworkPlayerInfo();
		private NetworkPlayerInfo opponent;
		private List<NetworkPlayerInfo> players = new List<NetworkPlayerInfo>();
		private NetworkView view;

		public void Awake()
		{
			view = gameObject.AddComponent<NetworkView>();
		}

		/// <summary>
		/// The local player's name; a change is sent to the opponent.
		/// </summary>
		public string currentPlayerName
		{
			get { return localPlayer.name; }
			set
			{
				localPlayer.name = value ?? string.Empty;
				if (InSession)
				{
					view.RPC("SetPlayerName", RPCMode.Others, localPlayer.name);
				}
			}
		}

		public bool IsMatchupFilled
		{
			get { return players.Count >= MAX_CONNECTIONS; }
		}

		public int PlayerCount
		{
			get { return players.Count; }
		}

		public List<NetworkPlayerInfo> GetPlayerList()
		{
			return players;
		}

		/// <summary>
		/// Looks for a match: listens for an opponent on Host.MatchupPort, or joins the player who is
		/// already listening there.
		/// </summary>
		public void CreateMatchupSession()
		{
			matchupStarted = true;
			players.Clear();
			opponent = null;
			localPlayer.player = Network.player;
			localPlayer.attributes.Clear();
			int port = Host.MatchupPort;
			if (Network.InitializeServer(MAX_CONNECTIONS - 1, port, false) == NetworkConnectionError.NoError)
			{
				matchmakingStatus = "Waiting for an opponent...";
			}
			else
			{
				matchmakingStatus = "Joining a match...";
				Network.Connect("127.0.0.1", port);
			}
		}

		/// <summary>
		/// Sets an attribute of a player; the local player's is sent to the opponent.
		/// </summary>
		public void SetPlayerAttributeString(NetworkPlayer player, string key, string value)
		{
			NetworkPlayerInfo info = FindPlayer(player);
			if (info == null)
			{
				return;
			}
			info.attributes[key] = value;
			if (info == localPlayer && InSession)
			{
				view.RPC("SetPlayerAttribute", RPCMode.Others, key, value);
			}
		}

		public void UpdatePlayerAttributeValue(NetworkPlayer player, string key, string value)
		{
			SetPlayerAttributeString(player, key, value);
		}

		/// <summary>
		/// The local player's attribute; empty when it has not been set.
		/// </summary>
		public string GetLocalPlayerAttributeString(string key)
		{
			return Attribute(localPlayer, key);
		}

		/// <summary>
		/// The opponent's attribute as last sent; empty when there is none.
		/// </summary>
		public string GetOpponentPlayerAttributeString(string key)
		{
			return Attribute(opponent, key);
		}

		/// <summary>
		/// Ends the matchup from this side: leaves the network session.
		/// </summary>
		public void ForceDisconnect()
		{
			matchupStarted = false;
			players.Clear();
			matchmakingStatus = "Disconnected.";
			Network.Disconnect();
		}

		private bool InSession
		{
			get { return matchupStarted && (Network.isServer || Network.isClient); }
		}

		private NetworkPlayerInfo FindPlayer(NetworkPlayer player)
		{
			if (player == Network.player || player == localPlayer.player)
			{
				return localPlayer;
			}
			if (opponent != null && opponent.player == player)
			{
				return opponent;
			}
			return null;
		}

		private static string Attribute(NetworkPlayerInfo info, string key)
		{
			string value;
			if (info != null && info.attributes.TryGetValue(key, out value) && value != null)
			{
				return value;
			}
			return string.Empty;
		}

		// Now in the session: the local player is the first of the list.
		private void JoinSession()
		{
			localPlayer.player = Network.player;
			players.Clear();
			players.Add(localPlayer);
		}

		// Tells the opponent who this player is and what it has set so far.
		private void SendLocalPlayer()
		{
			view.RPC("SetPlayerName", RPCMode.Others, localPlayer.name);
			foreach (KeyValuePair<string, string> attribute in localPlayer.attributes)
			{
				view.RPC("SetPlayerAttribute", RPCMode.Others, attribute.Key, attribute.Value);
			}
		}

		// The matchup is over when the other player goes; this side leaves the session too.
		private void OpponentLeft()
		{
			matchupStarted = false;
			players.Remove(opponent);
			matchmakingStatus = "Opponent left the game.";
			Network.Disconnect();
		}

		#region Network messages

		public void OnServerInitialized()
		{
			JoinSession();
		}

		public void OnConnectedToServer()
		{
			JoinSession();
			matchmakingStatus = "Joined a match, waiting for the opponent...";
			SendLocalPlayer();
		}

		public void OnPlayerConnected(NetworkPlayer player)
		{
			matchmakingStatus = "An opponent is joining...";
			SendLocalPlayer();
		}

		public void OnPlayerDisconnected(NetworkPlayer player)
		{
			if (matchupStarted)
			{
				OpponentLeft();
			}
		}

		public void OnDisconnectedFromServer(NetworkDisconnection info)
		{
			if (matchupStarted)
			{
				OpponentLeft();
			}
		}

		public void OnFailedToConnect(NetworkConnectionError error)
		{
			matchupStarted = false;
			matchmakingStatus = "Could not join the match (" + error + ").";
		}

		[RPC]
		private void SetPlayerName(string name, NetworkMessageInfo info)
		{
			NetworkPlayerInfo sender = OpponentFor(info.sender);
			sender.name = name;
			matchmakingStatus = "Opponent found: " + name;
		}

		[RPC]
		private void SetPlayerAttribute(string key, string value, NetworkMessageInfo info)
		{
			OpponentFor(info.sender).attributes[key] = value;
		}

		// The opponent who sent this, added to the list on its first message.
		private NetworkPlayerInfo OpponentFor(NetworkPlayer sender)
		{
			if (opponent == null || opponent.player != sender)
			{
				players.Remove(opponent);
				opponent = new NetworkPlayerInfo();
				opponent.player = sender;
			}
			if (!players.Contains(opponent))
			{
				players.Add(opponent);
			}
			return opponent;
		}

		#endregion

	}
}
