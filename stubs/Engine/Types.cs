// Plain stand-in for the Unity engine (not the engine itself): values, assets, Resources, PlayerPrefs,
// input, the renderer's texture, web requests and the Android bridge, with only the members called here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using StbImageWriteSharp;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Set by the start: the mouse in screen pixels, and a key pressed in this frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool anyKeyDown;
    }

    public static class Application
    {
        public static string productName, bundleIdentifier;

        /// <summary>The folder PERSISTENT_DATA_PATH names, else one under the user's local data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), productName);
                return Directory.CreateDirectory(path).FullName;
            }
        }
    }

    /// <summary>Kept in memory; Save writes them to a file in persistentDataPath, read back at first use.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> prefs;
        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> all
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { int v; return all.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { all[key] = value; }
        public static void Save() { File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value)); }
    }

    public class Sprite : Object { }
    public class TextAsset : Object { public string text; }
    public class ScriptableObject : Object { }
    public class Canvas : Component { public int sortingOrder; }
    public class Camera : Component { }

    /// <summary>Prefabs the start registers under a path, and the files under the output's Resources folder.</summary>
    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>The prefab becomes an asset: it gets no messages and is not found in the scene.</summary>
        public static void Register(string path, GameObject prefab)
        {
            prefab.asset = true;
            prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object { return Find<T>(k => k == path).FirstOrDefault(); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Find<T>(k => k.StartsWith(path + "/") && k.IndexOf('/', path.Length + 1) < 0).ToArray();
        }

        /// <summary>
        /// Empty body in this stub. Unity frees the assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static IEnumerable<T> Find<T>(Func<string, bool> match) where T : Object
        {
            foreach (var p in prefabs.Where(p => match(p.Key)))
            {
                var found = typeof(T) == typeof(GameObject) ? p.Value as T : p.Value.GetComponent<T>();
                if (found != null)
                    yield return found;
            }
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(root))
                yield break;
            foreach (var file in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var key = Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/');
                // Only .txt files (as TextAsset) and .png files (as an empty Sprite) are found
                // here. Files of any other type are skipped, whereas Unity imports many asset
                // types.
                var asset = file.EndsWith(".txt") ? new TextAsset { text = File.ReadAllText(file) } : file.EndsWith(".png") ? new Sprite() : (Object)null;
                if (match(key) && asset is T)
                {
                    asset.name = Path.GetFileName(key);
                    yield return (T)asset;
                }
            }
        }
    }

    public enum TextureFormat { RGB24 }

    /// <summary>The renderer's texture. Nothing is drawn here, so the screen it reads is blank (white).</summary>
    public class Texture2D : Object
    {
        public readonly int width, height;
        readonly byte[] pixels;

        /// <summary>
        /// The format and mipChain arguments are ignored: pixels are always three bytes each (RGB)
        /// with no mipmaps. Unity builds the texture in the format asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>
        /// In this stub the source rectangle and destination are ignored and every byte is set to
        /// 255, so the texture is always plain white. Unity's ReadPixels copies that rectangle from
        /// the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { Array.Fill(pixels, (byte)255); }
        /// <summary>
        /// Empty body here. Unity's Apply uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlue, png);
            return png.ToArray();
        }
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WWWForm
    {
        internal MultipartFormDataContent content = new MultipartFormDataContent();
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { content.Add(new ByteArrayContent(contents), fieldName, fileName); }
    }

    /// <summary>
    /// Posts the form as real HTTP. When WWW_PROXY names a base address, every request goes there instead,
    /// as through a proxy, with the URL's host in an X-Forwarded-Host header.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;

        public WWW(string url, WWWForm form) { request = Post(new Uri(url), form.content); }

        public bool isDone { get { return request.IsCompleted; } }
        public byte[] bytes { get { return request.Result; } }

        static async Task<byte[]> Post(Uri url, HttpContent content)
        {
            var message = new HttpRequestMessage(HttpMethod.Post, url) { Content = content };
            var proxy = Environment.GetEnvironmentVariable("WWW_PROXY");
            if (proxy != null)
            {
                message.RequestUri = new Uri(new Uri(proxy), url.PathAndQuery);
                message.Headers.Add("X-Forwarded-Host", url.Host);
            }
            try
            {
                var response = await client.SendAsync(message);
                return await response.Content.ReadAsByteArrayAsync();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                // A failed request is only logged and yields an empty byte array. Unity's WWW
                // reports the failure through its error property.
                return new byte[0];
            }
        }
    }

    /// <summary>The Android bridge: no device here, every call returns its default.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
