// Plain stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): only what the game, the example and the tests call. The life cycle
// (Awake, OnEnable, Start, Update, coroutines, deferred Destroy) is driven by Engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        internal virtual bool isDestroyed { get { return destroyed; } }

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.isDestroyed, bNull = ReferenceEquals(b, null) || b.isDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // Clones the object with its children and its components' field values, names it
        // NAME(Clone), places and parents it, then wakes it if it is active.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Only a GameObject original works: a component original throws InvalidCastException
            // here, where Unity clones its object and returns the copied component. The rotation
            // argument is ignored.
            GameObject clone = Clone((GameObject)(Object)original, parent);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            Engine.Activate(clone);
            return (T)(Object)clone;
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            go.transform.parent = parent;
            go.transform.position = source.transform.position;
            go.transform.localScale = source.transform.localScale;
            go.transform.eulerAngles = source.transform.eulerAngles;
            foreach (Component c in source.components)
            {
                // CloneFor copies fields shallowly, so clones share lists and keep references to
                // the original's objects, where Unity deep-copies serialized fields and remaps
                // references within the cloned hierarchy.
                go.components.Add(c.CloneFor(go));
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, go.transform);
            }
            return go;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        // Takes effect at the end of the frame, children included.
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed: a component throws InvalidCastException here,
            // where Unity removes just that component.
            Engine.destroyQueue.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelf && !isAsset && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            if (transform is T t)
            {
                return t;
            }
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Engine.Activate(this);
            }
            else if (was && !value)
            {
                // No OnDisable is called here, unlike Unity; stopping the coroutines matches
                // Unity.
                Engine.StopCoroutines(this);
            }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        // Calls the named method, of any visibility, on each component, passing value where it
        // takes one.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToList())
            {
                Engine.Call(c, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // Matches the exact name only, where Unity also accepts a path such as a/b.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool isDestroyed { get { return gameObject.destroyed; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        internal virtual Component CloneFor(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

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

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles += axis * angle;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                bool wake = value && !isEnabled && this is MonoBehaviour m && m.awoken && gameObject.activeInHierarchy;
                isEnabled = value;
                if (wake)
                {
                    Engine.Call(this, "OnEnable", null);
                }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float waitUntil;
        internal int lastFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        // Runs the routine at once up to its first yield, as Unity does; Engine resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Runs even when the object is inactive, where Unity logs an error and does not start
            // the coroutine.
            Coroutine c = new Coroutine { routine = routine };
            if (Engine.Step(c))
            {
                coroutines.Add(c);
            }
            return c;
        }

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour m = (MonoBehaviour)base.CloneFor(owner);
            m.awoken = m.started = false;
            m.coroutines = new List<Coroutine>();
            return m;
        }
    }
}
