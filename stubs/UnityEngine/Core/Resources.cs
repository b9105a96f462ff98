// Stand-in for UnityEngine.Resources and TextAsset (no Unity here): text files from EngineHost.ResourcesFolder,
// prefab templates from EngineHost.PrefabFactory, blank placeholder assets for everything else (never null).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if ((type == null || type == typeof(Object)) && (path == null || !EngineHost.AssetTypes.TryGetValue(path, out type)))
            {
                type = TextFile(path) != null ? typeof(TextAsset) : typeof(GameObject);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = (GameObject)Load(path, typeof(GameObject));
                Component c = prefab.GetComponent(type);
                if (c == null)
                {
                    EngineHost.AssetDepth++;
                    try
                    {
                        // Unlike Unity, which gives null when the prefab root lacks the requested
                        // component, this stub adds the component to the cached prefab and returns
                        // that.
                        c = prefab.AddComponent(type);
                    }
                    finally
                    {
                        EngineHost.AssetDepth--;
                    }
                }
                return c;
            }
            string key = (type == typeof(GameObject) ? "" : type.FullName + "|") + path;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached)
            {
                return cached;
            }
            Object result;
            if (type == typeof(TextAsset))
            {
                string file = TextFile(path);
                result = new TextAsset(file == null ? "" : File.ReadAllText(file));
                result.name = LastSegment(path);
            }
            else if (type == typeof(GameObject))
            {
                // A path that matches no text file and no entry in EngineHost.AssetTypes becomes a
                // GameObject here. If the factory gives none, LoadPrefab builds an empty one, so a
                // missing asset never comes back null; Unity's Resources.Load returns null for it.
                result = LoadPrefab(path);
            }
            else
            {
                result = (Object)Activator.CreateInstance(type, true);
                result.name = LastSegment(path);
            }
            cache[key] = result;
            return result;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Here the operation is already done at progress 1 and nothing is unloaded; Unity
            // unloads unreferenced assets over later frames.
            AsyncOperation op = new AsyncOperation();
            op.isDoneField = true;
            op.progressField = 1f;
            return op;
        }

        private static GameObject LoadPrefab(string path)
        {
            GameObject go = null;
            EngineHost.AssetDepth++;
            try
            {
                if (EngineHost.PrefabFactory != null)
                {
                    go = EngineHost.PrefabFactory(path);
                }
                if (ReferenceEquals(go, null))
                {
                    go = new GameObject(LastSegment(path));
                }
            }
            catch (Exception e)
            {
                EngineHost.RecordException(e, "PrefabFactory(\"" + path + "\")");
                go = new GameObject(LastSegment(path));
            }
            finally
            {
                EngineHost.AssetDepth--;
            }
            return go;
        }

        private static string TextFile(string path)
        {
            if (string.IsNullOrEmpty(EngineHost.ResourcesFolder) || string.IsNullOrEmpty(path))
            {
                return null;
            }
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string f = Path.Combine(EngineHost.ResourcesFolder, path + ext);
                if (File.Exists(f))
                {
                    return f;
                }
            }
            return null;
        }

        private static string LastSegment(string path)
        {
            if (path == null)
            {
                return "";
            }
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }
    }
}
