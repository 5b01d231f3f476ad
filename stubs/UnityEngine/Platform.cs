// Stand-in for the Unity engine, not the engine itself: time, keys, the screen, the log and the
// play mode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<string> keys = new HashSet<string>();

        // "left", "right", "up" or "down" while the host holds it.
        public static bool GetKey(string name)
        {
            return keys.Contains(name);
        }

        // Host: holds a key down.
        public static void Press(string name)
        {
            keys.Add(name);
        }

        // Host: lets a key go.
        public static void Release(string name)
        {
            keys.Remove(name);
        }
    }

    public enum ScreenOrientation
    {
        Portrait,
        AutoRotation
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        // Host: set false for the editor's edit mode, where only [ExecuteInEditMode] scripts run.
        public static bool isPlaying { get; set; } = true;
    }
}
