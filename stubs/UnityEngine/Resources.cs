// Stand-in for UnityEngine.Resources: loads the game data that ships in a Resources folder next to the
// binaries (<base directory>/Resources). A path names a file without its
// extension. A TextAsset is any file of that name; a ScriptableObject is a "<path>.json" file populated into a
// new instance (JsonUtility rules); another Object type (Sprite, AudioClip...) gets a blank placeholder named
// after the file when the file exists; a GameObject is the prefab the host registered under the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static string Normalize(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        internal static void Reset()
        {
            s_Prefabs.Clear();
            s_Cache.Clear();
        }

        // The folder for a Resources-relative path, matched without regard to case as Unity does.
        static string FindDirectory(string relative)
        {
            string dir = Root;
            if (!Directory.Exists(dir)) return null;
            foreach (var part in Normalize(relative).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            return dir;
        }

        static IEnumerable<string> FilesNamed(string path)
        {
            path = Normalize(path);
            int slash = path.LastIndexOf('/');
            string dir = FindDirectory(slash < 0 ? "" : path.Substring(0, slash));
            string name = slash < 0 ? path : path.Substring(slash + 1);
            if (dir == null) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir)
                .Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase) &&
                            string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            if (s_Prefabs.TryGetValue(path, out var prefab) && prefab)
            {
                if (type.IsAssignableFrom(typeof(GameObject))) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            string key = type.FullName + "|" + path;
            if (s_Cache.TryGetValue(key, out var cached) && cached) return cached;
            var asset = LoadFile(path, type);
            if (asset != null) s_Cache[key] = asset;
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            var files = FilesNamed(path).ToList();
            if (files.Count == 0) return null;
            string name = Path.GetFileNameWithoutExtension(files[0]);
            if (type == typeof(Object) || type == typeof(TextAsset))
                return new TextAsset(File.ReadAllBytes(files[0])) { name = name };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string json = files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
                if (json == null || type.IsAbstract) return null;
                return CreateAsset(type, File.ReadAllText(json), name);
            }
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            // art, sound and other engine assets: a blank placeholder of the asked type
            var placeholder = (Object)Cloner.CreateInstance(type);
            placeholder.name = name;
            Lifecycle.Register(placeholder);
            return placeholder;
        }

        // A ScriptableObject asset from its JSON: fields first, then Awake/OnEnable, as for an asset Unity deserializes.
        internal static ScriptableObject CreateAsset(Type type, string json, string name)
        {
            var so = (ScriptableObject)Cloner.CreateInstance(type);
            Lifecycle.Register(so);
            JsonUtility.FromJsonOverwrite(json, so);
            Cloner.FillNulls(so, 0);
            so.name = name;
            Lifecycle.ScriptableObjectCreated(so);
            return so;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            var result = new List<Object>();
            var dir = FindDirectory(path);
            if (dir != null)
                foreach (var name in Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                             .Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(n => n, StringComparer.Ordinal))
                {
                    var o = Load(path.Length == 0 ? name : path + "/" + name, typeof(T));
                    if (o != null && !result.Contains(o)) result.Add(o);
                }
            foreach (var kv in s_Prefabs)
            {
                int slash = kv.Key.LastIndexOf('/');
                if (!string.Equals(slash < 0 ? "" : kv.Key.Substring(0, slash), path, StringComparison.OrdinalIgnoreCase)) continue;
                var o = Load(kv.Key, typeof(T));
                if (o != null && !result.Contains(o)) result.Add(o);
            }
            return result.Cast<T>().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
