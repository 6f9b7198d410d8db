// Stand-in for the Unity engine: the base object, game objects and components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, unlike Unity, whose objects print as the name followed by the type
        /// in parentheses.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Copies a game object (or the object of a component) with its children and components.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a game object nor a component comes back as the same
            // instance here, unlike Unity, which makes a copy of other objects such as scriptable
            // objects.
            if (source == null) return original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneInto(map, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>()) c.RemapReferences(map);
            copy.name = source.name + "(Clone)";
            copy.AwakeAll();
            return original is Component ? map[original] : copy;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);

        /// <summary>Removes the object at the end of the frame, or t seconds later.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj) Host.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        internal virtual void DestroyNow() { destroyed = true; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool activeSelf = true;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) AwakeAll();
        }

        public T GetComponent<T>() where T : class =>
            components.FirstOrDefault(c => !c.destroyed && c is T) as T;

        public T[] GetComponents<T>() where T : class => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy) return null;
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                found ??= child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (activeInHierarchy) Host.Awake(c);
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        internal void AwakeAll()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray()) Host.Awake(c);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.AwakeAll();
        }

        /// <summary>Finds an active object by name, or by a "Parent/Child/..." path.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Host.Live())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.transform.parent != null) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined finds nothing and gives null in this stub, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// Any string counts as a tag here, so an undefined tag gives an empty array, unlike Unity,
        /// which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.Live().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();

        internal GameObject CloneInto(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = c.Clone();
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.CloneInto(map, copy.transform);
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) c.DestroyNow();
            transform.parent = null;
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject
        {
            get => owner;
            internal set => owner = value;
        }

        public Transform transform => owner.transform;

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>() where T : class => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => owner.GetComponentInChildren<T>();

        internal Component Clone()
        {
            var c = (Component)MemberwiseClone();
            c.CopyState();
            return c;
        }

        /// <summary>Gives a copy its own mutable state where a plain field copy would share it.</summary>
        internal virtual void CopyState() { }

        /// <summary>Points fields that referred into the original hierarchy at the copies.</summary>
        internal void RemapReferences(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(this) is Object o && map.TryGetValue(o, out Object copy))
                        f.SetValue(this, copy);
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            owner.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is dropped, so AddComponent never adds the required component, unlike
        /// Unity, which adds it first.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
