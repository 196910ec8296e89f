// Stand-in for the game engine (UnityEngine API, 4.x style): application, input, screen, saved prefs, resources, audio and platform calls (log lines only). No renderer, no device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Adds the line to Host.Log (nothing is written to the console).</summary>
        public static void Log(object message)
        {
            Host.Log.Add(message == null ? "Null" : message.ToString());
        }
    }

    public static class Application
    {
        public static string loadedLevelName => Host.loadedLevelName;

        public static void OpenURL(string url)
        {
            Host.Log.Add("OpenURL " + url);
        }

        /// <summary>OnApplicationQuit on every behaviour, prefs saved, Host.QuitRequested set.</summary>
        public static void Quit()
        {
            Host.Quit();
        }

        /// <summary>Carried out at the end of the current frame.</summary>
        public static void LoadLevel(string name)
        {
            Host.pendingLevel = name;
        }
    }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path)
        {
            Host.Log.Add("PlayFullScreenMovie " + path);
        }
    }

    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Host.Log.Add("ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            if (callback != null)
            {
                // The callback runs at once with true, whatever the ID or progress. In Unity, the
                // result comes from the active social platform and may report failure.
                callback(true);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // The position and volume are ignored and no object is created. Unity spawns a
            // temporary game object with an AudioSource, which destroys itself once the clip has
            // played.
            if (clip != null)
            {
                Host.Log.Add("PlayClipAtPoint " + clip.name);
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Menu = 319,
        Mouse0 = 323
    }

    public static class Input
    {
        /// <summary>Bottom-left origin, like the engine.</summary>
        public static Vector3 mousePosition => new Vector3(Host.mouseTopLeft.x, Host.screenHeight - Host.mouseTopLeft.y, 0f);

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.keysThisFrame.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only the left button is tracked, so buttons 1 and 2 always give false. Unity reports
            // the right and middle buttons as well.
            return button == 0 && Host.mouseDown;
        }
    }

    public static class Screen
    {
        public static int width => Host.screenWidth;
        public static int height => Host.screenHeight;
    }

    /// <summary>
    /// Kept in memory; Save writes Host.PrefsPath as "key TAB type TAB value" lines (int or string).
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value ?? "";
        }

        public static void Save()
        {
            string path = Host.PrefsPath;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : "string";
                string value = pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
                text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(path, text.ToString());
        }

        internal static void LoadFrom(string path)
        {
            values.Clear();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[0]);
                string value = Unescape(parts[2]);
                if (parts[1] == "int" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                {
                    values[key] = i;
                }
                else if (parts[1] == "string")
                {
                    values[key] = value;
                }
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }
    }

    /// <summary>A text file loaded by Resources.Load.</summary>
    public class TextAsset : Object
    {
        private readonly string content;

        internal TextAsset(string content)
        {
            this.content = content;
        }

        public string text => content;
    }

    /// <summary>
    /// Loads from Host.ResourcesPath: path.wav gives an AudioClip, path.mat a Material, path.prefab
    /// a GameObject asset (one component type name per line), path.txt a TextAsset. Missing gives
    /// null. Cached per path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            if (path == null)
            {
                return null;
            }
            if (cache.TryGetValue(path, out Object cached) && !ReferenceEquals(cached, null) && !cached.destroyed)
            {
                return cached;
            }
            string basePath = Path.Combine(Host.ResourcesPath ?? "", path);
            string name = Path.GetFileName(path);
            Object asset = null;
            if (File.Exists(basePath + ".wav"))
            {
                asset = new AudioClip { name = name };
            }
            else if (File.Exists(basePath + ".mat"))
            {
                asset = new Material { name = name };
            }
            else if (File.Exists(basePath + ".prefab"))
            {
                asset = LoadPrefab(basePath + ".prefab", name);
            }
            else if (File.Exists(basePath + ".txt"))
            {
                asset = new TextAsset(File.ReadAllText(basePath + ".txt")) { name = name };
            }
            if (asset != null)
            {
                cache[path] = asset;
            }
            return asset;
        }

        private static GameObject LoadPrefab(string file, string name)
        {
            GameObject prefab = new GameObject(name, true);
            foreach (string rawLine in File.ReadAllLines(file))
            {
                string typeName = rawLine.Trim();
                if (typeName.Length == 0 || typeName == "Transform")
                {
                    continue;
                }
                Type type = FindComponentType(typeName);
                if (type == null)
                {
                    Host.ReportError(new InvalidOperationException(
                        "Prefab '" + name + "' names an unknown component type '" + typeName + "'."));
                    continue;
                }
                prefab.Attach(type, false);
            }
            return prefab;
        }

        private static Type FindComponentType(string typeName)
        {
            if (componentTypes.TryGetValue(typeName, out Type known))
            {
                return known;
            }
            Type found = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.FullName == typeName || t.Name == typeName)
                        && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            if (found != null)
            {
                componentTypes[typeName] = found;
            }
            return found;
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }
    }
}
