// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI). It holds only the members that the
// scripts call, and the part of the engine that they rely on without calling it: the lifecycle
// messages, frames, coroutines, scene loading and trigger messages. Nothing is drawn, played or
// simulated; the host program drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object leaves its scene at once, and its behaviours get OnDisable.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.Remove();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Refresh(this);
            return component;
        }

        /// <summary>
        /// Calls the method, private or public, on each component of this object that has it.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (Component component in components.ToArray())
            {
                Engine.Call(component, method, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal void Remove()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            Engine.Refresh(this);
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Remove();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform value)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
            Engine.Refresh(gameObject);
        }
    }

    public class MonoBehaviour : Component
    {
        bool is_enabled = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get { return is_enabled; }
            set { is_enabled = value; Engine.Refresh(gameObject); }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(new Coroutine { owner = this, routine = routine });
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(c => c.owner == this);
        }
    }

    class Coroutine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public Func<bool> ready;
    }

    /// <summary>
    /// The host's side of the engine: it registers a builder for each build index, loads scenes and
    /// runs frames, and sends the scripts the engine's messages.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int pending_level = -1;
        internal static AsyncOperation pending_operation;
        static float time;
        static int frame;
        static bool loading;

        /// <summary>
        /// Destroys every object of the current scene and builds the scene at that index. Awake and
        /// OnEnable come after the builder, when the scene's fields are wired.
        /// </summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject root in Roots())
            {
                root.Remove();
            }
            pending_level = -1;
            Application.loadedLevel = index;
            loading = true;
            scenes[index]();
            loading = false;
            foreach (GameObject root in Roots())
            {
                Refresh(root);
            }
            if (pending_operation != null)
            {
                pending_operation.isDone = true;
            }
            pending_operation = null;
            Console.WriteLine("LoadLevel " + index);
        }

        /// <summary>
        /// Runs one frame: Start where it is due, Update, the coroutines, then a pending scene load.
        /// Returns whether the frame loaded a scene.
        /// </summary>
        public static bool Frame(float length)
        {
            frame++;
            Time.deltaTime = length * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    if (Call(behaviour, "Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.live && behaviour.started)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutines.Contains(coroutine) && coroutine.ready())
                {
                    Step(coroutine);
                }
            }
            if (pending_level < 0)
            {
                return false;
            }
            LoadScene(pending_level);
            return true;
        }

        public static GameObject[] Roots()
        {
            return objects.Where(o => o.transform.parent == null).ToArray();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Sends Awake the first time an object is active in the hierarchy, and OnEnable or OnDisable
        /// when a behaviour starts or stops being both enabled and active, down the hierarchy.
        /// </summary>
        internal static void Refresh(GameObject target)
        {
            if (loading)
            {
                return;
            }
            bool active = target.activeInHierarchy;
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                if (behaviour.live != (active && behaviour.enabled))
                {
                    behaviour.live = !behaviour.live;
                    Call(behaviour, behaviour.live ? "OnEnable" : "OnDisable");
                }
            }
            for (int i = 0; i < target.transform.childCount; i++)
            {
                Refresh(target.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Calls a script's method by name, as the engine does; an error is written and the frame goes on.
        /// </summary>
        internal static object Call(Component target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return info?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return null;
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield, and sets when it goes on: the next frame after null, once
        /// that much scaled time has passed after a WaitForSeconds, once done after an AsyncOperation.
        /// </summary>
        internal static void Step(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            if (!coroutine.routine.MoveNext())
            {
                return;
            }
            AsyncOperation operation = coroutine.routine.Current as AsyncOperation;
            int at_frame = frame;
            float at_time = time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
            coroutine.ready = () => operation != null ? operation.isDone : frame > at_frame && time >= at_time;
            coroutines.Add(coroutine);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>
        /// The load takes effect at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine.pending_level = index;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            LoadLevel(index);
            return Engine.pending_operation = new AsyncOperation();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Quit");
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    /// <summary>
    /// Saved values, kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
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

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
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

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public class Camera : Component
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }
    }

    public class AudioSource : Component
    {
        public bool mute;
        public bool loop;
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
        }
    }

    public class Text : Component
    {
        public string text;
    }
}
