// Stand-in for the Unity player loop and its static services (Time, Application, Screen, Input,
// Debug, PlayerPrefs) and for coroutines. The host calls Engine.Step() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in engine: one Step is one frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, UI meshes, OnPostRender,
        /// OnGUI, end-of-frame coroutines and operations, destroys.</summary>
        public static void Step()
        {
            List<Behaviour> live = LiveBehaviours();
            foreach (Behaviour b in live)
            {
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Call(b, "Start", null);
                }
            }
            Broadcast("Update");
            RunCoroutines(false);
            Broadcast("LateUpdate");
            foreach (UI.Graphic g in LiveBehaviours().OfType<UI.Graphic>())
                g.RebuildIfDirty();
            GL.drawn.Clear();
            foreach (Camera cam in LiveBehaviours().OfType<Camera>())
            {
                foreach (Behaviour b in cam.gameObject.GetComponents<Behaviour>())
                    if (b.isActiveAndEnabled) Call(b, "OnPostRender", null);
            }
            GUI.s_Labels.Clear();
            Broadcast("OnGUI");
            RunCoroutines(true);
            foreach (AsyncOperation op in s_Operations.ToArray())
                op.EndOfFrame();
            s_Operations.RemoveAll(op => op.isDone);
            foreach (Object o in s_PendingDestroy.ToArray())
                DestroyNow(o);
            s_PendingDestroy.Clear();
            Time.time += Time.deltaTime;
            Time.frameCount++;
        }

        /// <summary>Runs frames until the condition holds or the count runs out; says whether it held.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Step();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        /// <summary>Destroys every object, the newest first, and clears the frame state, as loading
        /// an empty scene would.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray().Reverse())
                if (go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_PendingDestroy.Clear();
            s_Coroutines.Clear();
            s_Operations.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }

        static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) list.Add(b);
            }
            return list;
        }

        static void Broadcast(string method)
        {
            foreach (Behaviour b in LiveBehaviours())
                if (b.m_Started && b.isActiveAndEnabled) Call(b, method, null);
        }

        internal static void Wake(Component c)
        {
            if (c.m_Awoken) return;
            c.m_Awoken = true;
            if (c is Behaviour) Call(c, "Awake", null);
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            s_Methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message method by name, whatever its access; an exception is logged.</summary>
        internal static bool Call(Component target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray())
                    DestroyComponent(c);
                go.m_Destroyed = true;
                go.transform.SetParent(null);
                s_Objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken && c is Behaviour) Call(c, "OnDestroy", null);
            c.m_Destroyed = true;
            s_Coroutines.RemoveAll(co => co.m_Owner == c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            co.Advance();
            return co;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                // A coroutine whose object is inactive is only skipped, and it resumes once the
                // object is active again. Unity instead stops all of a GameObject's coroutines
                // when the object is deactivated.
                if (co.m_Done || co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) continue;
                if (co.Ready(endOfFrame)) co.Advance();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;
        internal bool m_Done;

        internal bool Ready(bool endOfFrame)
        {
            switch (m_Wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= m_WaitUntil;
            }
            if (endOfFrame || Time.frameCount < m_WaitFrame) return false;
            switch (m_Wait)
            {
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case Coroutine other: return other.m_Done;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (m_Stack.Count > 0)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Stack.Clear();
                    break;
                }
                if (!more) { m_Stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = current;
                m_WaitFrame = Time.frameCount + 1;
                if (current is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
                return;
            }
            m_Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public static class Time
    {
        /// <summary>A fixed step the host may set.</summary>
        public static float deltaTime { get; set; } = 1f / 60f;
        /// <summary>
        /// Nothing in this stub reads timeScale, so changing it alters neither deltaTime nor time.
        /// deltaTime is a fixed value here; in Unity it is the measured frame time scaled by
        /// timeScale, and a scale of 0 pauses time and WaitForSeconds.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        static string s_DataPath, s_StreamingAssetsPath, s_PersistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// platform, version and the paths below can be set here so a host can choose them. In
        /// Unity they are read-only and come from the player.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";

        /// <summary>The Assets folder; by default "Assets" under the current folder.</summary>
        public static string dataPath
        {
            get { return s_DataPath ?? Path.GetFullPath("Assets").Replace('\\', '/'); }
            set { s_DataPath = value; }
        }
        public static string streamingAssetsPath
        {
            get { return s_StreamingAssetsPath ?? dataPath + "/StreamingAssets"; }
            set { s_StreamingAssetsPath = value; }
        }
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "game").Replace('\\', '/'); }
            set { s_PersistentDataPath = value; }
        }

        internal static void Log(string message, LogType type)
        {
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(message);
            // Listeners always get an empty stack trace here, whereas Unity hands them the trace
            // of the logging call.
            logMessageReceived?.Invoke(message, string.Empty, type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size can be set here so a host can pick it. Unity's Screen.width and Screen.height
        /// are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Input
    {
        /// <summary>
        /// The host sets this value. In Unity mousePosition is read-only and follows the pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", LogType.Error); }
        public static void LogException(Exception e) { Application.Log(e.ToString(), LogType.Exception); }
    }

    /// <summary>Kept in a file under persistentDataPath, so values last across runs.</summary>
    public static class PlayerPrefs
    {
        static string s_File;
        static Dictionary<string, string> s_Values = new Dictionary<string, string>();

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != s_File)
                {
                    s_File = file;
                    s_Values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        /// <summary>
        /// Every Set writes the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(s_File));
            File.WriteAllText(s_File, JsonSerializer.Serialize(s_Values));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // A value stored with SetString that parses as an int is returned here. Unity keeps
            // ints and strings apart, so GetInt on a string key gives the default.
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
    }
}
