// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) and for the game's
// Android activity behind com.unity3d.player.UnityPlayer.currentActivity: rewarded ads (no real ad
// network), vibration (recorded) and LoadDataFromFile (the file's bytes as they are).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object m_Target;

        internal AndroidJavaObject(object target) { m_Target = target; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            object value = m_Target.GetType().GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
        }

        object Invoke(string methodName, object[] args)
        {
            MethodInfo m = m_Target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return m.Invoke(m_Target, args);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className == "com.unity3d.player.UnityPlayer" ? new UnityPlayer() : null)
        {
            if (m_Target == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
    }

    /// <summary>The Java class com.unity3d.player.UnityPlayer.</summary>
    public class UnityPlayer
    {
        public static AndroidActivity currentActivity { get; } = new AndroidActivity();
    }

    /// <summary>The game's activity as the scripts call it.</summary>
    public class AndroidActivity
    {
        bool m_AdCached;

        /// <summary>Every vibration asked for, in order.</summary>
        public readonly List<int> vibrations = new List<int>();

        public void loadAd() { m_AdCached = true; }
        public bool hasCacheAd() { return m_AdCached; }

        /// <summary>Shows a cached ad to its end: the reward, then the close, each sent as
        /// UnitySendMessage sends to the objects that have the method.</summary>
        public void showAd()
        {
            if (!m_AdCached) return;
            m_AdCached = false;
            UnitySendMessage("UC_HandleRewardBasedVideoRewarded");
            UnitySendMessage("UC_HandleRewardBasedVideoClosed");
        }

        public void Onshake(int num) { vibrations.Add(num); }

        /// <summary>The bytes of a file under streamingAssetsPath, or null.</summary>
        public byte[] LoadDataFromFile(string path)
        {
            string file = Path.Combine(Application.streamingAssetsPath, path);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        static void UnitySendMessage(string method)
        {
            foreach (GameObject go in Engine.s_Objects.ToArray().Where(o => o.activeInHierarchy))
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour) Engine.Call(c, method, null);
        }
    }
}
