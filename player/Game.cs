// The host's part: one run of the game, driven by commands (the player and the tests share it).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Player
{
    public class Game
    {
        public const float FrameTime = 0.02f;
        readonly Options options;

        public Game(Options options)
        {
            this.options = options;
        }

        /// <summary>Sets the device up, registers the levels and templates, loads the first level.</summary>
        public string Start()
        {
            Host.Reset();
            Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), options.Platform);
            Host.DataPath = options.DataFolder();
            Host.PersistentDataPath = options.SaveFolder();
            UnityEngine.Random.seed = options.Seed;
            Levels.Register(options);
            Host.LoadLevelNow(options.Level);
            Host.Run(FrameTime);
            return Screen.Show();
        }

        /// <summary>Runs one command; returns the screen after it, or null for quit.</summary>
        public string Run(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "quit":
                    return null;
                case "show":
                    break;
                case "wait":
                    Host.Run(Number(arg));
                    break;
                default:
                    return "unknown command: " + words[0] + "\n";
            }
            return Screen.Show();
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
