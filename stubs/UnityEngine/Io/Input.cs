// Plain stand-in for the engine (UnityEngine): Input, Touch, TouchPhase and KeyCode, fed by the host (see HostIo.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    // The engine's key codes for the keys the code and the host use.
    public enum KeyCode
    {
        Space = 32,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304
    }

    public struct Touch
    {
        int m_FingerId;
        Vector2 m_Position;
        int m_TapCount;
        TouchPhase m_Phase;

        internal Touch(int fingerId, Vector2 position, int tapCount, TouchPhase phase)
        {
            m_FingerId = fingerId;
            m_Position = position;
            m_TapCount = tapCount;
            m_Phase = phase;
        }

        public int fingerId { get { return m_FingerId; } }
        public Vector2 position { get { return m_Position; } }
        public int tapCount { get { return m_TapCount; } }
        public TouchPhase phase { get { return m_Phase; } }
    }

    // What the scripts read this frame. The host's presses reach it through Host (HostIo.cs),
    // one change per key, button or finger per frame.
    public static class Input
    {
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly bool[] buttonsHeld = new bool[3];
        internal static readonly bool[] buttonsDown = new bool[3];
        internal static readonly bool[] buttonsUp = new bool[3];
        internal static Vector3 mouse;
        internal static Vector3 tilt;

        public static Touch[] touches { get { return touchList.ToArray(); } }

        // On a phone the mouse position follows the first touch (set when touches change).
        public static Vector3 mousePosition { get { return mouse; } }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < 3 && buttonsHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < 3 && buttonsDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < 3 && buttonsUp[button];
        }

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        // "Horizontal": right arrow minus left arrow; "Vertical": up minus down; clamped to -1..1.
        public static float GetAxis(string axisName)
        {
            float value = 0f;
            if (axisName == "Horizontal") {
                value += (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            } else if (axisName == "Vertical") {
                value += (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            }
            return System.Math.Max(-1f, System.Math.Min(1f, value));
        }

        // Device tilt, in g, as the host set it.
        public static Vector3 acceleration { get { return tilt; } }
    }
}
