// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): not the engine, only what the game's scripts, the Host and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed, dying;

        public virtual string name { get; set; } = "";

        internal virtual bool Alive { get { return !destroyed; } }

        // A destroyed object compares equal to null and is false as a bool, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj)
        {
            obj.dying = true;
            Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of the target's hierarchy as kept; Unity keeps only root objects and
            // warns when given a child.
            go.transform.Root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).FirstOrDefault(c => type.IsInstanceOfType(c) && c.Alive);
        }

        public static GameObject Instantiate(GameObject original) { return Engine.Clone(original, null); }

        public static GameObject Instantiate(GameObject original, Transform parent) { return Engine.Clone(original, parent); }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // The rotation is ignored, unlike Unity, which applies it.
            GameObject clone = Engine.Clone(original, parent);
            clone.transform.position = position;
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, kept;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here; in Unity a new GameObject gets a plain
            // Transform.
            transform = new RectTransform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool IsAsset { get { return transform.Root.gameObject.asset; } }
        internal bool Dying { get { return dying || (transform.parent != null && transform.parent.gameObject.Dying); } }

        public void SetActive(bool value)
        {
            active = value;
            Engine.Awaken(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Engine.SetDefaults(c, 0);
            Attach(c);
            Engine.Awaken(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>
        /// Inactive children are included here; Unity's parameterless GetComponentsInChildren and
        /// GetComponentInChildren skip inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() { return Hierarchy().SelectMany(go => go.components.OfType<T>()).ToArray(); }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject go in child.gameObject.Hierarchy())
                    yield return go;
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity also takes a slash-separated path.
            return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            // An unused tag gives null here; Unity throws when the tag is not defined.
            return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override bool Alive { get { return !destroyed && (object)gameObject != null && gameObject.Alive; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        internal Transform Root { get { return parent == null ? this : parent.Root; } }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
                parent.children.Remove(this);
            // Keeps localPosition, so the world position moves; Unity's SetParent keeps the world
            // position by default.
            parent = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            Engine.Awaken(gameObject);
        }

        Vector3 LossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.LossyScale, localScale); } }

        // World position with scale and no rotation: a plain value, as nothing is rendered.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.LossyScale, localPosition); }
            set
            {
                if (parent == null)
                    localPosition = value;
                else
                {
                    Vector3 s = parent.LossyScale, d = value - parent.position;
                    localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
                }
            }
        }
    }

    public class RectTransform : Transform { }
}
