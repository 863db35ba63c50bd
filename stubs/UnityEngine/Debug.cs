// Stand-in for Unity's Debug, Application, StackTraceUtility, Time and LogType: log calls go to the
// Application.logMessageReceived listeners (the Player prints them); Time is advanced by the
// stand-in's frame loop with a fixed step.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Spanish = 34, Unknown = 42 }

    public static class Debug
    {
        public static void Log(object message) { Application.Emit(message, LogType.Log); }

        public static void Log(object message, Object context) { Log(message); }

        public static void LogWarning(object message) { Application.Emit(message, LogType.Warning); }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message) { Application.Emit(message, LogType.Error); }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception) { Application.Emit(exception, LogType.Exception); }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        private static string dataFolder;

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor;
        public static bool isPlaying = true;
        public static int targetFrameRate = -1;
        public static string version = "1.0.0";
        public static string unityVersion = "stand-in";
        public static string identifier = "com.game.client";
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>The folder that PlayerPrefs and persistentDataPath use; the Player sets it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null) {
                    dataFolder = Path.Combine(Path.GetTempPath(), "unity-standin-data");
                }
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            // Unity's persistentDataPath is read-only; here setting null makes the next read fall
            // back to the temp folder again.
            set { dataFolder = value; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            // Nothing exits: the first call marks isQuitting and broadcasts OnApplicationQuit, and
            // later calls do nothing, where a Unity player ends after the message.
            if (!isQuitting) {
                isQuitting = true;
                Engine.Broadcast("OnApplicationQuit");
            }
        }

        /// <summary>The Unity 5.5 name of identifier.</summary>
        public static string bundleIdentifier { get { return identifier; } set { identifier = value; } }

        /// <summary>
        /// Only logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        /// <summary>Nothing is rendered: writes a blank PNG of the screen's size to the file.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }

        internal static void Emit(object message, LogType type)
        {
            var text = message is Exception e ? e.GetType().Name + ": " + e.Message : message == null ? "Null" : message.ToString();
            // Plain log messages get an empty stack trace, where Unity can pass the caller's
            // stack; exceptions carry their own StackTrace, which is empty if never thrown.
            var stack = message is Exception ex ? ex.StackTrace ?? string.Empty : string.Empty;
            logMessageReceived?.Invoke(text, stack, type);
        }
    }

    public static class StackTraceUtility
    {
        /// <summary>The stack of the calling code, one frame a line.</summary>
        public static string ExtractStackTrace() { return new System.Diagnostics.StackTrace(1, true).ToString(); }
    }

    public static class Time
    {

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        /// <summary>Game time: it advances with the frames, so runs repeat.</summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
