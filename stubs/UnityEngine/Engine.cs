// Stand-in for the Unity engine: the host frame loop (EngineLoop), Time, Application, Screen, SystemInfo,
// PlayerPrefs, Input and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static readonly List<GameObject> roots = new List<GameObject>();
        public static event Action onFrame;
        public static bool quitRequested;
        internal static readonly List<Object> s_Destroys = new List<Object>();
        static readonly Queue<Action> s_Posted = new Queue<Action>();

        public static void Post(Action a) { lock (s_Posted) s_Posted.Enqueue(a); }

        static List<MonoBehaviour> Live()
        {
            var all = new List<GameObject>();
            foreach (var r in roots.ToArray()) if (r.activeInHierarchy) r.Collect(all, false);
            return all.SelectMany(g => g.m_Comps.OfType<MonoBehaviour>()).ToList();
        }
        static void Each(string msg, object arg = null) { foreach (var b in Live()) if (b.m_On) b.Send(msg, arg); }

        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.NextFrame();
            for (int n = 0; n < 10; n++)
            {
                var pending = Live().Where(b => b.m_On && !b.m_Started).ToList();
                if (pending.Count == 0) break;
                foreach (var b in pending) if (b.m_On && !b.m_Started) { b.m_Started = true; b.Send("Start"); }
            }
            foreach (var b in Live()) if (b.m_On && b.m_Started) b.Send("Update");
            Physics2D.Step();
            Safe(onFrame);
            foreach (var b in Live()) if (b.m_On && b.m_Started) b.Send("LateUpdate");
            var due = s_Destroys.ToList();
            s_Destroys.Clear();
            foreach (var o in due) Object.Kill(o);
            while (true)
            {
                Action a;
                lock (s_Posted) { if (s_Posted.Count == 0) break; a = s_Posted.Dequeue(); }
                Safe(a);
            }
        }
        static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
                try { d(); } catch (Exception e) { Debug.LogException(e); }
        }

        public static void SetPause(bool paused) => Each("OnApplicationPause", paused);
        public static void SetFocus(bool focus) => Each("OnApplicationFocus", focus);
        public static void Quit()
        {
            Each("OnApplicationQuit");
            PlayerPrefs.Save();
            quitRequested = true;
        }
        public static void Reset()
        {
            foreach (var r in roots.ToArray()) Object.Kill(r);
            roots.Clear(); s_Destroys.Clear();
            lock (s_Posted) s_Posted.Clear();
            onFrame = null; quitRequested = false;
            Time.Reset(); Input.Reset(); Resources.Reset(); PlayerPrefs.s_Data = null; Physics2D.s_Contacts.Clear();
        }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime always equals unscaledDeltaTime because there is no Time.timeScale, so game
        /// time cannot be slowed or paused by scale as it can in Unity.
        /// </summary>
        public static float deltaTime, unscaledDeltaTime, unscaledTime;
        /// <summary>
        /// Unlike Unity's, this clock moves only when EngineLoop.Step runs, and it stays fixed
        /// within a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = unscaledTime = 0; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
        public static string persistentDataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "save");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string version = "1.0.0";
        public static string productName = "Game";
        /// <summary>
        /// Both answers are fixed: genuine is always true and reachability is always a local
        /// network, where Unity reports the real state.
        /// </summary>
        public static bool genuine => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        /// <summary>
        /// This only sets the flag, while Unity's Application.Quit also raises OnApplicationQuit;
        /// here only EngineLoop.Quit sends that message and saves PlayerPrefs.
        /// </summary>
        public static void Quit() => EngineLoop.quitRequested = true;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(f)) return File.ReadAllText(f).Trim();
                Directory.CreateDirectory(Application.persistentDataPath);
                string id = Guid.NewGuid().ToString("N");
                File.WriteAllText(f, id);
                return id;
            }
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> s_Data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Data
        {
            get
            {
                if (s_Data == null)
                    s_Data = File.Exists(FilePath) ? LitJson.JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return s_Data;
            }
        }
        public static string GetString(string key, string def = "") => Data.TryGetValue(key, out var v) ? v : def;
        public static void SetString(string key, string value) => Data[key] = value;
        /// <summary>
        /// Ints are stored as text, so GetInt also reads a key written by SetString if the text
        /// parses as a number, where Unity keeps the value types apart and returns the default.
        /// </summary>
        public static int GetInt(string key, int def = 0) => Data.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : def;
        public static void SetInt(string key, int value) => Data[key] = value.ToString();
        public static void Save()
        {
            if (s_Data == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, LitJson.JsonMapper.ToJson(s_Data));
        }
    }

    public enum KeyCode { None, Escape = 27, F1 = 282, F2, F3, F4, F5, F6 }

    public static class Input
    {
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Next = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;

        // host: the key is down (and held) during the next frame and up the frame after
        public static void PressKey(KeyCode k) { lock (s_Next) s_Next.Add(k); }
        internal static void NextFrame()
        {
            s_Up = s_Down;
            lock (s_Next) { s_Down = s_Next; s_Next = new HashSet<KeyCode>(); }
        }
        public static bool GetKeyDown(KeyCode k) => s_Down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => s_Up.Contains(k);
        internal static void Reset() { s_Down.Clear(); s_Up.Clear(); s_Next.Clear(); }
    }

    public static class Debug
    {
        public static event Action<string, string> onLog;
        static void Write(string type, object msg)
        {
            string s = msg?.ToString() ?? "Null";
            Console.WriteLine(type == "Log" ? s : "[" + type + "] " + s);
            onLog?.Invoke(type, s);
        }
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception e) => Write("Error", e);
    }
}
