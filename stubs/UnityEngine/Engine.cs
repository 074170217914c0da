// Stand-in for the engine's static services (application, logging, time, coroutine waits, quality
// settings, system information). The host (the start, the tests) drives frames through EngineHost.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Host side of the stand-in engine: the end of a frame, and a fresh engine for a new run.
    /// </summary>
    public static class EngineHost
    {
        public static void EndFrame()
        {
            foreach (Object l_object in Object._pendingDestroy.ToList())
            {
                if (l_object is Component l_component)
                    l_component.gameObject._components.Remove(l_component);
                else if (l_object is GameObject l_gameObject)
                {
                    l_gameObject.transform.SetParent(null);
                    GameObject._live.Remove(l_gameObject);
                }
            }
            Object._pendingDestroy.Clear();
        }

        /// <summary>
        /// Empties the scene and puts every static service back to its start state.
        /// </summary>
        public static void Reset(string p_persistentDataPath)
        {
            GameObject._live.Clear();
            Object._pendingDestroy.Clear();
            Application.Reset(p_persistentDataPath);
            QualitySettings.Reset();
            Screen.Reset();
            SystemInfo.Reset();
            ResetOthers?.Invoke();
        }

        /// <summary>
        /// The stand-ins of the engine's packages put themselves back here.
        /// </summary>
        internal static event Action ResetOthers;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public static string persistentDataPath { get; private set; } = Path.GetFullPath("data");
        public static bool isQuitting { get; private set; }

        public static event Func<bool> wantsToQuit;
        public static event Action<string, string, LogType> logMessageReceived;

        /// <summary>
        /// Quits unless a wantsToQuit handler refuses.
        /// </summary>
        public static void Quit()
        {
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(p_handler => !p_handler()))
                return;
            isQuitting = true;
        }

        internal static void Log(LogType p_type, object p_message) =>
            logMessageReceived?.Invoke(p_message?.ToString(), string.Empty, p_type);

        internal static void Reset(string p_persistentDataPath)
        {
            persistentDataPath = p_persistentDataPath;
            isQuitting = false;
            wantsToQuit = null;
            logMessageReceived = null;
        }
    }

    public static class Debug
    {
        public static void Log(object p_message) => Application.Log(LogType.Log, p_message);
        public static void LogWarning(object p_message) => Application.Log(LogType.Warning, p_message);
        public static void LogError(object p_message) => Application.Log(LogType.Error, p_message);
    }

    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSecondsRealtime(float p_seconds) => _until = Time.realtimeSinceStartup + p_seconds;
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Each quality level carries its own VSync count, which the level sets when picked.
        /// </summary>
        public static int[] levelVSyncCounts { get; set; }
        public static int qualityLevel { get; private set; }
        public static int vSyncCount { get; set; }

        static QualitySettings() => Reset();

        public static void SetQualityLevel(int p_index)
        {
            qualityLevel = p_index;
            vSyncCount = levelVSyncCounts[p_index];
        }

        internal static void Reset()
        {
            levelVSyncCounts = new[] { 0, 1, 1, 1 };
            qualityLevel = 0;
            vSyncCount = 1;
        }
    }

    /// <summary>
    /// This machine's memory by default; the host may set what a device would report.
    /// </summary>
    public static class SystemInfo
    {
        public static string graphicsDeviceVendor { get; set; }
        public static string graphicsDeviceName { get; set; }
        public static int systemMemorySize { get; set; }
        public static int graphicsMemorySize { get; set; }

        static SystemInfo() => Reset();

        internal static void Reset()
        {
            graphicsDeviceVendor = "Stand-in";
            graphicsDeviceName = "Stand-in renderer";
            systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
            graphicsMemorySize = 4096;
        }
    }

    public sealed class Terrain : Behaviour
    {
        public float detailObjectDensity { get; set; } = 1;
        public float detailObjectDistance { get; set; } = 80;
        public void Flush() { }
    }
}
