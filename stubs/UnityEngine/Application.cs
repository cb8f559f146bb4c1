// Stand-in for Unity's Application, RuntimePlatform, Screen and Debug (engine not available here).
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always Android, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static void Quit() { EngineHost.QuitRequested = true; }
        /// <summary>
        /// Only logs the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
    }
}
