/*
 * Stand-in for the Unity engine (UnityEngine), not the engine: a plain scene of GameObjects with the
 * members the mod calls, so that it runs outside the game. Every GameObject has a RectTransform;
 * world position is the parent's position plus localPosition. The host drives it with Scene.Frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size => new Vector2(width, height);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class ColorUtility
    {
        static int Byte(float f) => (int)Math.Round(Math.Max(0, Math.Min(1, f)) * 255);

        public static string ToHtmlStringRGBA(Color c) => $"{Byte(c.r):X2}{Byte(c.g):X2}{Byte(c.b):X2}{Byte(c.a):X2}";

        // "#RRGGBB" or "#RRGGBBAA".
        public static bool TryParseHtmlString(string html, out Color color)
        {
            color = default(Color);
            // Only "#RRGGBB" and "#RRGGBBAA" parse here; Unity's TryParseHtmlString also takes
            // "#RGB", "#RGBA" and colour names.
            if (html == null || (html.Length != 7 && html.Length != 9) || html[0] != '#'
                || !uint.TryParse(html.Substring(1) + (html.Length == 7 ? "FF" : ""), NumberStyles.HexNumber, null, out uint v))
                return false;
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }
    public enum RenderMode { ScreenSpaceOverlay }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class Object
    {
        internal bool destroyed;
        public string name { get; set; } = "";

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // Takes a GameObject out of the scene.
        public static void Destroy(Object o)
        {
            // Takes effect at once here; Unity destroys the object after the current frame's
            // updates.
            o.destroyed = true;
            (o as GameObject)?.transform.SetParent(null, false);
        }

        public static void DontDestroyOnLoad(Object o) { }

        public static GameObject Instantiate(GameObject original)
        {
            // Unlike Unity, the copies get no Awake call, and fields that point at components of
            // the original tree still point there, where Unity points them at the copies.
            GameObject copy = original.CloneTree();
            copy.name = original.name + "(Clone)";
            Scene.Roots.Add(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<RectTransform>();
            Scene.Roots.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            (c as MonoBehaviour)?.Call("Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects are searched too, unlike Unity, whose GetComponentInChildren by default
        /// looks only at active ones.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        internal GameObject CloneTree()
        {
            var copy = (GameObject)MemberwiseClone();
            copy.components = components.Select(c => c.CloneFor(copy)).ToList();
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            foreach (var child in transform.children)
                child.gameObject.CloneTree().transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CloneFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string childName) => children.FirstOrDefault(t => t.gameObject.name == childName);
        public Vector3 TransformPoint(Vector3 point) => position + point;
        public Vector3 InverseTransformPoint(Vector3 point) => point - position;

        // Local values are kept, as the mod always asks.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored; Unity with true would change localPosition to keep
            // the world position.
            if (parentTransform == null) Scene.Roots.Remove(gameObject);
            else parentTransform.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class Texture2D : Object
    {
        readonly int width;
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// Rect and pivot are ignored here; Unity's sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Font : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out Object asset) ? asset as T : null;

        /// <summary>
        /// Here each call gives a new empty object named after the path; Unity returns its built-in
        /// asset.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object, new() => new T { name = path };

        // For the game stand-in: an asset that Load serves; a GameObject is a prefab, out of the scene.
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject g) Scene.Roots.Remove(g);
            assets[path] = asset;
        }
    }

    // For the host: the scene's root objects, and one frame of it.
    public static class Scene
    {
        public static readonly List<GameObject> Roots = new List<GameObject>();

        // Start for each behaviour not yet started, then Update, on every active object.
        public static void Frame()
        {
            var behaviours = Roots.ToList().SelectMany(Active).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in behaviours) b.Call("Update");
        }

        static IEnumerable<GameObject> Active(GameObject g) =>
            g.activeSelf ? new[] { g }.Concat(g.transform.children.SelectMany(t => Active(t.gameObject))) : Enumerable.Empty<GameObject>();
    }
}
