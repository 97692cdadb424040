// Stand-in for Unity's Resources and the assets it gives (TextAsset, Texture2D, AudioClip,
// ScriptableObject, prefabs), read from files under Application.dataPath + "/Resources/", and for
// AudioSource, whose clip plays for its length in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", ".lua" };
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Only the one Resources folder directly under Application.dataPath is searched, while
        /// Unity merges every folder named Resources in the project.
        /// </summary>
        static string Root { get { return Application.dataPath + "/Resources/"; } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string full = Path.GetFullPath(Root + path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f))
            {
                if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(full)) continue;
                Object asset = LoadFile(file, type);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        /// <summary>Every asset of the type in a folder (and below it), or the one asset at the path.</summary>
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            string full = Path.GetFullPath(Root + path);
            if (!Directory.Exists(full))
            {
                Object one = Load(path, type);
                return one == null ? new Object[0] : new[] { one };
            }
            return Directory.GetFiles(full, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => LoadFile(f, type)).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }

        static Object LoadFile(string file, Type type)
        {
            if (s_Loaded.TryGetValue(file + "|" + type, out Object cached) && cached) return cached;
            Object asset = FromBytes(file, File.ReadAllBytes(file), type);
            if (asset != null) s_Loaded[file + "|" + type] = asset;
            return asset;
        }

        /// <summary>An asset from a file's bytes, by the file's extension.</summary>
        internal static Object FromBytes(string file, byte[] data, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset = null;
            // The contents of a .prefab file are never read, so the asset is a bare GameObject
            // named after the file, unlike Unity's prefabs, which keep their components and
            // children; .asset files are parsed as JSON rather than Unity's own serialized format.
            if (s_TextExtensions.Contains(ext))
                asset = new TextAsset(data);
            else if (ext == ".png")
                asset = Texture2D.FromPng(data);
            else if (ext == ".wav")
                asset = AudioClip.FromWav(data);
            else if (ext == ".prefab")
                asset = new GameObject(name, true);
            else if (ext == ".asset" && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
                asset = (Object)FromJson(JsonDocument.Parse(data).RootElement, type);
            if (asset != null) asset.name = name;
            return asset;
        }

        /// <summary>Public fields by name, enums by name, Unity objects as Resources paths.</summary>
        static object FromJson(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type.IsEnum) return Enum.Parse(type, e.GetString());
            if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
                return Load(e.GetString(), type);
            if (type == typeof(string)) return e.GetString();
            if (type.IsPrimitive) return Convert.ChangeType(e.ToString(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement child in e.EnumerateArray()) list.Add(FromJson(child, item));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                // Non-public fields are matched by name too, with no [SerializeField] needed,
                // while Unity's serializer fills only public fields and those marked
                // [SerializeField].
                FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) f.SetValue(obj, FromJson(p.Value, f.FieldType));
            }
            return obj;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
    }

    public class ScriptableObject : Object { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Size from the PNG header (IHDR); the pixels are not decoded.</summary>
        internal static Texture2D FromPng(byte[] data)
        {
            if (data.Length < 24) return null;
            return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
        }

        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Length from the RIFF header: the data chunk's size over the byte rate.</summary>
        internal static AudioClip FromWav(byte[] data)
        {
            if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF") return null;
            int byteRate = 0;
            for (int i = 12; i + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, i, 4);
                int size = BitConverter.ToInt32(data, i + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(data, i + 16);
                if (id == "data" && byteRate > 0) return new AudioClip { length = (float)size / byteRate };
                i += 8 + size + (size & 1);
            }
            return null;
        }
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        float m_Time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play() { m_Playing = clip != null; m_Paused = false; m_Time = 0; }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        void Update()
        {
            if (!isPlaying) return;
            m_Time += Time.deltaTime;
            if (!loop && m_Time >= clip.length) m_Playing = false;
        }
    }
}
