// Stand-in for UnityEngine's static services (Time, Input, Debug, Random, Application, Screen, SystemInfo, LayerMask, Profiler): simulated time, host keys, console log, settings from the environment.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Simulated clock: each frame advances a fixed step times timeScale; unscaled clocks advance the step.</summary>
    public static class Time
    {
        static float _deltaTime;
        static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : _deltaTime; } }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledTime += step;
            realtimeSinceStartup += step;
            _deltaTime = step * _timeScale;
            time += _deltaTime;
        }
    }

    public enum KeyCode { Space = 32, F = 102, J = 106, N = 110, V = 118, Escape = 27 }

    /// <summary>Keys answer from what the host pressed for the current frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        internal static void Press(KeyCode key) { pressed.Add(key); }
        internal static void EndFrame() { pressed.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(LogType.Log, Convert.ToString(message)); }
        public static void LogWarning(object message) { Engine.Log(LogType.Warning, Convert.ToString(message)); }
        public static void LogError(object message) { Engine.Log(LogType.Error, Convert.ToString(message)); }
    }

    /// <summary>Seedable random numbers: Range(int, int) excludes max, Range(float, float) includes it.</summary>
    public static class Random
    {
        static System.Random _rng = new System.Random();

        public static void InitState(int seed) { _rng = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : min + _rng.Next(max - min); }
        public static float Range(float min, float max) { return min + (float)_rng.NextDouble() * (max - min); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        static string _dataPath;

        /// <summary>GAME_DATA_DIR, default ./data, made absolute and created.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    _dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "data");
                    Directory.CreateDirectory(_dataPath);
                }
                return _dataPath;
            }
        }

        /// <summary>
        /// Always Android in this stub, unlike Unity, which reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string bundleIdentifier { get { return Environment.GetEnvironmentVariable("APP_BUNDLE_ID") ?? "com.example.game"; } }
        /// <summary>
        /// Only logs the URL, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }

        /// <summary>
        /// Only logs and raises the host's quit flag, unlike a Unity player build, which closes the
        /// application.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[Application] Quit");
            Engine.quitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1200;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// These are fixed answers in this stub, unlike Unity, which reads them from the device;
        /// only the OS string, core count and memory come from the machine.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string processorType { get { return Environment.ProcessorCount + " cores"; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static string graphicsDeviceName { get { return "None (headless)"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int maxTextureSize { get { return 4096; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.Full; } }
    }

    public enum NPOTSupport { None, Restricted, Full }

    /// <summary>Layers by name: Unity's built-in ones, then each new name gets the next user layer from 8.</summary>
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// An unknown name gets a new layer here, unlike Unity, which returns -1 for a name not set
        /// up in the project; -1 comes back only once 32 names are taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int index = names.IndexOf(layerName);
            if (index >= 0 && layerName != "") return index;
            if (names.Count >= 32) return -1;
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
