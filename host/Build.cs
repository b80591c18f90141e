using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // What the editor's scene files and inspector hold: objects, components and field values; blank art.
    public static class Build
    {
        static readonly Assembly GameAssembly = typeof(GameLoader).Assembly;
        static readonly MethodInfo AddGeneric = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);

        // A new object under parent; under a UI (RectTransform) parent it gets a RectTransform too.
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent);
                if (parent is RectTransform)
                {
                    go.AddComponent<RectTransform>();
                }
            }
            go.SetActive(active);
            return go;
        }

        public static GameObject Ui(string name, Transform parent = null, bool active = true)
        {
            GameObject go = Obj(name, parent, active);
            if (!(go.transform is RectTransform))
            {
                go.AddComponent<RectTransform>();
            }
            return go;
        }

        // A new object named name carrying T, its still-empty fields filled.
        public static T New<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return (T)NewOf(typeof(T), name, parent, active, 0);
        }

        // Fills every still-null public or [SerializeField] field of a game component whose type is GameObject,
        // a component, Sprite, Material or an array/List of those: a blank child named after the field (arrays
        // and lists empty; builders set the ones the code indexes). Value fields keep their defaults.
        // under: where the blank children go (default: the component's object); only: which fields (default all).
        public static T Fill<T>(T c, Transform under = null, Func<FieldInfo, bool> only = null) where T : Component
        {
            FillFields(c, under ?? c.transform, 0, only);
            return c;
        }

        static void FillFields(Component c, Transform parent, int depth, Func<FieldInfo, bool> only = null)
        {
            for (Type t = c.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null
                        || (only != null && !only(f)))
                    {
                        continue;
                    }
                    object v = Make(f.FieldType, f.Name, parent, depth);
                    if (v != null)
                    {
                        f.SetValue(c, v);
                    }
                }
            }
        }

        static object Make(Type type, string name, Transform parent, int depth)
        {
            if (type.IsArray && Makeable(type.GetElementType()))
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Makeable(type.GetGenericArguments()[0]))
            {
                return Activator.CreateInstance(type);
            }
            if (type == typeof(Sprite))
            {
                return Blank(name);
            }
            if (type == typeof(Material))
            {
                return new Material { name = name };
            }
            if (type == typeof(GameObject))
            {
                return Obj(name, parent);
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth < 4)
            {
                return NewOf(type, name, parent, true, depth + 1);
            }
            return null;
        }

        static bool Makeable(Type t)
        {
            return t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(Material) || typeof(Component).IsAssignableFrom(t);
        }

        static Component NewOf(Type type, string name, Transform parent, bool active, int depth)
        {
            GameObject go = Obj(name, parent, active);
            if (type == typeof(Transform))
            {
                return go.transform;
            }
            Component c = AddOf(go, type);
            if (type.Assembly == GameAssembly)
            {
                FillFields(c, go.transform, depth);
            }
            return c;
        }

        static Component AddOf(GameObject go, Type type)
        {
            return (Component)AddGeneric.MakeGenericMethod(type).Invoke(go, null);
        }

        // A blank sprite over a small clear texture.
        public static Sprite Blank(string name)
        {
            Sprite s = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        public static Sprite[] Blanks(string name, int n)
        {
            Sprite[] s = new Sprite[n];
            for (int i = 0; i < n; i++)
            {
                s[i] = Blank(name + " " + i);
            }
            return s;
        }

        // n children of parent named "name i", each with T (Transform: plain objects).
        public static T[] Many<T>(Transform parent, string name, int n, bool active = true) where T : Component
        {
            T[] a = new T[n];
            for (int i = 0; i < n; i++)
            {
                a[i] = (T)NewOf(typeof(T), name + " " + i, parent, active, 0);
            }
            return a;
        }

        public static GameObject[] Objs(Transform parent, string name, int n, bool active = true)
        {
            return Array.ConvertAll(Many<Transform>(parent, name, n, active), t => t.gameObject);
        }

        // A tab button: an Image with a text label child (tabs recolour GetComponentInChildren<TextMeshProUGUI>),
        // wired to target.method when given.
        public static RectTransform Tab(Transform parent, string name, Component target = null, string method = null)
        {
            Image img = New<Image>(name, parent);
            Button button = img.gameObject.AddComponent<Button>();
            if (target != null)
            {
                OnClick(button, target, method);
            }
            New<TextMeshProUGUI>(name + " label", img.transform).text = name;
            return (RectTransform)img.transform;
        }

        // A button with its label.
        public static Button Button(Transform parent, string name, string label = null)
        {
            Button b = New<Button>(name, parent);
            b.gameObject.AddComponent<Image>();
            New<TextMeshProUGUI>(name + " label", b.transform).text = label ?? name;
            return b;
        }

        // Wires the button's onClick to target.method(args), as the scene file's persistent call names it.
        public static Button OnClick(Button button, Component target, string method, params object[] args)
        {
            Wiring w = button.gameObject.AddComponent<Wiring>();
            w.button = button;
            w.target = target;
            w.method = method;
            w.args = args;
            button.onClick.AddListener(w.Call);
            return button;
        }

        // A field's value, private ones too, as the inspector shows it.
        public static T Get<T>(object owner, string fieldName)
        {
            return (T)owner.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        }

        // A gun slot as HUDs read it: child 1, then child 0, holds the weapon Image.
        public static GameObject GunSlot(Transform parent, string name)
        {
            GameObject slot = Ui(name, parent);
            Ui("frame", slot.transform);
            New<Image>("gun image", Ui("icon", slot.transform).transform);
            return slot;
        }

        public static TextMeshProUGUI Text(Transform parent, string name, string text = "")
        {
            TextMeshProUGUI t = New<TextMeshProUGUI>(name, parent);
            t.text = text;
            return t;
        }
    }
}
