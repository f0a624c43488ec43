// Stand-in for Unity's platform services (not the engine): Time, Input, Screen, Application, Debug, JsonUtility and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, whereas Unity measures the real time each frame
        /// took.
        /// </summary>
        const float Step = 1f / 60f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float unscaledDeltaTime { get { return Step; } }
        public static float deltaTime { get { return Step * timeScale; } }

        internal static void Reset() { timeScale = 1f; time = unscaledTime = 0; frameCount = 0; }
        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += Step;
            frameCount++;
        }
    }

    public enum KeyCode
    {
        Escape = 27, C = 99, G = 103, M = 109, N = 110, R = 114, S = 115, T = 116,
        KeypadMinus = 269, KeypadPlus = 270, RightArrow = 275, LeftArrow = 276,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
        static List<(int code, bool press)> pending = new List<(int, bool)>();
        static List<Touch> touchList = new List<Touch>();
        static List<Touch> pendingTouches = new List<Touch>();
        const int Mouse = 1000;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKey(KeyCode key) { return held.Contains((int)key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains((int)key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains((int)key); }
        public static bool GetMouseButton(int button) { return held.Contains(Mouse + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(Mouse + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(Mouse + button); }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static bool touchSupported { get { return Application.isMobilePlatform; } }

        // Host setters: applied at the start of the next frame.
        public static void SetKey(KeyCode key, bool isDown) { pending.Add(((int)key, isDown)); }
        public static void SetMouseButton(int button, bool isDown) { pending.Add((Mouse + button, isDown)); }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            pendingTouches.Add(new Touch { phase = phase, position = position });
        }

        internal static void BeginFrame()
        {
            foreach (var p in pending)
            {
                if (p.press && held.Add(p.code)) down.Add(p.code);
                if (!p.press && held.Remove(p.code)) up.Add(p.code);
            }
            pending.Clear();
            // Only the last touch set during a frame survives, so at most one touch exists at a
            // time; Unity can report several fingers at once.
            if (pendingTouches.Count > 0) touchList = new List<Touch> { pendingTouches[pendingTouches.Count - 1] };
            pendingTouches.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { touchList.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                touchList[i] = t;
            }
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); pending.Clear(); touchList.Clear(); pendingTouches.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum ScreenOrientation { Landscape = 3, AutoRotation = 5 }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
        internal static void Reset() { width = 1280; height = 720; orientation = ScreenOrientation.AutoRotation; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16,
    }

    public enum SystemLanguage { English = 10, French = 14, Unknown = 42 }

    public static class Application
    {
        static string dataPath;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
        /// <summary>
        /// This is always true here, whereas Unity returns false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// These are fixed strings here; Unity reads both from the project's player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.studio.kayak"; } }
        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }
        public static bool isEditor
        {
            get
            {
                return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor
                    || platform == RuntimePlatform.LinuxEditor;
            }
        }
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    // Each process, and each Reset, gets a new empty temporary folder, whereas
                    // Unity gives a fixed folder per application. The setter has no counterpart in
                    // Unity, where this property is read-only.
                    dataPath = Path.Combine(Path.GetTempPath(), "kayak-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            set { dataPath = value; }
        }

        /// <summary>
        /// This stub only prints the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("[Application] OpenURL " + url); }

        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            dataPath = null;
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
        }
    }

    public static class Debug
    {
        static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("[Log] ", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the message to that object in
        /// the console.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogException(Exception e) { Write("[Exception] ", e); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json writes public properties and, with IncludeFields, public fields.
        /// Unity's JsonUtility writes public fields and private fields marked SerializeField, but
        /// never properties.
        /// </summary>
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), compact); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, compact); }
    }
}
