// Stands in for Unity's engine (see README.md): time, the pointer, paths, resources and the log; the
// host sets what Unity would read from the device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static int frameCount;
    }

    public static class Input
    {
        private static bool pressed;
        private static bool released;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) { return pressed; }
        public static bool GetMouseButtonUp(int button) { return released; }

        /// <summary>
        /// Not Unity's: the host moves the pointer and says whether it was pressed or released this
        /// frame.
        /// </summary>
        public static void SetPointer(Vector3 position, bool pressedThisFrame, bool releasedThisFrame)
        {
            mousePosition = position;
            pressed = pressedThisFrame;
            released = releasedThisFrame;
        }
    }

    public static class Application
    {
        public static string dataPath;
        public static string persistentDataPath;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>
        /// Not Unity's: the host puts an asset where Resources.Load finds it.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }
}
