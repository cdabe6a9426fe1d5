// Stand-in for Unity's runtime services: Application, Debug, Time, Mathf, Screen, Random, RuntimePlatform.
// Settings are environment variables: UNITY_PLATFORM, UNITY_DEBUG_BUILD, UNITY_PERSISTENT_DATA_PATH, UNITY_SCREEN,
// UNITY_INTERNET_REACHABILITY.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

    public static class Application
    {
        /// <summary>The stand-in device answers at once with an id of its own, the same on every run.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod(SystemInfo.device_guid("advertising"), true, null);
            return true;
        }

        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform value;
                // An unset or unrecognised UNITY_PLATFORM gives Android in this stub, unlike
                // Unity, which reports the platform that is actually running.
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out value) ? value : RuntimePlatform.Android;
            }
        }

        public static bool isEditor
        {
            get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.LinuxEditor; }
        }

        /// <summary>The stand-in device is on a local network unless UNITY_INTERNET_REACHABILITY names another NetworkReachability.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                NetworkReachability value;
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_INTERNET_REACHABILITY"), out value) ? value : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        /// <summary>The stand-in opens nothing: it logs the URL.</summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Games");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class SystemInfo
    {
        /// <summary>The stand-in device's id: the same on every run on this machine.</summary>
        public static string deviceUniqueIdentifier { get { return device_guid("vendor"); } }

        /// <summary>A stable id of this machine, for one purpose.</summary>
        internal static string device_guid(string purpose)
        {
            var hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(purpose + ":" + Environment.MachineName));
            return new Guid(hash).ToString().ToUpperInvariant();
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1"; } }

        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }

        /// <summary>
        /// In this stub time moves only when advance is called, and the scaled and unscaled values
        /// always move by the same amount, unlike Unity, where the engine advances them each frame
        /// and the time scale affects only the scaled ones.
        /// </summary>
        internal static void advance(float seconds)
        {
            deltaTime = unscaledDeltaTime = seconds;
            time += seconds;
            unscaledTime += seconds;
        }

        internal static void reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0.0f; }
    }

    public struct Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }

        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Screen
    {
        public static int width { get { return size(0); } }
        public static int height { get { return size(1); } }

        private static int size(int index)
        {
            // This stub reads the size from UNITY_SCREEN as "WIDTHxHEIGHT", 1080x1920 when unset,
            // unlike Unity, which reports the real display.
            string[] parts = (Environment.GetEnvironmentVariable("UNITY_SCREEN") ?? "1080x1920").Split('x');
            return int.Parse(parts[index]);
        }
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        /// <summary>An int from min (inclusive) to max (exclusive).</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
