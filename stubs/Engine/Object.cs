// Plain stand-in for the Unity engine (not the engine itself): objects, game objects, components and
// transforms, with only the members the scripts, the start and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b) { return Alive(a) ? ReferenceEquals(a, b) : !Alive(b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        static bool Alive(Object o) { return !(o is null) && !o.destroyed; }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.objects.ToArray())
            {
                var c = go.GetComponent<T>();
                if (go.activeInHierarchy && c != null)
                    return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset;
        public bool activeSelf { get; internal set; }
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = (Transform)Attach(typeof(RectTransform));
            Engine.objects.Add(this);
        }

        /// <summary>Prefabs (assets) are never active: they get no messages and are not found.</summary>
        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent is null ? !asset : transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach(typeof(T));
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                Engine.Notify(this, value);
        }

        /// <summary>Finds a scene object by its path from a root; a numeric segment picks a child by index.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            // Unlike Unity's GameObject.Find, which returns only active objects and matches a
            // plain name at any depth, this looks for the first segment among root objects only
            // and ignores whether objects are active.
            var go = Engine.objects.FirstOrDefault(o => o.transform.parent is null && !o.asset && o.name == parts[0]);
            foreach (var part in parts.Skip(1))
            {
                if (go is null)
                    return null;
                var children = go.transform.children;
                int i;
                go = int.TryParse(part, out i) ? (i < children.Count ? children[i].gameObject : null)
                    : children.Select(t => t.gameObject).FirstOrDefault(o => o.name == part);
            }
            return go;
        }

        /// <summary>Calls the public method on this object's components, as a button's Inspector-bound OnClick does.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Only public methods are searched and the loop returns after the first receiver,
            // while Unity's SendMessage also reaches private methods and calls every MonoBehaviour
            // on the object that has one.
            foreach (var c in components.ToArray())
                foreach (var m in c.GetType().GetMethods().Where(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1)))
                {
                    var p = m.GetParameters();
                    if (p.Length == 1 && !typeof(IConvertible).IsAssignableFrom(p[0].ParameterType))
                        continue;
                    m.Invoke(c, p.Length == 0 ? null : new[] { Convert.ChangeType(value, p[0].ParameterType, CultureInfo.InvariantCulture) });
                    return;
                }
            Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parent)
            {
                var c = t.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        /// <summary>Self included, active objects only, depth first.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (var go in Engine.Hierarchy(transform))
                if (go.activeInHierarchy)
                    found.AddRange(go.components.OfType<T>());
            return found.ToArray();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        /// <summary>Runs the routine to its first yield at once.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and returns a Coroutine
            // handle; this stub starts it anyway and returns nothing.
            Engine.Resume(new Engine.Routine { owner = this, body = routine });
        }
    }

    /// <summary>Every game object's transform is a RectTransform.</summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 lossyScale { get { return parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.position + Vector3.Scale(localPosition, parent.lossyScale); }
            set
            {
                if (parent is null) { localPosition = value; return; }
                Vector3 offset = value - parent.position, scale = parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        /// <summary>Keeps the local position and scale.</summary>
        public void SetParent(Transform p)
        {
            // Unity's SetParent(parent) keeps the world position by default and adjusts the local
            // values; this keeps the local ones, so a scaled or moved parent changes where the
            // child appears.
            if (!(parent is null))
                parent.children.Remove(this);
            parent = p;
            if (!(p is null))
                p.children.Add(this);
        }

        public int GetSiblingIndex() { return parent is null ? 0 : parent.children.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            if (parent is null)
                return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>Bottom left, top left, top right, bottom right, around a centre pivot.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 c = position, h = Vector3.Scale(sizeDelta, lossyScale) * 0.5f;
            corners[0] = c + new Vector3(-h.x, -h.y);
            corners[1] = c + new Vector3(-h.x, h.y);
            corners[2] = c + new Vector3(h.x, h.y);
            corners[3] = c + new Vector3(h.x, -h.y);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>An overlay canvas: world positions are screen pixels.</summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
    }
}
