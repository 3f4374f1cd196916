// Stand-in for the Unity engine (not rebuilt): the plain value types, clocks, platform facts,
// logging, local storage and the Android bridge, with only the members the project calls.
// Application.persistentDataPath comes from "persistentDataPath=" in settings.txt in the
// current folder, else a folder in the user's local data; the platform's answer to the game
// activity's "getSDKType" comes from its "sdkType=" and "apkVersion=" lines.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }

        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

        public static Color red { get { return new Color(1, 0, 0); } }

        public static Color green { get { return new Color(0, 1, 0); } }

        public override string ToString()
        {
            return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // Layer numbers are fixed in this stub: "NGUI" is 8 and any other name gives -1. Unity
            // looks names up in the project's layer settings and gives -1 only for a name that has
            // no layer.
            return layerName == "NGUI" ? 8 : -1;
        }
    }

    public static class Time
    {
        public static float realtimeSinceStartup { get { return (float)PlayerLoop.clock.Elapsed.TotalSeconds; } }

        public static int frameCount { get { return PlayerLoop.frameCount; } }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }

        /// <summary>
        /// The screen is a fixed 1280 x 720 in this stub, where Unity reports the size of the
        /// actual screen or window.
        /// </summary>
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        /// <summary>
        /// This stub gives a fixed string, where Unity gives the model name of the device.
        /// </summary>
        public static string deviceModel { get { return "stand-in"; } }
    }

    public static class Application
    {
        private static string dataPath;

        /// <summary>
        /// Always Android in this stub, whatever the host, where Unity reports the platform the
        /// player is running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// Starts at 30 in this stub, where Unity starts at -1, the platform's default rate.
        /// Player's loop sleeps 1000 divided by this many milliseconds after each frame.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string line = Setting("persistentDataPath");
                    dataPath = Path.GetFullPath(line != null ? line : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game"));
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        /// <summary>A value of the device as a "key=value" line of settings.txt in the current folder gives it, or null.</summary>
        internal static string Setting(string key)
        {
            string line = File.Exists("settings.txt") ? Array.Find(File.ReadAllLines("settings.txt"), l => l.StartsWith(key + "=")) : null;
            return line != null ? line.Substring(key.Length + 1).Trim() : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("[log] " + message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + message);
        }
    }

    /// <summary>Local storage, kept as "key=value" lines in PlayerPrefs.txt in the persistent folder.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    foreach (string line in File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
                    {
                        int eq = line.IndexOf('=');
                        values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            // Each SetString rewrites the whole file at once, where Unity keeps changes in memory
            // until PlayerPrefs.Save is called or the application quits.
            File.WriteAllLines(FilePath, lines);
        }
    }

    /// <summary>
    /// The Android bridge with no Java behind it. Only the game activity's "getSDKType" reaches
    /// something: the platform's answer, SetSDKType with the settings' "sdkType" and then SetApkInfo
    /// with its "apkVersion", sent to the GameObject that asked. Other calls reach nothing.
    /// </summary>
    public class AndroidJavaClass : IDisposable
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            GameObject caller = PlayerLoop.running != null ? PlayerLoop.running.gameObject : null;
            string sdkType = Application.Setting("sdkType");
            if (className == "com.syribex.game.GameActivity" && methodName == "getSDKType" && caller != null && sdkType != null)
            {
                caller.SendMessage("SetSDKType", sdkType);
                caller.SendMessage("SetApkInfo", Application.Setting("apkVersion") ?? string.Empty);
            }
        }

        public void Dispose()
        {
        }
    }

    public class Material
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture texture;
            return textures.TryGetValue(propertyName, out texture) ? texture : null;
        }
    }

    public class Renderer : Component
    {
        private Material sharedMaterial = new Material();
        private Material[] instances;

        /// <summary>Reading materials gives this renderer its own copies, once.</summary>
        public Material[] materials
        {
            get
            {
                if (instances == null)
                {
                    instances = new Material[] { new Material(sharedMaterial) };
                }
                return (Material[])instances.Clone();
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Renderer copy = (Renderer)base.CloneFor(owner);
            copy.instances = null;
            return copy;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
