// Stand-in for the part of the Unity engine that the scripts call. It is not Unity: a plain scene
// of GameObjects and components with no rendering or physics, driven a frame at a time by the host
// through Engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (a is null || a.destroyed)
                return b is null || b.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Components().FirstOrDefault(type.IsInstanceOfType);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original, (Transform)null);
            Transform transform = (copy as GameObject)?.transform ?? (copy as Component).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        // Copies the whole hierarchy, with each component's field values, into the scene.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Copy(source, parent);
            if (original is GameObject)
                return copy as T;
            return copy.components.First(c => c.GetType() == original.GetType()) as T;
        }

        static GameObject Copy(GameObject source, Transform parent)
        {
            // The copy keeps the source's name, which the tests read as "Coupe Wheel"; Unity adds
            // "(Clone)" to it.
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.parent = parent;
            foreach (Component component in source.components.Skip(1))
            {
                // Fields are copied shallowly, so a reference to another object in the copied
                // hierarchy still points at the original; Unity's Instantiate points such
                // references at the matching copy.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.awake = behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        // Disables the object's behaviours and takes it and its children out of the scene;
        // references to them then equal null.
        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed here, and it leaves the scene at once without
            // OnDestroy. Unity also destroys components and assets, does so after the current
            // Update loop, and calls OnDestroy.
            GameObject gameObject = (GameObject)obj;
            if (gameObject.activeInHierarchy)
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.awake))
                    behaviour.Call("OnDisable");
            Engine.objects.Remove(gameObject);
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
                component.destroyed = true;
            foreach (Transform child in gameObject.transform.children)
                Destroy(child.gameObject);
        }

        // Keeps the object through the next NewScene.
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf = true;
        internal bool prefab, kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        // In the scene, not a prefab and not under one.
        internal bool inScene
        {
            get { return !prefab && (transform.parent is null || transform.parent.gameObject.inScene); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
            // behaviours.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake of a behaviour added to an active object at once; here it waits for
            // the next Engine.Frame.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Finds an active scene object by name; "Parent/Child" also matches its parent's name.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.inScene && Matches(o.transform, path, path.Length - 1));
        }

        static bool Matches(Transform transform, string[] path, int index)
        {
            return index < 0 || (transform != null && transform.gameObject.name == path[index] && Matches(transform.parent, path, index - 1));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, Time.time + time);
        }
    }

    // The host's side of the engine: a new scene, and the player loop a frame at a time.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(float due, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();

        internal static IEnumerable<Component> Components()
        {
            return objects.Where(o => o.activeInHierarchy && o.inScene).SelectMany(o => o.components);
        }

        internal static void Invoke(MonoBehaviour target, string method, float due)
        {
            int index = invokes.FindLastIndex(i => i.due <= due) + 1;
            invokes.Insert(index, (due, target, method));
        }

        public static void NewScene()
        {
            foreach (MonoBehaviour behaviour in Components().OfType<MonoBehaviour>().Where(b => b.awake && !b.gameObject.kept))
                behaviour.Call("OnDisable");
            objects.RemoveAll(o => !o.kept);
            invokes.Clear();
            Time.time = 0;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> behaviours = Components().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awake))
            {
                behaviour.awake = true;
                behaviour.Call("Awake");
                behaviour.Call("OnEnable");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.destroyed))
                behaviour.Call("Update");
            while (invokes.Count > 0 && invokes[0].due <= Time.time)
            {
                var (_, target, method) = invokes[0];
                invokes.RemoveAt(0);
                if (target != null)
                    target.Call(method);
            }
        }

        // Runs frames until no Invoke is pending.
        public static void Run()
        {
            do
                Frame();
            while (invokes.Count > 0);
        }

        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { prefab = true };
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime
        {
            // Every frame is a fixed 0.02 seconds here; Unity's deltaTime is the measured time of
            // the last frame.
            get { return 0.02f; }
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta || distance == 0)
                return target;
            float step = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * step, current.y + dy * step, current.z + dz * step);
        }
    }

    /// <summary>
    /// Holds no values in this stub, unlike Unity's x, y, z and w, so rotations are copied but
    /// carry nothing.
    /// </summary>
    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : default;
        }
    }

    public class WheelCollider : Component
    {
        public float suspensionDistance;
        public Vector3 center;
    }

    // Ints and floats by key; Save writes them to a file in the working folder for the next run.
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, object> values = Load();

        static Dictionary<string, object> Load()
        {
            var loaded = new Dictionary<string, object>();
            if (File.Exists(FileName))
                foreach (string[] line in File.ReadAllLines(FileName).Select(l => l.Split('\t')))
                    loaded[line[0]] = line[1] == "int" ? int.Parse(line[2], CultureInfo.InvariantCulture) : (object)float.Parse(line[2], CultureInfo.InvariantCulture);
            return loaded;
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key)
        {
            return values.TryGetValue(key, out object value) && value is float f ? f : 0f;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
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
        // There is no browser here: the address is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening " + url);
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return current; }
            set
            {
                // There is no clamping here. Unity's Slider clamps the value to
                // minValue..maxValue, 0 to 1 by default, and rounds it when wholeNumbers is set.
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public class SliderEvent
        {
            Action<float> listeners;

            public void AddListener(Action<float> call)
            {
                listeners += call;
            }

            public void Invoke(float value)
            {
                listeners?.Invoke(value);
            }
        }
    }

    public class Text : Component
    {
        public string text;
    }
}
