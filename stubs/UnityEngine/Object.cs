// Stand-in for the Unity engine: objects, components, behaviours and their messages, coroutines, transforms.
// Only what the game's scripts and the start call; no rendering, no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static GameObject Instantiate(GameObject original) => GameObject.Clone(original);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = GameObject.Clone(original);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        /// <summary>
        /// Destroys at once here, children first, with OnDestroy sent before the flag is set,
        /// unlike Unity, which delays destruction until after the current frame's updates.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (obj.destroyed) return;
            foreach (Transform child in obj.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>()) MonoBehaviour.Send(behaviour, "OnDestroy");
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            obj.transform.parent?.children.Remove(obj.transform);
            GameObject.all.Remove(obj);
        }

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        // The active objects' components of a type, in the loaded scene and those kept across loads.
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }
#pragma warning restore 660, 661

    public class GameObject : Object
    {
        // The objects of the loaded scene and those kept across loads; objects made with no scene loaded are assets.
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (SceneManager.GetActiveScene().buildIndex >= 0) all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only flips the flag in this stub, unlike Unity, which also sends OnEnable or OnDisable
        /// to the object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        // Copies the hierarchy and its components; references into the original's hierarchy point into the copy's.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, copies);
            clone.name = original.name + "(Clone)";
            foreach (Component component in copies.Values.OfType<Component>())
                foreach (FieldInfo field in Fields(component.GetType()))
                    if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object copy)) field.SetValue(component, copy);
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject clone = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copies[original] = clone;
            copies[original.transform] = clone.transform;
            clone.transform.parent = parent;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => !(c is Transform))) {
                Component copy = clone.Add((Component)Activator.CreateInstance(component.GetType()));
                foreach (FieldInfo field in Fields(component.GetType())) field.SetValue(copy, field.GetValue(component));
                copies[component] = copy;
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, clone.transform, copies);
            return clone;
        }

        // A component's own fields, from its class down to Component, but the engine's state of a MonoBehaviour.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(Component); type = type.BaseType)
                if (type != typeof(MonoBehaviour))
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        yield return field;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public float until;
            public bool realtime, done;
        }

        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        bool started;

        public static void print(object message) => Debug.Log(message);

        public void StartCoroutine(string methodName) => Run(new Routine { owner = this, name = methodName, body = (IEnumerator)Method(GetType(), methodName).Invoke(this, null) });

        public void StartCoroutine(IEnumerator routine) => Run(new Routine { owner = this, body = routine });

        public void StopCoroutine(string methodName) => routines.ForEach(r => r.done |= r.owner == this && r.name == methodName);

        static void Run(Routine routine)
        {
            routines.Add(routine);
            Step(routine);
        }

        // Runs a coroutine up to its next yield and notes what it waits for.
        static void Step(Routine r)
        {
            if (!r.body.MoveNext()) {
                r.done = true;
                return;
            }
            r.frame = Time.frameCount + 1;
            r.realtime = r.body.Current is WaitForSecondsRealtime;
            r.until = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds
                    : r.body.Current is WaitForSecondsRealtime realtimeWait ? Time.unscaledTime + realtimeWait.seconds : 0f;
        }

        internal static void RunCoroutines()
        {
            foreach (Routine r in routines.ToArray()) {
                // A coroutine ends here only when its owner is destroyed or it is stopped, unlike
                // Unity, which also stops it when the object is deactivated.
                if (r.owner.destroyed) r.done = true;
                if (!r.done && Time.frameCount >= r.frame && (r.realtime ? Time.unscaledTime : Time.time) >= r.until) Step(r);
            }
            routines.RemoveAll(r => r.done);
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method;
        }

        // Calls a message by name on a behaviour that has it, whatever its access.
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args) => Method(behaviour.GetType(), message)?.Invoke(behaviour, args);

        // Sends a message to every started, enabled behaviour of an active object; Start goes first, once.
        internal static void SendAll(string message, params object[] args)
        {
            // Start is the first message a behaviour gets here and no Awake is sent, unlike Unity,
            // which calls Awake when the component is added to an active object.
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>()) {
                if (behaviour.destroyed || !behaviour.enabled || !behaviour.gameObject.activeInHierarchy) continue;
                if (!behaviour.started) {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                if (message != null) Send(behaviour, message, args);
            }
        }

        internal static void Reset() => routines.Clear();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position {
            // Ignores the parents' scale here, unlike Unity, where the world position also scales
            // the local position by every parent's scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        // Keeps the world position and rotation.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        /// <summary>
        /// Setting forward uses FromToRotation here, which can leave a different roll than Unity,
        /// which sets the rotation to LookRotation of the value.
        /// </summary>
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.FromToRotation(Vector3.forward, value); }
    }
}
