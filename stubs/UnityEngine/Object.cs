// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and
// ScriptableObject. Destroyed objects compare equal to null; lifecycle, timing and the object registry live in
// UnityStandIn.Engine; cloning is in Instantiate.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    public partial class Object
    {
        internal readonly int serial = Engine.NextId();   // creation order
        internal string objName = "";
        internal bool destroyed;

        // A component's name is its GameObject's name.
        public string name
        {
            get => this is Component c && c.go is not null ? c.go.objName : objName;
            set
            {
                if (this is Component c && c.go is not null)
                    c.go.objName = value;
                else
                    objName = value;
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? ReferenceEquals(this, o) : other is null && destroyed;
        public override int GetHashCode() => serial;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Deferred to the end of the frame (or after t seconds of scaled time).
        public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        // Marks the root of the target's hierarchy to survive scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go is not null)
                go.tr.Root.go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        // First component of the type (or a subclass) on an active scene object, in creation order.
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Engine.components)
                if (type.IsInstanceOfType(c) && !c.destroyed && Engine.IsFindable(c.go))
                    return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool dontDestroy;   // on roots: survives scene loads
        internal bool asset;         // on roots: prefab asset (no lifecycle, never found)
        internal bool dying;         // being destroyed right now
        public int layer;
        /// <summary>
        /// Any string can be stored here, unlike Unity, whose tag setter throws a UnityException
        /// for a tag that is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            objName = name;
            Engine.objects.Add(this);
            Attach(rect ? new RectTransform() : new Transform());
        }

        public Transform transform => tr;
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t is not null; t = t.parentRef)
                    if (!t.go.active)
                        return false;
                return true;
            }
        }

        internal bool IsAsset => tr.Root.go.asset;

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.RefreshTree(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default;
        }

        // The object itself, then active children depth-first.
        public T GetComponentInChildren<T>()
        {
            // The caller's own components are checked whatever its active state or its parents'
            // state, and only the children's own active flags are tested; Unity returns only
            // components found on objects active in the hierarchy, so it finds nothing under an
            // inactive object.
            foreach (Component c in components)
                if (c is T t)
                    return t;
            foreach (Transform child in tr.children)
            {
                if (!child.go.active)
                    continue;
                T found = child.go.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        internal void CollectInChildren<T>(List<T> into)
        {
            foreach (Component c in components)
                if (c is T t)
                    into.Add(t);
            foreach (Transform child in tr.children)
                if (child.go.active)
                    child.go.CollectInChildren(into);
        }

        // The whole subtree, inactive parts included (pre-order).
        internal void CollectObjects(List<GameObject> into)
        {
            into.Add(this);
            foreach (Transform child in tr.children)
                child.go.CollectObjects(into);
        }

        internal void CollectAll(List<MonoBehaviour> into)
        {
            foreach (Component c in components)
                if (c is MonoBehaviour b)
                    into.Add(b);
            foreach (Transform child in tr.children)
                child.go.CollectAll(into);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                    MakeRect();
                return tr;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 is not null && !components.Exists(c => r.m_Type0.IsInstanceOfType(c)))
                    AddComponent(r.m_Type0);
            Component comp = (Component)Activator.CreateInstance(type, true);
            Attach(comp);
            if (comp is MonoBehaviour b)
                Engine.Refresh(b);
            return comp;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t)
                tr = t;
            components.Add(c);
            Engine.components.Add(c);
        }

        // Turns the Transform into a RectTransform, keeping pose, parent and children.
        void MakeRect()
        {
            if (tr is RectTransform)
                return;
            Transform old = tr;
            RectTransform rect = new RectTransform();
            rect.go = this;
            rect.TakeOver(old);
            components[components.IndexOf(old)] = rect;
            Engine.components[Engine.components.IndexOf(old)] = rect;
            old.destroyed = true;
            tr = rect;
        }

        /// <summary>
        /// A tag that is not defined simply matches no object here and gives null, unlike Unity,
        /// which throws a UnityException for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && Engine.IsFindable(go))
                    return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, while Unity throws a UnityException
        /// for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && Engine.IsFindable(go))
                    list.Add(go);
            return list.ToArray();
        }

        // Every MonoBehaviour of the object, disabled ones too; nothing when the object is inactive.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy || destroyed)
                return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour b))
                    continue;
                MethodInfo m = Engine.FindReceiver(b.GetType(), methodName, value);
                if (m is null)
                    continue;
                received = true;
                Engine.Call(b, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        /// <summary>
        /// The caller's own components are collected even when its object is inactive in the
        /// hierarchy, unlike Unity, whose GetComponentsInChildren&lt;T&gt;() leaves out components
        /// on objects that are not active in the hierarchy.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            go.CollectInChildren(list);
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        // A disabled MonoBehaviour gets OnDisable and no more updates; its coroutines keep running.
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (this is MonoBehaviour b)
                    Engine.Refresh(b);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, startQueued;

        // Runs inline up to the first yield, then resumes after Update each frame it is ready.
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        // Matches the enumerator instance that was started.
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, routine, false);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null, true);

        // Calls the parameterless instance method (private too) after time seconds of scaled time (0: next frame).
        public void Invoke(string methodName, float time)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m is null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.AddTimer(time, () => Engine.Call(this, m), this, this);
        }

        public void CancelInvoke() => Engine.CancelInvokes(this);
    }

    public class ScriptableObject : Object
    {
        // Runs Awake and OnEnable, as Unity does for a new ScriptableObject.
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            foreach (string message in new[] { "Awake", "OnEnable" })
            {
                MethodInfo m = Engine.FindMethod(typeof(T), message);
                if (m is not null)
                    Engine.Call(so, m);
            }
            return so;
        }
    }
}
