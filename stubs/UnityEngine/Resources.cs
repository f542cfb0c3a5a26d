// Stand-in for UnityEngine.Resources: loads assets from Assets/Resources beside the program. PATH.txt is a
// TextAsset, PATH.prefab.json a prefab (a GameObject tree that is not part of the game until instantiated),
// PATH.mat a Material, PATH.png a Texture2D, PATH.wav an AudioClip; no file gives null. Assets are loaded once.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            Object asset;
            if (cache.TryGetValue(path, out asset) && asset != null) return asset;
            asset = LoadFile(path);
            if (asset != null) cache[path] = asset;
            return asset;
        }

        static Object LoadFile(string path)
        {
            string baseName = Path.GetFileName(path);
            string file;
            if ((file = Find(path, ".txt")) != null)
                return new TextAsset(File.ReadAllText(file)) { name = baseName };
            if ((file = Find(path, ".prefab.json")) != null)
                return PrefabReader.LoadPrefab(file, baseName);
            if ((file = Find(path, ".mat")) != null)
                return new Material() { name = baseName };
            if ((file = Find(path, ".png")) != null)
                return new Texture2D(1, 1) { name = baseName };
            if ((file = Find(path, ".wav")) != null)
                return new AudioClip() { name = baseName };
            return null;
        }

        // The file of that asset path and extension; names match regardless of case, as Unity's do.
        static string Find(string path, string extension)
        {
            string exact = Path.Combine(Folder, path + extension);
            if (File.Exists(exact)) return exact;
            string dir = Folder;
            string[] parts = (path + extension).Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string match = null;
                IEnumerable<string> entries = i == parts.Length - 1 ? Directory.EnumerateFiles(dir) : Directory.EnumerateDirectories(dir);
                foreach (string e in entries)
                {
                    if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        match = e;
                        break;
                    }
                }
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }

        internal static void Reset()
        {
            cache.Clear();
        }
    }
}
