// Stand-in for the Unity engine (UnityEngine): the objects, components, maths types and static
// services that the game's scripts call. Engine.cs runs the frames; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using BigGustave;
using Newtonsoft.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }

        internal Object copy()
        {
            return (Object)MemberwiseClone();
        }

        /// <summary>
        /// Rotation is ignored here, unlike Unity, which applies it to the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.clone(original, null);
            clone.transform.localPosition = position;
            return clone;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Engine.clone(original, parent);
        }

        // A texture holds nothing outside the managed heap here, so only objects need destroying.
        public static void Destroy(Object obj)
        {
            // Destroying a component does nothing here, unlike Unity, which removes it from its
            // object.
            if (obj is GameObject gameObject)
            {
                Engine.destroy(gameObject);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }
        public string scene { get; internal set; }
        internal bool destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.add(this, Engine.building);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, object value)
        {
            // A missing method is skipped silently, whereas Unity's default SendMessage logs an
            // error when nothing receives it.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.call(behaviour, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.active().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.active().FirstOrDefault(o => o.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.active().Where(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Unlike Unity, the local position is kept, so the world position shifts with the
                // new parent.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parents' positions are summed, ignoring their rotation and scale, which Unity
            // applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Rodrigues' rotation of the position about the line through point along axis.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            // Only the position moves here; Unity's RotateAround also turns the transform's
            // rotation.
            Vector3 v = position - point;
            Vector3 k = axis * (1 / axis.magnitude);
            double a = angle * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            position = point + v * cos + cross * sin + k * (dot * (1 - cos));
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.startCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.stopped = true;
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.stopCoroutine(routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokeRepeating(this, methodName, time, repeatRate);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal bool endOfFrame;
        internal int readyFrame;
        internal float resumeTime;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame { }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            if (distance <= maxDistanceDelta || distance == 0)
            {
                return target;
            }
            return current + toTarget * (maxDistanceDelta / distance);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// Exact comparison, unlike Unity's Vector3 ==, which counts nearly equal vectors as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }
        /// <summary>
        /// Prints x and y only, unlike Unity, which prints z too.
        /// </summary>
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00})", x, y); }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time comes only from frames, unlike Unity's clock: frame 90 reads 90 × 1/30 = 3 s.
        /// </summary>
        public static float time { get { return Engine.frameCount * deltaTime; } }
        public static float deltaTime { get { return 1 / 30f; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    // Prefabs are the host's, registered by path; any sprite is a blank placeholder named after its path.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite))
            {
                // A missing path still gives a sprite here, where Unity returns null.
                return new Sprite { name = path } as T;
            }
            Engine.prefabs.TryGetValue(path, out GameObject prefab);
            return prefab as T;
        }
    }

    // Kept in prefs.json under persistentDataPath, read again whenever that folder changes.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string file;

        private static Dictionary<string, object> data()
        {
            string path = Path.Combine(Application.persistentDataPath, "prefs.json");
            if (path != file)
            {
                file = path;
                values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
            }
            return values;
        }

        private static void set(string key, object value)
        {
            data()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonConvert.SerializeObject(values));
        }

        public static bool HasKey(string key) { return data().ContainsKey(key); }
        public static int GetInt(string key) { return data().TryGetValue(key, out object v) && !(v is string) ? Convert.ToInt32(v) : 0; }
        public static string GetString(string key) { return data().TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetString(string key, string value) { set(key, value); }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // Json.NET matches names case-insensitively and fills properties too, while Unity's
            // JsonUtility matches serializable fields by exact name.
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Rect and pivot are ignored; the sprite only takes the texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        private PngBuilder image;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            image = PngBuilder.Create(width, height, false);
        }

        internal Texture2D(string name, byte[] png)
        {
            Png opened = Png.Open(png);
            this.name = name;
            width = opened.Width;
            height = opened.Height;
            image = PngBuilder.FromPng(opened);
        }

        // Nothing is drawn, so the screen read is blank white.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
            {
                for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                {
                    image.SetPixel(255, 255, 255, x, y);
                }
            }
        }

        // No graphics card to upload to.
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            return image.Save();
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
    }

    public class LineRenderer : Component
    {
        public int positionCount;
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] positions)
        {
            this.positions = positions.Take(positionCount).ToArray();
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, which clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    // A box of the given size around the object's position.
    public class Collider2D : Component
    {
        public Vector2 size;
    }

    // Reads file: and http: URLs at once; yield return www resumes on the next frame.
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        public Texture2D texture { get; private set; }

        public WWW(string url)
        {
            byte[] bytes = url.StartsWith("file:")
                ? File.ReadAllBytes("/" + url.Substring(5).TrimStart('/'))
                : client.GetByteArrayAsync(url).Result;
            texture = new Texture2D(Path.GetFileName(url), bytes);
        }

        // The whole response is read at once, so nothing stays open to release.
        public void Dispose() { }
    }
}
