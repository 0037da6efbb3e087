/*
 * Stand-in for the UnityEngine API that the game's scripts call: objects, components and the
 * hierarchy, with the life-cycle messages found by name. Not Unity: only the members the scripts
 * use, behaving as ../shared/DESIGN.md says. The player loop and the text screen are in Player.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b) return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && !this; }
        public override int GetHashCode() { return base.GetHashCode(); }

        // The destroyed object stays until the end of the frame.
        public static void Destroy(Object o) { Player.destroyQueue.Add(o); }
        public static void DestroyImmediate(Object o) { Player.DestroyNow(o); }
        /// <summary>
        /// Does nothing here; in Unity it keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Only a GameObject can be copied here and other objects fail the cast, where Unity
            // also clones a component's object and returns the copied component; the copy keeps
            // the name, without Unity's "(Clone)" suffix.
            var copy = Copy((GameObject)original, map, null);
            foreach (var c in map.Values.OfType<MonoBehaviour>().ToArray()) Remap(c, map);
            copy.Refresh();
            return copy;
        }

        static GameObject Copy(GameObject s, Dictionary<object, object> map, Transform parent)
        {
            var g = new GameObject(s.name);
            g._active = s.activeSelf;
            g.transform.SetParent(parent);
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localScale = s.transform.localScale;
            g.transform.localRotation = s.transform.localRotation;
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (var c in s.components.Skip(1))
            {
                var n = (Component)c.MemberwiseClone();
                n.gameObject = g;
                if (n is MonoBehaviour m) { m.awoken = m.onEnabled = m.started = false; m.routines = new List<Coroutine>(); Player.behaviours.Add(m); }
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var t in s.transform.children) Copy(t.gameObject, map, g.transform);
            return g;
        }

        // Fields that point inside the copied tree point at the copies (ItemRank's texts).
        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v != null && map.TryGetValue(v, out var m)) f.SetValue(c, m);
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool _active = true;
        internal bool inScene = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Player.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && _active && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Refresh();
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// Inactive children and their components are included here, whereas Unity's call without
        /// arguments skips inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m) { Player.behaviours.Add(m); m.Refresh(); }
            return c;
        }

        // Calls the named method on every script of this object, as an animation event does.
        public void SendMessage(string methodName)
        {
            // A name no script defines is ignored silently, while Unity's default option requires
            // a receiver and logs an error.
            foreach (var m in components.OfType<MonoBehaviour>().ToArray()) m.Send(methodName);
        }

        // Sends Awake, OnEnable and OnDisable where this subtree's state has changed.
        internal void Refresh()
        {
            foreach (var m in components.OfType<MonoBehaviour>().ToArray()) m.Refresh();
            foreach (var t in transform.children.ToArray()) t.gameObject.Refresh();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return _parent; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        // Rotation is left out of positions.
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set { localPosition = _parent == null ? value : Vector3.Scale(value - _parent.position, Vector3.Inverse(_parent.lossyScale)); }
        }

        /// <summary>
        /// The local position is kept, so the world position may move, while Unity's SetParent
        /// keeps the world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            gameObject.Refresh();
        }

        /// <summary>
        /// Euler angles are only added up, while Unity turns the transform by a rotation about its
        /// own axes.
        /// </summary>
        public void Rotate(Vector3 eulers) { localRotation.eulerAngles += eulers; }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; if (this is MonoBehaviour m) m.Refresh(); }
        }

        public bool isActiveAndEnabled { get { return _enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal float until;
        internal int frame;
        internal bool endOfFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;
        internal List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { routine = routine };
            routines.Add(co);
            Step(co);
            return co;
        }

        internal void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { routines.Remove(co); return; }
            }
            catch (Exception e) { Console.Error.WriteLine(e); routines.Remove(co); return; }
            var y = co.routine.Current;
            co.frame = Player.frameCount;
            co.until = y is WaitForSeconds w ? Time.time + w.seconds : 0;
            co.endOfFrame = y is WaitForEndOfFrame;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
                methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return m;
        }

        // A message is a method found by name; an exception in it is logged and play goes on.
        internal void Send(string name)
        {
            var m = Find(GetType(), name);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal void Refresh()
        {
            if (!awoken && !destroyed && gameObject.activeInHierarchy) { awoken = true; Send("Awake"); }
            // Any disable, including enabled set to false, drops the coroutines here; Unity stops
            // them when the object is deactivated but keeps them running when only the script is
            // disabled.
            if (isActiveAndEnabled && !onEnabled) { onEnabled = true; Send("OnEnable"); }
            else if (!isActiveAndEnabled && onEnabled) { onEnabled = false; routines.Clear(); Send("OnDisable"); }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
