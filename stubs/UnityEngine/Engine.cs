// Stand-in for the Unity engine's player loop, scenes and prefab cloning: not the engine. The
// Host registers scene builders and runs frames through this class; the scripts never see it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static Scene activeScene;

        /// <summary>False once Application.Quit is called: the host's loop ends.</summary>
        public static bool Running = true;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }

        /// <summary>Registers the builder of the scene with this build index and name.</summary>
        public static void AddScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>A GameObject that is an asset (a prefab): in no scene, cloned by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key) { keys.Add(key); }

        /// <summary>One frame: Start, Update, coroutines, then the pending Destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            foreach (Behaviour b in Behaviours())
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (Behaviour b in Behaviours())
                if (b.started && Runs(b))
                    Call(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (!r.owner.Alive || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.frame < Time.frameCount && Ready(r) && !Step(r))
                    routines.Remove(r);
            }
            foreach (Object o in pendingDestroy.ToList())
                DestroyNow(o);
            pendingDestroy.Clear();
            keys.Clear();
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject go in SceneObjects().Where(go => go.transform.parent == null && !go.kept).ToList())
                DestroyNow(go);
            objects.RemoveAll(go => !go.Alive || go.IsAsset);
            // Builds the new scene at once, inside this call; Unity's SceneManager.LoadScene
            // finishes the load only in the next frame, so code after the call still runs in the
            // old scene there.
            activeScene = new Scene(scenes[index].Key);
            scenes[index].Value();
            Console.WriteLine("Loaded scene " + activeScene.name);
            SceneManager.RaiseLoaded(activeScene);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => go.Alive && !go.IsAsset).ToList();
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return SceneObjects().SelectMany(go => go.components.OfType<Behaviour>()).ToList();
        }

        static bool Runs(Behaviour b)
        {
            return b.Alive && b.enabled && b.gameObject.activeInHierarchy && !b.dying && !b.gameObject.Dying;
        }

        static void Call(Component c, string method)
        {
            for (Type t = c.GetType(); t != typeof(Behaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try { m.Invoke(c, null); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                    return;
                }
            }
        }

        /// <summary>Runs Awake once on each component of an active object in a scene.</summary>
        internal static void Awaken(GameObject root)
        {
            foreach (GameObject go in root.Hierarchy().ToList())
                if (go.activeInHierarchy && !go.IsAsset)
                    foreach (Behaviour b in go.components.OfType<Behaviour>().Where(b => !b.awoken).ToList())
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body, frame = Time.frameCount };
            if (Step(r))
                routines.Add(r);
            return new Coroutine();
        }

        static bool Step(Routine r)
        {
            if (!r.body.MoveNext())
                return false;
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            if (wait != null)
                r.resumeAt = Time.time + wait.seconds;
            return true;
        }

        static bool Ready(Routine r)
        {
            WaitUntil until = r.body.Current as WaitUntil;
            // Any yield other than WaitUntil or WaitForSeconds, a yielded Coroutine or nested
            // IEnumerator included, resumes on the next frame here; Unity waits for a yielded
            // coroutine to finish.
            return until != null ? until.predicate() : Time.time >= r.resumeAt;
        }

        static void DestroyNow(Object o)
        {
            GameObject go = o as GameObject;
            if (go == null)
            {
                o.destroyed = true;
                return;
            }
            foreach (GameObject g in go.Hierarchy().ToList())
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
        }

        /// <summary>
        /// Editor defaults of serialized fields: a null string becomes "", a null List a new list
        /// and a null [Serializable] class a new instance with the same defaults.
        /// </summary>
        internal static void SetDefaults(object target, int depth)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || f.DeclaringType.Assembly == typeof(Engine).Assembly)
                    continue;
                if (t == typeof(string))
                    f.SetValue(target, "");
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(target, Activator.CreateInstance(t));
                else if (depth < 7 && t.IsClass && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly)
                {
                    object value = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t)
                        : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                    SetDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Clones a GameObject with its children and components; fields that pointed inside the
        /// original point at the matching clones. Awake runs on the clone once it is in place.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneObject(original, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component)
                    for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (f.Name != "children" && f.Name != "awoken" && f.Name != "started" && !f.Name.Contains("<parent>"))
                                f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent);
            return clone;
        }

        static GameObject CloneObject(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(original.name) { tag = original.tag, active = original.active };
            clone.asset = true;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
                CloneObject(child.gameObject, map).transform.SetParent(clone.transform);
            clone.asset = false;
            return clone;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null && map.ContainsKey(o))
                return map[o];
            if (value is Events.UnityEventBase)
                return ((Events.UnityEventBase)value).Copy();
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            // Anything else, such as an instance of a [Serializable] class or an array, is
            // returned as is, so clone and original share it; Unity copies serialized values of
            // this kind.
            return value;
        }
    }
}
