// Stand-in for Unity's Input, Screen, Application and Debug on a phone: the host sets the touches, keys and screen;
// the mouse follows the first finger; the log goes to standard output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English, French, German, Japanese, Korean, Russian, Spanish }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        static Vector3 mouse;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>Host: the fingers for the next frame(s), until set again.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            current = touches ?? new Touch[0];
            if (current.Length > 0) mouse = current[0].position;
        }

        /// <summary>Host: the key is down during the next frame only.</summary>
        public static void SetKeyDown(KeyCode key) { keysDown.Add(key); }

        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0; }
        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && current[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button)
        {
            return GetMouseButton(button) && (current[0].phase == TouchPhase.Ended || current[0].phase == TouchPhase.Canceled);
        }

        internal static void EndFrame() { keysDown.Clear(); }

        internal static void Reset()
        {
            current = new Touch[0];
            mouse = Vector3.zero;
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420;
    }

    public static class Application
    {
        // The phone this game is made for.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only writes the address to the log; Unity's Application.OpenURL hands it to the system
        /// browser or to the app registered for it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
        /// <summary>
        /// Written as an ordinary line with an "Error: " prefix; Unity logs the message with the
        /// error log type instead.
        /// </summary>
        public static void LogError(object message) { Log("Error: " + message); }
    }
}
