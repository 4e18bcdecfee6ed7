// Plain stand-in for the engine (UnityEngine): the host's settings for the network and web requests, and their frame hook.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace UnityEngine
{
    public static partial class Host
    {
        static readonly Dictionary<string, KeyValuePair<string, int>> hostMap = new Dictionary<string, KeyValuePair<string, int>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Sends http requests for the named host to a server on this machine ("127.0.0.1:PORT"),
        /// the URL staying as written. A host that is not mapped is not reached.
        /// </summary>
        public static void MapHost(string name, string address)
        {
            int colon = address.LastIndexOf(':');
            string host = colon < 0 ? address : address.Substring(0, colon);
            int port = colon < 0 ? 80 : int.Parse(address.Substring(colon + 1), CultureInfo.InvariantCulture);
            if (host != "127.0.0.1" && host != "localhost")
                throw new ArgumentException("Host.MapHost: only this machine (127.0.0.1) may be named, not " + address);
            hostMap[name] = new KeyValuePair<string, int>("127.0.0.1", port);
        }

        internal static bool TryMapHost(string name, out string host, out int port)
        {
            KeyValuePair<string, int> mapped;
            if (hostMap.TryGetValue(name, out mapped)) {
                host = mapped.Key;
                port = mapped.Value;
                return true;
            }
            host = null;
            port = 0;
            return false;
        }

        /// <summary>
        /// The port on 127.0.0.1 where two players of a matchup meet: the first to look for a
        /// match listens on it, the second connects to it.
        /// </summary>
        public static int MatchupPort { get; set; } = 25000;

        static readonly Stopwatch wallClock = Stopwatch.StartNew();
        static long lastPollTicks;

        // While in a session, frames keep to the wall clock (one frame each 0.02 s), so two player
        // processes run side by side.
        static partial void PollNetwork()
        {
            if (Network.peerType != NetworkPeerType.Disconnected) {
                long due = lastPollTicks + Stopwatch.Frequency / 50;
                long wait = (due - wallClock.ElapsedTicks) * 1000 / Stopwatch.Frequency;
                if (wait > 0)
                    Thread.Sleep((int)wait);
            }
            lastPollTicks = wallClock.ElapsedTicks;
            WWW.FinishPending();
            Network.Poll();
        }

        static partial void ResetNetwork()
        {
            WWW.ForgetPending();
            Network.ResetAll();
        }
    }
}
