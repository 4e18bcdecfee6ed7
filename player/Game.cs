// The host's part: one run of the game, driven by commands (the player and the tests share it).
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// One run of the game. Start resets the host and loads the first level. Each Run call then
    /// applies one command to that level and returns the screen.
    /// </summary>
    public class Game
    {
        readonly Options options;
        /// <summary>
        /// Finger ids for Tap, Swipe and Touch. They start at 1 and only increase, so each press
        /// gets an id not used before in this run.
        /// </summary>
        int nextFinger = 1;
        /// <summary>
        /// Maps the target text given to touch to its finger, so untouch with the same text can
        /// lift it. A second touch on the same target replaces the stored finger.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<string, int> heldTouches = new System.Collections.Generic.Dictionary<string, int>();

        public Game(Options options)
        {
            this.options = options;
        }

        /// <summary>Sets the device up, registers the levels and templates, loads the first level.</summary>
        public string Start()
        {
            Host.Reset();
            // Enum.Parse is case-sensitive here and throws if the option names no RuntimePlatform
            // member.
            Host.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), options.Platform);
            Host.DataPath = Host.Platform == RuntimePlatform.Android ? Package.Make(options.DataFolder()) : options.DataFolder();
            Host.PersistentDataPath = options.SaveFolder();
            // Seeds Unity's generator from the options, so the same seed gives the same sequence
            // of Random values.
            UnityEngine.Random.seed = options.Seed;
            options.ApplyNetwork();
            // The levels are registered before LoadLevelNow, which looks the first level up by
            // name.
            Levels.Register(options);
            Host.LoadLevelNow(options.Level);
            // Lets 0.1 seconds of play pass after the load before the screen is shown, as the UI
            // commands below also do.
            Host.Run(0.1f);
            return Screen.Show();
        }

        /// <summary>Runs one command; returns the screen after it, or null for quit.</summary>
        public string Run(string line)
        {
            // Splits off at most the command word, so "tap Main Menu" gives the argument "Main
            // Menu"; the rest is trimmed below.
            var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line returns an empty string rather than null, so it is never read as quit.
            if (words.Length == 0) return "";
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "quit":
                    // Null is the quit signal; every other path returns text.
                    return null;
                case "show":
                    break;
                case "wait":
                    // The argument is in seconds; Number throws on a missing or malformed value.
                    Host.Run(Number(arg));
                    break;
                case "tap":
                    // If nothing is located, the message returns before any input is sent or any
                    // time passes.
                    if (!Tap(arg, 1)) return "nothing to tap: " + arg + "\n";
                    break;
                case "doubletap":
                    if (!Tap(arg, 2)) return "nothing to tap: " + arg + "\n";
                    break;
                case "swipe":
                    Swipe(Number(arg));
                    break;
                case "click":
                    if (!Host.Click(arg)) return "no button: " + arg + "\n";
                    Host.Run(0.1f);
                    break;
                case "type":
                    if (!Host.Type(arg)) return "no text field\n";
                    Host.Run(0.1f);
                    break;
                case "slide":
                    // The last space splits the name from the value, so "slide Music Volume 0.5"
                    // gives the slider "Music Volume" and the value 0.5. With no space, the reply
                    // is "no slider".
                    int space = arg.LastIndexOf(' ');
                    if (space < 0 || !Host.Slide(arg.Substring(0, space), Number(arg.Substring(space + 1)))) return "no slider: " + arg + "\n";
                    Host.Run(0.1f);
                    break;
                case "toggle":
                    if (!Host.Toggle(arg)) return "no toggle: " + arg + "\n";
                    Host.Run(0.1f);
                    break;
                case "hold":
                    // Key names ignore case, so "hold space" gives KeyCode.Space. The key stays
                    // down across later commands until release, and only one frame runs.
                    Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Host.Frame();
                    break;
                case "release":
                    Host.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Host.Frame();
                    break;
                case "touch":
                    if (!Touch(arg)) return "nothing to touch: " + arg + "\n";
                    break;
                case "untouch":
                    int finger;
                    if (!heldTouches.TryGetValue(arg, out finger)) return "not touched: " + arg + "\n";
                    heldTouches.Remove(arg);
                    Host.TouchUp(finger);
                    Host.Frame();
                    break;
                case "tilt":
                    // Tilt reads a roll of value × 45 degrees, as a phone held in landscape.
                    float roll = Number(arg) * 45f * Mathf.Deg2Rad;
                    // A value of 0 gives (-1, 0, 0), 1 gives about (-0.71, -0.71, 0), and 2 gives
                    // (0, -1, 0).
                    Host.SetTilt(new Vector3(-Mathf.Cos(roll), -Mathf.Sin(roll), 0f));
                    Host.Frame();
                    break;
                default:
                    return "unknown command: " + words[0] + "\n";
            }
            // Every command that does not fail ends by showing the screen.
            return Screen.Show();
        }

        /// <summary>
        /// Chooses touch or mouse input by Application.platform.
        /// </summary>
        static bool IsPhone
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
        }

        /// <summary>A press and release on the named object (through its camera) or on the point "X Y".</summary>
        bool Tap(string target, int tapCount)
        {
            Vector2 point;
            // On failure, no input is sent and no finger id is used.
            if (!Screen.Locate(target, out point)) return false;
            if (IsPhone)
            {
                // A double tap is one down and up carrying a tap count of 2, not two separate
                // presses.
                int finger = nextFinger++;
                Host.TouchDown(finger, point, tapCount);
                Host.Frame();
                Host.TouchUp(finger);
            }
            else
            {
                // The mouse reaches the point a frame before it presses, as a real one does.
                Host.SetMousePosition(point);
                Host.Frame();
                Host.PressMouseButton(0);
                Host.Frame();
                Host.ReleaseMouseButton(0);
            }
            // Gives the UI 0.2 seconds to react to the release.
            Host.Run(0.2f);
            return true;
        }

        /// <summary>A horizontal drag by dx pixels across the middle of the screen, over several frames.</summary>
        void Swipe(float dx)
        {
            // The drag is centred on the screen. On an 800-pixel-wide screen with dx 200, it runs
            // from x 300 to x 500 in 12 steps of about 16.7 pixels. A negative dx drags leftwards.
            var start = new Vector2(UnityEngine.Screen.width / 2f - dx / 2f, UnityEngine.Screen.height / 2f);
            const int steps = 12;
            // A finger id is taken even when the mouse is used.
            int finger = nextFinger++;
            if (IsPhone) Host.TouchDown(finger, start, 1);
            else { Host.SetMousePosition(start); Host.Frame(); Host.PressMouseButton(0); }
            Host.Frame();
            for (int i = 1; i <= steps; i++)
            {
                var p = start + new Vector2(dx * i / steps, 0f);
                if (IsPhone) Host.TouchMove(finger, p);
                else Host.SetMousePosition(p);
                Host.Frame();
            }
            if (IsPhone) Host.TouchUp(finger);
            else Host.ReleaseMouseButton(0);
            // One second runs after the release, so a motion started by the swipe can settle.
            Host.Run(1f);
        }

        /// <summary>A touch held on the named object until untouch.</summary>
        bool Touch(string target)
        {
            Vector2 point;
            if (!Screen.Locate(target, out point)) return false;
            // Unlike Tap, the finger stays down and only one frame runs.
            int finger = nextFinger++;
            heldTouches[target] = finger;
            Host.TouchDown(finger, point, 1);
            Host.Frame();
            return true;
        }

        static float Number(string text)
        {
            // The invariant culture makes "0.5" parse the same on every locale.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
