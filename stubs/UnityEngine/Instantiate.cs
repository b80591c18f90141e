// Stand-in for Unity's Object.Instantiate (UnityEngine): clones a GameObject hierarchy. Each component is
// re-created with its parameterless constructor and its serialized fields copied; references into the cloned
// hierarchy are remapped to the clones.
//   Copied: fields declared in the stand-in's own types unless [NonSerialized]; in game types, public or
//   [SerializeField] fields (Unity's rule). Never: readonly, delegates, engine state of Component/Behaviour/
//   MonoBehaviour. Values: Object refs remapped or shared; arrays and List<T> copied; [Serializable] classes
//   deep-copied; other classes left as the clone's constructor made them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityStandIn;

namespace UnityEngine
{
    public partial class Object
    {
        public static GameObject Instantiate(GameObject original) => Clone(original, null, false, default, default);

        // Parented under parent with the original's local pose.
        public static GameObject Instantiate(GameObject original, Transform parent) => Clone(original, parent, false, default, default);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
            => Clone(original, null, true, position, rotation);

        static readonly object Skip = new object();

        static GameObject Clone(GameObject source, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!source)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            Engine.suspended++;
            try
            {
                root = CloneTree(source.tr, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (!(pair.Key is Component from))
                        continue;
                    CopyFields(from, pair.Value, map, 0);
                    if (from is Behaviour b)
                        ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
                }
                root.objName = source.objName + "(Clone)";
                if (parent is not null)
                {
                    root.tr.SetParent(parent, false);
                }
                else
                {
                    root.tr.position = placed ? position : source.tr.position;
                    root.tr.rotation = placed ? rotation : source.tr.rotation;
                }
            }
            finally
            {
                Engine.suspended--;
            }
            Engine.RefreshTree(root);   // Awake/OnEnable run inside the call (unless a scene is being built)
            return root;
        }

        static GameObject CloneTree(Transform src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.go.objName, src is RectTransform);
            g.active = src.go.active;
            g.layer = src.go.layer;
            g.tag = src.go.tag;
            map[src.go] = g;
            map[src] = g.tr;
            foreach (Component c in src.go.components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.children)
            {
                GameObject cg = CloneTree(child, map);
                cg.tr.parentRef = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != typeof(object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);
                t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (t.Assembly != typeof(Object).Assembly && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    object v = CopyValue(f.GetValue(from), map, depth);
                    if (v != Skip)
                        f.SetValue(to, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone here, while Unity's serializer gives a null
            // [Serializable] class field a new default instance and a null array or List<T> an
            // empty one.
            if (v is null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = v.GetType();
            if (type.IsValueType || v is string)
                return v;
            if (v is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e = CopyValue(array.GetValue(i), map, depth);
                    if (e != Skip)
                        copy.SetValue(e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth);
                    copy.Add(e == Skip ? null : e);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && depth < 10)
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) is not null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
