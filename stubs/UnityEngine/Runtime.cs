// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application, Input, Screen.
using System;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled seconds since start; inside FixedUpdate the fixed step's time.</summary>
        public static float time { get { return Engine.inFixed ? Engine.fixedTime : Engine.time; } }
        public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : Engine.deltaTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Where the game keeps its files; the host sets it to a folder of the user's.</summary>
        public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;

        /// <summary>A device setting: reachable unless switched off.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static event Action quitting;

        /// <summary>
        /// The URL is only printed to the console, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit() { Engine.Pause(); quitting?.Invoke(); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Vector3 mousePosition { get; private set; }

        internal static void Set(Vector2 position)
        {
            current = new[] { new Touch { fingerId = 0, position = position } };
            mousePosition = position;
        }

        internal static void Clear() { current = new Touch[0]; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here, whereas Unity reports the actual window
        /// or display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }
}
