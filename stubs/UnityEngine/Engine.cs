// A plain stand-in for the Unity engine, not Unity itself: objects, components, behaviours with
// Start, Update and coroutines, a transform hierarchy that carries translation only, and Host,
// which does the host's part: it presses keys and runs frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.AI { }
namespace UnityEngine.Audio { }

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Passing a component throws an invalid cast here, where Unity removes just that
            // component; Unity also waits until the end of the frame to destroy, while this acts
            // at once.
            var gameObject = (GameObject)obj;
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
                behaviour.Call("OnDestroy");
            GameObject.all.Remove(gameObject);
            gameObject.transform.SetParent(null);
            gameObject.SetActive(false);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any string may be set here, while Unity throws when the tag is not defined in its tag
        /// list.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (var child in transform.children)
                child.gameObject.SetActiveRecursively(state);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Calls the named method, private too, on every behaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no behaviour has passes silently here, while Unity's default
            // RequireReceiver option logs an error.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 translation, Space relativeTo) => position += translation;
    }

    public class MonoBehaviour : Behaviour
    {
        private readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal bool started;

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName), methodName);

        public void StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        /// <summary>Runs the first step at once; the rest resume after Update.</summary>
        private void StartCoroutine(IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine(routine) { methodName = methodName };
            if (coroutine.Step())
                coroutines.Add(coroutine);
        }

        /// <summary>Stops the coroutines started by this method's name.</summary>
        public void StopCoroutine(string methodName) => coroutines.RemoveAll(c => c.methodName == methodName);

        internal object Call(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }

        internal void ResumeCoroutines()
        {
            foreach (var coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && coroutine.Due && !coroutine.Step())
                    coroutines.Remove(coroutine);
        }
    }

    internal class Coroutine
    {
        private readonly IEnumerator routine;
        internal string methodName;
        private int frame;
        private double resumeAt;

        public Coroutine(IEnumerator routine) => this.routine = routine;

        public bool Due => Time.frameCount > frame && Time.clock >= resumeAt;

        public bool Step()
        {
            if (!routine.MoveNext())
                return false;
            frame = Time.frameCount;
            resumeAt = routine.Current is WaitForSeconds wait ? Time.clock + wait.seconds : 0;
            return true;
        }
    }

    /// <summary>The host's side: what the editor's player would do.</summary>
    public static class Host
    {
        /// <summary>The key goes down in the next frame.</summary>
        public static void Press(string key) => Input.pending.Add(key);

        public static void RunFrame(float seconds)
        {
            Input.down = Input.pending;
            Input.pending = new HashSet<string>();
            Time.Advance(seconds);
            // Coroutines of disabled behaviours and of inactive objects only wait here; Unity
            // keeps running a disabled behaviour's coroutines and stops those of a deactivated
            // object.
            var behaviours = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours)
                behaviour.Call("Update");
            foreach (var behaviour in behaviours)
                behaviour.ResumeCoroutines();
        }
    }
}
