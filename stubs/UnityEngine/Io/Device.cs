// Plain stand-in for the engine (UnityEngine): Screen, Application (device part), RuntimePlatform, PlayerPrefs, and the iPhone device classes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    // The screen size is the host's setting (960 x 640 unless it says otherwise).
    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
    }

    public static partial class Application
    {
        public static RuntimePlatform platform { get { return Host.Platform; } }

        public static string dataPath { get { return Host.DataPath; } }

        // The save folder; made if it is not there yet, as on a device it always is.
        public static string persistentDataPath {
            get {
                Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }

        public static bool isEditor { get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor; } }

        public static bool isPlaying { get { return true; } }

        // No browser here: the address is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    // Kept in PlayerPrefs.txt in the save folder, a "key<TAB>value" line each; the game only reads ints.
    public static class PlayerPrefs
    {
        public static int GetInt(string key)
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (File.Exists(path)) {
                foreach (string line in File.ReadAllLines(path)) {
                    string[] parts = line.Split('\t');
                    int value;
                    if (parts.Length == 2 && parts[0] == key && int.TryParse(parts[1], out value))
                        return value;
                }
            }
            return 0;
        }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed
    }

    public struct LocationInfo
    {
        float m_Latitude;
        float m_Longitude;
        float m_Altitude;
        float m_HorizontalAccuracy;
        double m_Timestamp;

        internal LocationInfo(float latitude, float longitude, float altitude, float horizontalAccuracy, double timestamp)
        {
            m_Latitude = latitude;
            m_Longitude = longitude;
            m_Altitude = altitude;
            m_HorizontalAccuracy = horizontalAccuracy;
            m_Timestamp = timestamp;
        }

        public float latitude { get { return m_Latitude; } }
        public float longitude { get { return m_Longitude; } }
        public float altitude { get { return m_Altitude; } }
        public float horizontalAccuracy { get { return m_HorizontalAccuracy; } }
        public double timestamp { get { return m_Timestamp; } }
    }

    public static class iPhoneSettings
    {
        // What a started location service comes to, as the host set it (Host.LocationRunning,
        // LocationFailed, LocationNeverReady); Failed unless it says otherwise.
        internal static LocationServiceStatus serviceOutcome = LocationServiceStatus.Failed;

        public static string uniqueIdentifier { get { return Host.DeviceId; } }

        public static LocationServiceStatus locationServiceStatus { get; internal set; }

        public static void StartLocationServiceUpdates()
        {
            locationServiceStatus = serviceOutcome;
        }

        public static void StopLocationServiceUpdates()
        {
            locationServiceStatus = LocationServiceStatus.Stopped;
        }
    }

    public static class iPhoneInput
    {
        internal static LocationInfo location;

        public static LocationInfo lastLocation { get { return location; } }
    }

    // Which ways the on-screen keyboard may turn with the device; kept values.
    public static class iPhoneKeyboard
    {
        public static bool autorotateToPortrait = true;
        public static bool autorotateToPortraitUpsideDown = true;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
    }
}
