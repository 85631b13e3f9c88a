// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.SceneManagement): a plain tree of objects that lets the game's scripts run without
// Unity. It renders nothing; the host program builds each scene and calls Awake, Start and Update.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization.Json;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>()
        {
            return SceneManager.roots.SelectMany(root => root.GetComponentsInChildren<T>()).FirstOrDefault();
        }

        /// <summary>
        /// Only a GameObject is accepted here, and a component throws InvalidCastException; Unity
        /// also takes a component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        /// <summary>
        /// No Awake runs on the copy here; Unity calls Awake on the active scripts of an
        /// instantiated object at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            return original.Copy(null);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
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

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Like Unity, inactive objects and their children are left out.
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeSelf)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        // Calls the named method, public or not, on every script of this object.
        public void SendMessage(string methodName)
        {
            // A method that no component has is skipped silently here, while Unity by default logs
            // an error when a message finds no receiver.
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                try
                {
                    method?.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        public void BroadcastMessage(string methodName)
        {
            if (activeSelf)
            {
                SendMessage(methodName);
                foreach (Transform child in transform.children.ToArray())
                {
                    child.gameObject.BroadcastMessage(methodName);
                }
            }
        }

        /// <summary>
        /// MemberwiseClone copies fields as they are, so a copied script still points at the
        /// original's objects; Unity redirects references inside the copied hierarchy to their
        /// copies.
        /// </summary>
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.activeSelf = activeSelf;
            copy.transform.SetParent(parent);
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Finds a child, active or not, by a path of names such as "a/b".
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string childName in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(child => child.name == childName);
            }
            return found;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (parent == null)
            {
                SceneManager.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent == null)
            {
                SceneManager.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    // Plays nothing: it records the last clip that would play.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public string lastPlayed { get; private set; }

        public void Play() => lastPlayed = clip?.name;
        public void PlayOneShot(AudioClip oneShot) => lastPlayed = oneShot?.name;
    }

    public class Animation : Component
    {
        public string lastPlayed { get; private set; }

        public void Play(string animation) => lastPlayed = animation;
    }

    public static class Resources
    {
        // A TextAsset is read from the Resources folder beside the build output; art and sound are
        // blank placeholders named after their path.
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Unlike Unity, which returns null for a missing asset, any path that is not a
            // TextAsset gives a new placeholder, and a missing folder throws
            // DirectoryNotFoundException.
            if (systemTypeInstance == typeof(TextAsset))
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
                string file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
                return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
            }
            Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance);
            placeholder.name = path;
            return placeholder;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// DataContractJsonSerializer fills every field of a [Serializable] type, private ones too,
        /// with or without SerializeField; Unity's JsonUtility fills only public and SerializeField
        /// fields.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public enum RuntimePlatform { LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // Ends the game: every object is dropped.
        public static void Quit() => SceneManager.roots.Clear();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color32 color;
    }

    public class Image : Component
    {
        public Color32 color = new Color32(255, 255, 255, 255);
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<Action> calls = new List<Action>();

            public void AddListener(Action call) => calls.Add(call);

            public void Invoke()
            {
                foreach (Action call in calls.ToArray())
                {
                    call();
                }
            }
        }

        internal override Component Clone()
        {
            Button clone = (Button)base.Clone();
            clone.onClick = new ButtonClickedEvent();
            return clone;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        public EventSystem()
        {
            current = this;
        }

        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => SceneManager.roots.Where(root => !root.kept).ToArray();
    }

    public static class SceneManager
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static Scene active;

        public static Scene GetActiveScene() => active;

        // Makes the named scene the active one at once and drops every object that is not kept.
        public static void LoadScene(string sceneName)
        {
            // Unity finishes LoadScene in the next frame and creates the scene's objects; here
            // nothing is created.
            roots.RemoveAll(root => !root.kept);
            active.name = sceneName;
        }
    }
}
