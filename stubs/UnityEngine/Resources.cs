// Stand-in for Unity's UnityEngine.Resources (engine not available here): reads Resources/ beside the program.
// A file (any extension; the path is given without it) is a TextAsset. A path with no file whose last segment names a
// script gives a blank placeholder prefab carrying that script (a template outside the scene, filled like prefab placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Reset() { cache.Clear(); }

        static string FindFile(string path)
        {
            string rel = path.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, Path.GetDirectoryName(rel) ?? "");
            string file = Path.GetFileName(rel);
            if (!Directory.Exists(dir)) return null;
            List<string> hits = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta", StringComparison.Ordinal)) hits.Add(f);
            hits.Sort(StringComparer.Ordinal);
            return hits.Count > 0 ? hits[0] : null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = path.Replace('\\', '/').Trim('/');
            if (!cache.TryGetValue(key, out Object asset) || asset == null)
            {
                asset = null;
                string file = FindFile(key);
                // Every file, images included, becomes a TextAsset here, so Load<Texture2D> on an
                // image gives null, while Unity imports images as textures.
                if (file != null) asset = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
                else
                {
                    Type script = FindScript(Path.GetFileName(key));
                    if (script != null) asset = Placeholders.MakeResourcePrefab(script, Path.GetFileName(key));
                }
                if (asset != null) cache[key] = asset;
            }
            if (asset == null) return null;
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }

        internal static Type FindScript(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) return t;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string rel = (path ?? "").Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, rel);
            if (!Directory.Exists(dir)) return list.ToArray();
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                if (f.EndsWith(".meta", StringComparison.Ordinal)) continue;
                T asset = Load(rel.Length == 0 ? Path.GetFileNameWithoutExtension(f) : rel + "/" + Path.GetFileNameWithoutExtension(f), typeof(T)) as T;
                if (asset != null) list.Add(asset);
            }
            return list.ToArray();
        }
    }
}
