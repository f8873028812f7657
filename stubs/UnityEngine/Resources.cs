// Stand-in for the Unity engine's resources, settings, input and logging. Views are plain JSON files under
// Resources; serialized fields a view leaves empty get blank placeholders (missing art is blank).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Type[] s_Types;

        /// <summary>
        /// Unity's Load&lt;T&gt; gives an asset of the asked type; here every type other than
        /// GameObject and Sprite is loaded as a TextAsset, so asking for anything else gives null
        /// after the cast.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (!s_Cache.TryGetValue(key, out Object obj))
            {
                // A Sprite is always a new blank sprite named after the path, even when no such
                // file exists, where Unity gives null for a missing asset.
                obj = type == typeof(GameObject) ? LoadView(path) : type == typeof(Sprite) ? new Sprite { name = Path.GetFileName(path) } : LoadText(path);
                s_Cache[key] = obj;
            }
            return obj;
        }

        static string FilePath(string path, params string[] extensions)
        {
            return extensions.Select(e => Path.Combine(EngineLoop.ResourcesPath, path + e)).FirstOrDefault(File.Exists);
        }

        static TextAsset LoadText(string path)
        {
            string file = FilePath(path, ".txt", ".json", ".bytes", "");
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
        }

        static GameObject LoadView(string path)
        {
            string file = FilePath(path, ".json");
            string last = path.Split('/').Last();
            if (file != null)
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    return Build(doc.RootElement, last, null);
                }
            }
            // With no JSON view, a view is built from the component type named by the last path
            // segment, where Unity gives null for a missing prefab.
            Type type = FindType(last);
            if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                return null;
            }
            var go = new GameObject(last, false);
            go.AddComponent<RectTransform>();
            go.AddComponent(type);
            Fill(go, 0);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (s_Types == null)
            {
                s_Types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try
                    {
                        return a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        return e.Types.Where(t => t != null);
                    }
                }).Where(t => typeof(Component).IsAssignableFrom(t)).ToArray();
            }
            return s_Types.FirstOrDefault(t => t.FullName == name) ?? s_Types.FirstOrDefault(t => t.Name == name);
        }

        static GameObject Build(JsonElement node, string defaultName, Transform parent)
        {
            string name = node.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName;
            var go = new GameObject(name, false);
            go.AddComponent<RectTransform>();
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            IEnumerable<string> components = node.TryGetProperty("components", out JsonElement cs)
                ? cs.EnumerateArray().Select(c => c.GetString())
                : parent == null ? new[] { defaultName } : new string[0];
            foreach (string c in components)
            {
                Type type = FindType(c) ?? throw new ArgumentException("No component type " + c);
                go.AddComponent(type);
            }
            if (node.TryGetProperty("active", out JsonElement a))
            {
                go.SetActive(a.GetBoolean());
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, "GameObject", go.transform);
                }
            }
            if (node.TryGetProperty("values", out JsonElement values))
            {
                foreach (JsonProperty v in values.EnumerateObject())
                {
                    SetValue(go, v.Name, v.Value);
                }
            }
            if (parent == null)
            {
                Fill(go, 0);
            }
            return go;
        }

        static void SetValue(GameObject go, string field, JsonElement value)
        {
            foreach (Component c in go.m_Components)
            {
                FieldInfo f = Cloner.Fields(c.GetType()).FirstOrDefault(x => x.Name == field);
                PropertyInfo p = f == null ? c.GetType().GetProperty(field) : null;
                Type t = f?.FieldType ?? p?.PropertyType;
                if (t == null)
                {
                    continue;
                }
                if (IsComponentList(t) && value.ValueKind == JsonValueKind.Number)
                {
                    Transform holder = Child(go.transform, field);
                    for (int i = holder.childCount; i < value.GetInt32(); i++)
                    {
                        Child(holder, i.ToString());
                    }
                    return;
                }
                object v = t.IsEnum ? Enum.Parse(t, value.ToString()) : JsonSerializer.Deserialize(value.GetRawText(), t);
                if (f != null)
                {
                    f.SetValue(c, v);
                }
                else
                {
                    p.SetValue(c, v);
                }
                return;
            }
            throw new ArgumentException("No field " + field + " on " + go.name);
        }

        static bool IsComponentList(Type t)
        {
            Type e = ElementType(t);
            return e != null && (typeof(Component).IsAssignableFrom(e) || e == typeof(GameObject));
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetElementType();
            }
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static Transform Child(Transform parent, string name)
        {
            Transform t = parent.m_Children.FirstOrDefault(c => c.gameObject.name == name);
            if (t == null)
            {
                var go = new GameObject(name, false);
                go.AddComponent<RectTransform>();
                go.transform.SetParent(parent, false);
                t = go.transform;
            }
            return t;
        }

        static Object Placeholder(Transform parent, string name, Type type, int depth)
        {
            if (type == typeof(Sprite))
            {
                return new Sprite { name = name };
            }
            Transform child = Child(parent, name);
            if (type == typeof(GameObject))
            {
                return child.gameObject;
            }
            Component c = child.GetComponent(type) ?? (type.IsAbstract ? null : child.gameObject.AddComponent(type));
            Fill(child.gameObject, depth + 1);
            return c;
        }

        // Gives every still-null serialized field of the project's components a blank placeholder.
        static void Fill(GameObject go, int depth)
        {
            if (depth > 8)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is UI.Toggle toggle && toggle.group == null && go.transform.parent != null)
                {
                    toggle.group = go.transform.parent.GetComponent<UI.ToggleGroup>();
                }
                // The engine's own components get only their references to other components
                // (a scroll view's content, a canvas camera).
                bool engine = Cloner.IsEngineType(c.GetType());
                foreach (FieldInfo f in Cloner.Fields(c.GetType()).Where(Cloner.IsSerialized))
                {
                    if (engine && !typeof(Component).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (f.GetValue(c) is object existing && !(existing is Object u && u == null))
                    {
                        continue;
                    }
                    Type t = f.FieldType;
                    Type e = ElementType(t);
                    if (t == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                    else if (typeof(Object).IsAssignableFrom(t))
                    {
                        // Unity leaves unassigned references null; here they get blank objects,
                        // built as child objects named after the field.
                        f.SetValue(c, Placeholder(go.transform, f.Name, t, depth));
                    }
                    else if (e != null)
                    {
                        Transform holder = go.transform.m_Children.FirstOrDefault(x => x.gameObject.name == f.Name);
                        var items = new List<object>();
                        if (holder != null && typeof(Object).IsAssignableFrom(e))
                        {
                            for (int i = 0; i < holder.childCount; i++)
                            {
                                items.Add(Placeholder(holder, holder.GetChild(i).gameObject.name, e, depth));
                            }
                        }
                        IList list = t.IsArray ? (IList)Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                        for (int i = 0; i < items.Count; i++)
                        {
                            if (t.IsArray)
                            {
                                list[i] = items[i];
                            }
                            else
                            {
                                list.Add(items[i]);
                            }
                        }
                        f.SetValue(c, list);
                    }
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Fill(child.gameObject, depth + 1);
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values = new Dictionary<string, string>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            s_Values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Values));
        }

        /// <summary>
        /// Each set or delete rewrites the whole file at once, where Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            s_Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            s_Values.Remove(key);
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return s_Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return s_Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public static class Application
    {
        static string s_Path;

        static string Setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        public static string persistentDataPath
        {
            // Unity derives this path from the platform and product; here it comes from
            // GAME_DATA_DIR or a folder next to the program.
            get { return s_Path ?? (s_Path = Setting("GAME_DATA_DIR", Path.Combine(AppContext.BaseDirectory, "PersistentData"))); }
            internal set { s_Path = value; }
        }

        /// <summary>
        /// Unity reads these from the build settings; here they come from environment variables
        /// with fixed fallbacks.
        /// </summary>
        public static string identifier => Setting("GAME_APP_ID", "com.sydatia.cube");
        public static string version => Setting("GAME_APP_VERSION", "1.0.0");
        public static string productName => Setting("GAME_PRODUCT_NAME", "Cube");

        /// <summary>
        /// Only logs the URL, where Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Unity sends these to its own log and console; here they go to standard output, with
        /// warnings and errors marked only by a text prefix.
        /// </summary>
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }
    }

    /// <summary>
    /// Only three keys exist, and their numeric values differ from Unity's, where A is 97 and
    /// Escape is 27.
    /// </summary>
    public enum KeyCode
    {
        A, Q, Escape
    }

    public static class Input
    {
        public static Vector3 mousePosition => EngineLoop.mousePosition;

        public static bool GetKeyDown(KeyCode key)
        {
            return EngineLoop.s_KeysDown.Contains(key);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real screen size; here it is set by GAME_SCREEN_WIDTH and
        /// GAME_SCREEN_HEIGHT, default 1080 by 1920.
        /// </summary>
        public static int width => int.Parse(Environment.GetEnvironmentVariable("GAME_SCREEN_WIDTH") ?? "1080");
        public static int height => int.Parse(Environment.GetEnvironmentVariable("GAME_SCREEN_HEIGHT") ?? "1920");
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed 0 gives the same sequence on every run, where Unity seeds its generator
        /// differently at each start.
        /// </summary>
        internal static System.Random s_Random = new System.Random(0);

        public static int Range(int min, int maxExclusive)
        {
            return maxExclusive <= min ? min : s_Random.Next(min, maxExclusive);
        }

        public static float Range(float min, float max)
        {
            // Unity's float Range can return max; NextDouble is below 1, so here the result stays
            // below max whenever max is above min.
            return min + (float)s_Random.NextDouble() * (max - min);
        }
    }
}
