// Stand-in for Unity's AssetBundle: a bundle is a zip file whose entries are its assets, read as
// Resources reads files. The manifest bundle holds an entry "AssetBundleManifest": a JSON object
// naming each bundle's dependencies, {"a.unity3d": ["b.unity3d"], ...}.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>();

        AssetBundle(byte[] data)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        e.Open().CopyTo(ms);
                        m_Entries[e.FullName] = ms.ToArray();
                    }
                }
        }

        /// <summary>
        /// Loading the same file twice gives two bundles here. Unity refuses a second load of a
        /// bundle that is already loaded, logging an error and returning null.
        /// </summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return new AssetBundle(binary); }
            catch (InvalidDataException) { Debug.LogError("Failed to decompress data for the AssetBundle"); return null; }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            // The request is already done, with assetBundle set, when it is returned. Unity's
            // request finishes over later frames.
            return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary), isDone = true, progress = 1 };
        }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (type == typeof(AssetBundleManifest))
            {
                return m_Entries.TryGetValue(name, out byte[] json) ? new AssetBundleManifest(json) { name = name } : null;
            }
            foreach (KeyValuePair<string, byte[]> e in m_Entries)
            {
                if (e.Key != name && Path.GetFileNameWithoutExtension(e.Key) != name) continue;
                Object asset = Resources.FromBytes(e.Key, e.Value, type);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public Object[] LoadAllAssets(Type type)
        {
            return m_Entries.Select(e => Resources.FromBytes(e.Key, e.Value, type)).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            // As with LoadFromMemoryAsync, the request is done on return, while Unity loads the
            // assets over later frames.
            return new AssetBundleRequest { allAssets = LoadAllAssets(typeof(Object)), isDone = true, progress = 1 };
        }

    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; internal set; }
        public Object asset { get { return allAssets != null && allAssets.Length > 0 ? allAssets[0] : null; } }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> m_Dependencies;

        internal AssetBundleManifest(byte[] json)
        {
            m_Dependencies = JsonSerializer.Deserialize<Dictionary<string, string[]>>(json);
        }

        /// <summary>The whole chain of dependencies, deepest first.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> result = new List<string>();
            Collect(assetBundleName, result);
            return result.ToArray();
        }

        void Collect(string name, List<string> result)
        {
            if (!m_Dependencies.TryGetValue(name, out string[] deps)) return;
            foreach (string d in deps)
            {
                if (result.Contains(d)) continue;
                Collect(d, result);
                if (!result.Contains(d)) result.Add(d);
            }
        }
    }
}
