// Plain stand-in for the engine (UnityEngine): Time, levels (Application), Resources, Debug and script attributes.
using System;

namespace UnityEngine
{
    // Fixed 50 frames a second of game time.
    public static class Time
    {
        internal static double s_Time;
        internal static int s_Frame;
        internal static bool s_InFixedStep;

        public static float time { get { return (float)s_Time; } }

        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : 0.02f * timeScale; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float realtimeSinceStartup { get { return s_Frame * 0.02f; } }

        public static int frameCount { get { return s_Frame; } }
    }

    public static partial class Application
    {
        // At the start of the next frame.
        public static void LoadLevel(string name)
        {
            Host.RequestLoad(name, false);
        }

        // Adds the level's objects at the start of the next frame; nothing is destroyed.
        public static void LoadLevelAdditive(string name)
        {
            Host.RequestLoad(name, true);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Host.RequestLoad(name, false);
        }

        public static string loadedLevelName { get { return Host.LevelName; } }
    }

    public static class Resources
    {
        // The template the host registered under that name, or null.
        public static Object Load(string path)
        {
            return Host.FindTemplate(path);
        }
    }

    // Printed to standard error.
    public static class Debug
    {
        public static void Log(object message) { Write("[log] ", message); }
        public static void LogWarning(object message) { Write("[warning] ", message); }
        public static void LogError(object message) { Write("[error] ", message); }

        internal static void LogException(Exception e)
        {
            Write("[exception] ", e);
        }

        static void Write(string prefix, object message)
        {
            Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    // AddComponent adds the required components first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    }
}
