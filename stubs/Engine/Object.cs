// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string nm;
        internal bool destroyed, dying;
        public virtual string name { get => nm; set => nm = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        // Immediate: OnDisable then OnDestroy (where Awake ran), then detached from its parent.
        public static void Destroy(Object obj)
        {
            if (Dead(obj) || obj.dying) return;
            obj.dying = true;
            // Only a GameObject is torn down here; a Component passed in is just marked dying and
            // stays attached and non-null, whereas Unity removes that component from its object.
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                g.Collect(all);
                foreach (GameObject x in all)
                    foreach (Component c in x.comps.ToArray()) (c as MonoBehaviour)?.Die();
                foreach (GameObject x in all) { x.destroyed = true; foreach (Component c in x.comps) c.destroyed = true; Host.objs.Remove(x); }
                foreach (GameObject x in all)
                    if (x.transform.p is { destroyed: false } p) { p.kids.Remove(x.transform); x.transform.p = null; }
            }
        }

        public static void DestroyObject(Object obj) => Destroy(obj);
        public static void DontDestroyOnLoad(Object target) { } // scenes are never unloaded here

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, true, position, rotation);

        // Deep copy of the tree: names, active flags, transforms, components and their public / [SerializeField]
        // fields (every field for engine types), references into the tree remapped to the copies. The copy is a
        // scene object; Awake / OnEnable run on it once it is built.
        static T Clone<T>(T o, Transform parent, bool place, Vector3 pos, Quaternion rot) where T : Object
        {
            if (Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = o as GameObject ?? (o as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && c is not Transform) CopyFields(c, (Component)kv.Value, map);
            if (parent is not null) root.transform.SetParent(parent, false);
            if (place) { root.transform.position = pos; root.transform.rotation = rot; }
            foreach (GameObject g in map.Values.OfType<GameObject>()) { g.asset = false; Host.objs.Add(g); }
            Host.Refresh(root);
            return (T)map[o];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            // The copy keeps the source's name; Unity names an instantiated root "name(Clone)".
            var g = new GameObject(s.name, true) { active = s.active };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.CopyFrom(s.transform);
            foreach (Component c in s.comps)
                if (c is not Transform)
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = g;
                    g.comps.Add(n);
                    map[c] = n;
                }
            foreach (Transform k in s.transform.kids)
            {
                Transform t = CopyTree(k.gameObject, map).transform;
                t.p = g.transform;
                g.transform.kids.Add(t);
            }
            return g;
        }

        static void CopyFields(Component s, Component d, Dictionary<object, object> map)
        {
            for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(d, Remap(f.GetValue(s), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
            // Unity's Instantiate copies a UnityEvent's persistent listeners; this stub gives the
            // copy an empty one.
            if (v is UnityEngine.Events.UnityEvent) return Activator.CreateInstance(v.GetType(), true); // fresh, empty
            // Other values, lists and plain class instances included, are shared with the original
            // here, whereas Unity's Instantiate serializes them and gives the copy its own.
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal bool active = true, asset;
        internal readonly List<Component> comps = new List<Component>();

        public GameObject(string name = "New Game Object") : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            // Every object gets a RectTransform here; a new GameObject in Unity gets a plain
            // Transform.
            transform = new RectTransform { go = this };
            comps.Add(transform);
            if (!asset) Host.objs.Add(this);
        }

        // Not in the scene (Resources' prefabs): never found, no messages; Instantiate makes scene copies.
        internal static GameObject NewAsset(string name) => new GameObject(name, true);

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.p is null || transform.p.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Host.Refresh(this);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        // Calls the method (public or not, no or one parameter) on every script of an active object.
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            // A message that no script handles passes silently here; Unity's default
            // RequireReceiver option logs an error.
            foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>().ToArray()) Host.Call(m, methodName, value, true);
        }

        // Active scene objects only; "A/B" is a path from a root object.
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject g in Host.objs.ToArray())
            {
                if (g.name != path[0] || !g.activeInHierarchy || path.Length > 1 && g.transform.p is not null) continue;
                Transform t = g.transform;
                for (int i = 1; i < path.Length && t is not null; i++) t = t.kids.Find(k => k.name == path[i] && k.gameObject.active);
                if (t is not null) return t.gameObject;
            }
            return null;
        }

        internal void Collect(List<GameObject> all)
        {
            all.Add(this);
            foreach (Transform k in transform.kids) k.gameObject.Collect(all);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started, live; // live: OnEnable ran and OnDisable has not

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            c.Advance();
            if (!c.done) Host.cos.Add(c);
            return c;
        }

        /// <summary>
        /// Internal in this stub; Unity's StopAllCoroutines is public.
        /// </summary>
        internal void StopAllCoroutines() { foreach (Coroutine c in Host.cos) if (c.owner == this) c.done = true; }

        // Brings the messages in line with the object's state: Awake on first activation, OnEnable / OnDisable.
        internal void Refresh()
        {
            if (dying || go is null || go.asset) return;
            if (!awoken && go.activeInHierarchy) { awoken = true; Host.Call(this, "Awake"); }
            bool on = go.activeInHierarchy;
            if (on && !live) { live = true; Host.Call(this, "OnEnable"); }
            else if (!on && live)
            {
                live = false;
                StopAllCoroutines();
                Host.Call(this, "OnDisable");
            }
        }

        internal void Die()
        {
            dying = true;
            if (live) { live = false; Host.Call(this, "OnDisable"); }
            StopAllCoroutines();
            if (awoken) { awoken = false; Host.Call(this, "OnDestroy"); }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            Host.Call(o, "Awake");
            Host.Call(o, "OnEnable");
            return o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    /// <summary>
    /// The header text is dropped in this stub; Unity's HeaderAttribute keeps it in its header
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }

    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
