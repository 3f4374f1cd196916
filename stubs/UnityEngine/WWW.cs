// Stand-in for Unity's WWW, AssetBundle and the assets in them (not rebuilt). WWW reads file://
// and http:// URLs for real; a host and port that the "hosts=" line of settings.txt lists after an
// address ("hosts=127.0.0.1:8090 stats.example:8001") is asked at that address instead, as a
// device's hosts file would send it. An AssetBundle is a plain file: an image is a blank Texture, a view
// file (one line per GameObject below the root: "path/to/child Component... field=value") is a
// GameObject tree, anything else is a TextAsset of its bytes. In a view file "active=false"
// hides the line's GameObject, any other "field=value" sets a field of the component before it; a
// list of GameObjects takes their paths from the view's root, comma separated ("activate=right_dl").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static int inFlight;
        private static int lastActivityFrame;
        private readonly Task<byte[]> task;

        /// <summary>Whether a request is on its way, or was made or answered in the last frames, for whoever plays the engine's part.</summary>
        public static bool Busy(int frames)
        {
            return inFlight > 0 || PlayerLoop.frameCount - lastActivityFrame < frames;
        }

        public WWW(string url)
        {
            this.url = url;
            Interlocked.Increment(ref inFlight);
            lastActivityFrame = PlayerLoop.frameCount;
            task = Task.Run(() => url.StartsWith("file://") ? File.ReadAllBytes(url.Substring(7)) : http.GetByteArrayAsync(Hosts(url)).GetAwaiter().GetResult());
            task.ContinueWith(t =>
            {
                lastActivityFrame = PlayerLoop.frameCount;
                Interlocked.Decrement(ref inFlight);
            });
        }

        public string url { get; private set; }

        public bool isDone { get { return task.IsCompleted; } }

        public string error
        {
            get
            {
                ((IAsyncResult)task).AsyncWaitHandle.WaitOne();
                return task.IsFaulted ? task.Exception.GetBaseException().Message : null;
            }
        }

        public byte[] bytes { get { return error == null ? task.Result : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public AssetBundle assetBundle { get { return error == null ? new AssetBundle(bytes) : null; } }

        /// <summary>The url sent to the address that the "hosts=" setting gives its host and port, if it lists them.</summary>
        private static string Hosts(string url)
        {
            string[] hosts = (Application.Setting("hosts") ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string authority = new Uri(url).Authority;
            return Array.IndexOf(hosts, authority) > 0 ? url.Replace("//" + authority + "/", "//" + hosts[0] + "/") : url;
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? string.Empty);
        }

        public void Dispose()
        {
        }
    }

    public class AssetBundle
    {
        private static readonly Regex viewLine = new Regex(@"^[\w.\-]+(/[\w.\-]+)*( +\w+(=\S+)?)* *$");
        private readonly byte[] data;
        private Object asset;

        internal AssetBundle(byte[] data)
        {
            this.data = data;
        }

        public Object mainAsset
        {
            get
            {
                if (asset == null)
                {
                    asset = Read();
                }
                return asset;
            }
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }

        private Object Read()
        {
            bool png = data.Length > 4 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            bool jpg = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
            if (png || jpg)
            {
                return new Texture();
            }
            string[] lines = Array.IndexOf(data, (byte)0) < 0 ? Encoding.UTF8.GetString(data).Split('\n') : null;
            if (lines == null || !Array.TrueForAll(lines, l => l.Trim().Length == 0 || viewLine.IsMatch(l.Trim())))
            {
                return new TextAsset(data);
            }
            GameObject root = new GameObject("view");
            root.SetActive(false);
            List<Action> links = new List<Action>();
            foreach (string line in lines)
            {
                string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                {
                    AddLine(root, words, links);
                }
            }
            links.ForEach(link => link());
            return root;
        }

        /// <summary>Adds the line's GameObject; links gets what sets the fields naming GameObjects, to run once all lines are in.</summary>
        private static void AddLine(GameObject root, string[] words, List<Action> links)
        {
            Transform node = root.transform;
            foreach (string part in words[0].Split('/'))
            {
                Transform child = node.Find(part);
                if (child == null)
                {
                    child = new GameObject(part).transform;
                    child.parent = node;
                }
                node = child;
            }
            Component last = null;
            for (int i = 1; i < words.Length; i++)
            {
                int eq = words[i].IndexOf('=');
                if (eq < 0)
                {
                    last = node.gameObject.AddComponent(FindType(words[i]));
                    continue;
                }
                string key = words[i].Substring(0, eq);
                string value = words[i].Substring(eq + 1);
                if (key == "active")
                {
                    node.gameObject.SetActive(bool.Parse(value));
                    continue;
                }
                System.Reflection.FieldInfo field = last.GetType().GetField(key);
                Component owner = last;
                if (field.FieldType == typeof(List<GameObject>))
                {
                    links.Add(() => field.SetValue(owner, new List<string>(value.Split(',')).ConvertAll(path => root.transform.Find(path).gameObject)));
                    continue;
                }
                field.SetValue(last, Convert.ChangeType(value, field.FieldType));
            }
        }

        /// <summary>A component class by name, among the loaded assemblies and those they reference.</summary>
        private static Type FindType(string name)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = Array.Find(assembly.IsDynamic ? new Type[0] : assembly.GetExportedTypes(), t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                    if (type != null)
                    {
                        return type;
                    }
                    foreach (System.Reflection.AssemblyName reference in pass == 0 ? assembly.GetReferencedAssemblies() : new System.Reflection.AssemblyName[0])
                    {
                        try
                        {
                            System.Reflection.Assembly.Load(reference);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }
            throw new ArgumentException("no component named " + name);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; private set; }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class Texture : Object
    {
    }
}
