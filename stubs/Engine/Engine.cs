// Plain stand-in for the Unity engine (not the engine itself): the messages, the frame loop, coroutines,
// deferred destroys and Instantiate's cloning, driven by the start and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Game time a frame takes.</summary>
        public const float step = 0.1f;
        public static float time;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> destroyQueue = new List<Object>();
        static List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
        }

        /// <summary>True while a coroutine waits for a web request.</summary>
        public static bool waiting { get { return routines.Any(r => r.wait is WWW); } }

        /// <summary>Starts, updates, resumes coroutines, then runs the end of the frame and the destroys.</summary>
        public static void Frame()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in behaviours.ToArray())
                if (b.started && b.gameObject.activeInHierarchy)
                    Call(b, "Update");
            Run(r => !(r.wait is WaitForEndOfFrame));
            Run(r => r.wait is WaitForEndOfFrame);
            DestroyQueued();
            time += step;
        }

        /// <summary>Destroys the scene and forgets the prefabs and the loaded PlayerPrefs, as at a new start.</summary>
        public static void Clear()
        {
            destroyQueue.AddRange(objects.Where(o => o.transform.parent is null && !o.asset));
            DestroyQueued();
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            Resources.prefabs.Clear();
            PlayerPrefs.prefs = null;
            time = 0;
        }

        /// <summary>Messages are found by name, private ones and a base class's included.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null)
                    continue;
                // Unlike Unity, which runs an IEnumerator Start as a coroutine, this stub invokes
                // such a message and drops the enumerator, so its body never runs.
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
                return;
            }
        }

        internal static void Wake(Component c)
        {
            var b = c as MonoBehaviour;
            if (b is null)
                return;
            if (!b.awake)
            {
                b.awake = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
            Call(b, "OnEnable");
        }

        internal static void Notify(GameObject go, bool enable)
        {
            foreach (var c in go.components.ToArray())
                if (enable)
                    Wake(c);
                else if (c is MonoBehaviour && ((MonoBehaviour)c).awake)
                    Call((MonoBehaviour)c, "OnDisable");
            foreach (var t in go.transform.children.ToArray())
                if (t.gameObject.activeSelf)
                    Notify(t.gameObject, enable);
        }

        /// <summary>The object and all its descendants, depth first.</summary>
        internal static List<GameObject> Hierarchy(Transform root)
        {
            var all = new List<GameObject> { root.gameObject };
            foreach (var t in root.children)
                all.AddRange(Hierarchy(t));
            return all;
        }

        internal static void Resume(Routine r)
        {
            try
            {
                if (r.owner.destroyed || !r.body.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            r.wait = r.body.Current;
            var seconds = r.wait as WaitForSeconds;
            if (seconds != null)
                r.until = time + seconds.seconds;
            routines.Add(r);
        }

        static void Run(Func<Routine, bool> due)
        {
            foreach (var r in routines.ToArray())
            {
                var www = r.wait as WWW;
                if (due(r) && (www != null ? www.isDone : time >= r.until))
                {
                    routines.Remove(r);
                    Resume(r);
                }
            }
        }

        static void DestroyQueued()
        {
            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            var gone = new List<GameObject>();
            foreach (var o in queue)
                if (o is GameObject && !o.destroyed)
                    gone.AddRange(Hierarchy(((GameObject)o).transform).Except(gone));
                else
                    o.destroyed = true;
            foreach (var go in gone)
                foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awake))
                {
                    if (go.activeInHierarchy)
                        Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
            foreach (var go in gone)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
                if (!(go.transform.parent is null))
                    go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>
        /// Clones the original's whole hierarchy with its components' public fields. References into the
        /// hierarchy point at the clones, lists and arrays are new, events and delegates are not copied.
        /// </summary>
        internal static T Clone<T>(T original) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (var go in Hierarchy(root.transform))
            {
                var copy = new GameObject(go == root ? go.name + "(Clone)" : go.name) { activeSelf = go.activeSelf };
                map[go] = copy;
                map[go.transform] = copy.transform;
                if (go != root)
                    copy.transform.SetParent((Transform)map[go.transform.parent]);
                foreach (var c in go.components.Skip(1))
                    map[c] = copy.Attach(c.GetType());
            }
            foreach (var pair in map.ToArray())
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            var clone = (GameObject)map[root];
            if (clone.activeInHierarchy)
                Notify(clone, true);
            return (T)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Only public fields are copied; Unity's Instantiate also copies private fields marked
            // SerializeField.
            foreach (var f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var v = f.GetValue(from);
                // Unity copies a UnityEvent's persistent listeners into the clone; this stub
                // leaves every event and delegate field as the new component's constructor set it.
                if (v is Events.UnityEvent || v is Delegate)
                    continue;
                if (typeof(IList).IsAssignableFrom(f.FieldType))
                {
                    var items = ((IEnumerable)v ?? new object[0]).Cast<object>().Select(i => Remap(i, map)).ToArray();
                    var list = (IList)(f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), items.Length) : Activator.CreateInstance(f.FieldType));
                    for (int i = 0; i < items.Length; i++)
                        if (f.FieldType.IsArray)
                            list[i] = items[i];
                        else
                            list.Add(items[i]);
                    v = list;
                }
                // Any other object outside the hierarchy is shared, so a serializable class
                // instance is the same object in prefab and clone, unlike Unity, which copies it.
                f.SetValue(to, Remap(v, map));
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object m;
            return v != null && map.TryGetValue(v, out m) ? m : v;
        }
    }
}
