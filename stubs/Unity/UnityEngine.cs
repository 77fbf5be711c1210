/*
 * Stand-in for the Unity engine (not Unity's code): the scene of GameObjects and their components,
 * coroutines run one step a frame, PlayerPrefs kept in memory, and AndroidJavaObject reaching the
 * plugin stand-ins of this library by their Java class name. The player stands in for an Android
 * device. Player.RunUntil is the stand-in's own: it runs frames for the example and the tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Destruction is done at once here: the GameObject leaves the scene, its children are
        /// destroyed, then each component's OnDestroy runs during this call, where Unity defers it
        /// to the end of the frame; a Component passed in is ignored, where Unity removes that
        /// component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null || go.destroyed) return;
            go.destroyed = true;
            Player.scene.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (Component component in go.components)
            {
                MethodInfo onDestroy = component.GetType().GetMethod("OnDestroy", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (onDestroy != null) onDestroy.Invoke(component, null);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Player.scene)
            {
                foreach (Component component in go.components)
                {
                    if (component is T found) return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Player.scene.Add(this);
        }

        public Transform transform { get; private set; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            return Player.scene.FirstOrDefault(go => go.name == name);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (method == null) continue;
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
                received = true;
            }
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (_parent != null) _parent.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Player.Start(this, routine);
        }
    }

    /// <summary>
    /// The frame loop: coroutines, and plugin replies that arrive on a later frame.
    /// </summary>
    public static class Player
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static List<Action> later = new List<Action>();

        internal static void Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
        }

        /// <summary>
        /// Runs the action on the next frame, as a native plugin's UnitySendMessage arrives.
        /// </summary>
        internal static void Later(Action action)
        {
            later.Add(action);
        }

        internal static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Later(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go != null) go.SendMessage(methodName, message);
            });
        }

        /// <summary>
        /// One frame: the replies queued before it, then one step of each waiting coroutine. An
        /// exception is logged and the frame goes on, as in the player.
        /// </summary>
        private static void Frame()
        {
            List<Action> actions = later;
            later = new List<Action>();
            foreach (Action action in actions) Run(action);
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in routines.ToArray())
            {
                WWW www = routine.Value.Current as WWW;
                if (www != null && !www.isDone) continue;
                bool alive = false;
                if (!routine.Key.gameObject.destroyed) Run(() => alive = routine.Value.MoveNext());
                if (!alive) routines.Remove(routine);
            }
        }

        /// <summary>
        /// Runs frames until the condition holds (true) or the seconds pass (false).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, double seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds) return false;
                Frame();
                Thread.Sleep(2);
            }
            return true;
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log(e is TargetInvocationException ? e.InnerException : e);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always Android on any machine, so code branching on the platform takes its Android
            // path.
            get { return RuntimePlatform.Android; }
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

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for the process only, where Unity writes them to disk; nothing survives a
        /// restart.
        /// </summary>
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }
    }

    /// <summary>
    /// The Java side of a plugin: the class of this library whose full C# name is the Java class name.
    /// </summary>
    public class AndroidJavaObject
    {
        private readonly object instance;

        public AndroidJavaObject(string className)
        {
            // The Java class name is looked up as a C# type in the loaded assemblies and no Java
            // runs; an unknown name throws InvalidOperationException from First.
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
            instance = Activator.CreateInstance(type);
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // The first method matching the name and argument count is taken, without converting
            // arguments to Java types as Unity does.
            MethodInfo method = instance.GetType().GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            return (T)method.Invoke(instance, args);
        }
    }
}
