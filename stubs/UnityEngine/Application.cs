// Stand-in for the Unity engine: Application, scenes, Time, Input, Screen, Debug, SystemInfo and Handheld.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor => false;
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>
        /// Only records the page as shown; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Show("page " + url);
        public static void Quit() => Engine.Quit();

        public static void LoadLevel(string name) => Engine.LoadScene(name, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Engine.LoadScene(name, true);
    }

    /// <summary>Game time advances only with the host's frames, by a fixed step.</summary>
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        /// <summary>
        /// Fixed at one thirtieth of a second, unlike Unity, which measures each frame's real
        /// duration.
        /// </summary>
        public static float deltaTime => 1f / 30f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, where Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.Add(message?.ToString() ?? "Null");

        public static void LogError(object message)
        {
            Engine.Log.Add("Error: " + message);
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Log.Add("Exception: " + exception);
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for this machine and user.</summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public static class Handheld
    {
        public static void StartActivityIndicator() => Engine.Log.Add("StartActivityIndicator");
        public static void StopActivityIndicator() => Engine.Log.Add("StopActivityIndicator");
    }
}
