// The host's part: the player's start options.
using System;
using System.IO;

namespace Player
{
    /// <summary>
    /// Start options for the player; any option not given keeps the default set here, and the
    /// methods below turn the options into folders and host network settings.
    /// </summary>
    public class Options
    {
        public string Platform = "IPhonePlayer";
        public string Data;
        public string Save;
        public int Seed;
        public string Level = "UI - Start";
        public int MatchupPort;
        public System.Collections.Generic.List<string> HostMap = new System.Collections.Generic.List<string>();
        public string Location;

        /// <summary>
        /// Returns null after printing the first unknown argument to standard error, and Main then
        /// exits with 2.
        /// </summary>
        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                // Each option takes the next argument as its value and the loop skips it; an
                // option given last gets null, and int.Parse then throws for --seed or
                // --matchup-port.
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--platform": o.Platform = value; i++; break;
                    case "--data": o.Data = value; i++; break;
                    case "--save": o.Save = value; i++; break;
                    case "--seed": o.Seed = int.Parse(value); i++; break;
                    case "--level": o.Level = value; i++; break;
                    case "--matchup-port": o.MatchupPort = int.Parse(value); i++; break;
                    // May be given more than once; each use adds one entry, kept in order.
                    case "--map-host": o.HostMap.Add(value); i++; break;
                    case "--location": o.Location = value; i++; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return null;
                }
            }
            return o;
        }

        /// <summary>The shipped data: the option, else Game/data found upward from here.</summary>
        public string DataFolder()
        {
            if (Data != null) return Path.GetFullPath(Data);
            // The current directory is searched first, then the program's directory, each walking
            // up to its root: from /x/Game/bin it tries /x/Game/bin/Game/data, then
            // /x/Game/Game/data, then /x/Game/data.
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "Game", "data");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            // Nothing found gives "data" under the current directory, whether or not it exists.
            return Path.GetFullPath("data");
        }

        /// <summary>The matchup port, the named hosts sent to this machine, the device's location service.</summary>
        public void ApplyNetwork()
        {
            // Zero, the default, leaves the host's port as it is.
            if (MatchupPort != 0) UnityEngine.Host.MatchupPort = MatchupPort;
            foreach (var pair in HostMap)
            {
                // Each entry is "name=address"; text after a second '=' is not used.
                var parts = pair.Split('=');
                UnityEngine.Host.MapHost(parts[0], parts[1]);
            }
            // "failed" and "never" pick a location state; any other value is two numbers split at
            // a comma, parsed with the invariant culture so '.' is always the decimal point.
            if (Location == "failed") UnityEngine.Host.LocationFailed();
            else if (Location == "never") UnityEngine.Host.LocationNeverReady();
            else if (Location != null)
            {
                var at = Location.Split(',');
                UnityEngine.Host.LocationRunning(float.Parse(at[0], System.Globalization.CultureInfo.InvariantCulture),
                    float.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public string SaveFolder()
        {
            // Defaults to "save" under the current directory; CreateDirectory makes it if missing
            // and leaves an existing folder as it is.
            var save = Path.GetFullPath(Save ?? "save");
            Directory.CreateDirectory(save);
            return save;
        }
    }
}
