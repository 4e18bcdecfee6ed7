// The host's part: the player's start options.
using System;
using System.IO;

namespace Player
{
    public class Options
    {
        public string Platform = "IPhonePlayer";
        public string Data;
        public string Save;
        public int Seed;
        public string Level = "UI - Start";

        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--platform": o.Platform = value; i++; break;
                    case "--data": o.Data = value; i++; break;
                    case "--save": o.Save = value; i++; break;
                    case "--seed": o.Seed = int.Parse(value); i++; break;
                    case "--level": o.Level = value; i++; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return null;
                }
            }
            return o;
        }

        /// <summary>The shipped data: the option, else 001_part/data found upward from here.</summary>
        public string DataFolder()
        {
            if (Data != null) return Path.GetFullPath(Data);
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "001_part", "data");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.GetFullPath("data");
        }

        public string SaveFolder()
        {
            var save = Path.GetFullPath(Save ?? "save");
            Directory.CreateDirectory(save);
            return save;
        }
    }
}
