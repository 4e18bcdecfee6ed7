// Plain stand-in for the engine (UnityEngine): the network's small types (NetworkPlayer, NetworkViewID, RPCMode, RPC, the connection enums, NetworkMessageInfo).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A peer of the session: the server is player 0, each client gets the next number when it
    /// joins; -1 is no player (not connected). Prints as its number, as the engine's does.
    /// </summary>
    public struct NetworkPlayer
    {
        internal readonly int index;

        internal NetworkPlayer(int index)
        {
            this.index = index;
        }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b)
        {
            return a.index == b.index;
        }

        public static bool operator !=(NetworkPlayer a, NetworkPlayer b)
        {
            return a.index != b.index;
        }

        public override bool Equals(object other)
        {
            return other is NetworkPlayer && ((NetworkPlayer)other).index == index;
        }

        public override int GetHashCode()
        {
            return index;
        }

        public override string ToString()
        {
            return index.ToString();
        }
    }

    /// <summary>
    /// Names one NetworkView the same way on every peer. An allocated id belongs to the player who
    /// allocated it (Network.AllocateViewID, Network.Instantiate); a view that was given none is a
    /// scene view, named by its place in the hierarchy and owned by the server, so the same object
    /// built by the same code on both sides is the same view.
    /// </summary>
    public struct NetworkViewID
    {
        internal readonly string key;
        internal readonly int ownerIndex;

        internal NetworkViewID(string key, int ownerIndex)
        {
            this.key = key;
            this.ownerIndex = ownerIndex;
        }

        public static NetworkViewID unassigned
        {
            get { return new NetworkViewID(); }
        }

        public bool isMine
        {
            get { return key != null && ownerIndex == Network.player.index; }
        }

        public NetworkPlayer owner
        {
            get { return new NetworkPlayer(ownerIndex); }
        }

        public static bool operator ==(NetworkViewID a, NetworkViewID b)
        {
            return a.key == b.key;
        }

        public static bool operator !=(NetworkViewID a, NetworkViewID b)
        {
            return a.key != b.key;
        }

        public override bool Equals(object other)
        {
            return other is NetworkViewID && ((NetworkViewID)other).key == key;
        }

        public override int GetHashCode()
        {
            return key == null ? 0 : key.GetHashCode();
        }

        public override string ToString()
        {
            return key == null ? "ViewID unassigned" : "ViewID " + key;
        }
    }

    /// <summary>Who an RPC reaches. The buffered kinds are also kept by the server for players who join later.</summary>
    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        OthersBuffered = 5,
        All = 2,
        AllBuffered = 6
    }

    /// <summary>Marks a method that NetworkView.RPC may call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute
    {
    }

    public enum NetworkPeerType
    {
        Disconnected = 0,
        Server = 1,
        Client = 2,
        Connecting = 3
    }

    public enum NetworkConnectionError
    {
        NoError = 0,
        ConnectionFailed = 15,
        TooManyConnectedPlayers = 18,
        AlreadyConnectedToAnotherServer = -1,
        CreateSocketOrThreadFailure = -2
    }

    public enum NetworkDisconnection
    {
        LostConnection = 20,
        Disconnected = 19
    }

    /// <summary>Handed to an RPC method whose last parameter takes it: who sent the call and to which view.</summary>
    public struct NetworkMessageInfo
    {
        internal NetworkPlayer m_Sender;
        internal NetworkView m_View;

        public NetworkPlayer sender
        {
            get { return m_Sender; }
        }

        public NetworkView networkView
        {
            get { return m_View; }
        }
    }
}
