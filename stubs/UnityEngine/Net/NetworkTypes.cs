// Plain stand-in for the engine (UnityEngine): the network's small types (NetworkPlayer, NetworkViewID, RPCMode, RPC, the connection enums, NetworkMessageInfo).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A peer of the session: the server is player 0, each client gets the next number when it
    /// joins; -1 is no player (not connected).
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

        public bool isMine
        {
            get { return key != null && ownerIndex == Network.player.index; }
        }

        public static bool operator ==(NetworkViewID a, NetworkViewID b)
        {
            return a.key == b.key;
        }

        public static bool operator !=(NetworkViewID a, NetworkViewID b)
        {
            return a.key != b.key;
        }

        public override string ToString()
        {
            return key == null ? "ViewID unassigned" : "ViewID " + key;
        }
    }

    /// <summary>Who an RPC reaches.</summary>
    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        All = 2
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

    /// <summary>Handed to an RPC method whose last parameter takes it: who sent the call.</summary>
    public struct NetworkMessageInfo
    {
        internal NetworkPlayer m_Sender;

        public NetworkPlayer sender
        {
            get { return m_Sender; }
        }
    }
}
