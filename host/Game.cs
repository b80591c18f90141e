/*
 * Drives the game from typed text lines and returns what each line printed. Start resets the
 * engine and the game's static fields, picks the prefs file, registers the scenes, loads scene 0
 * and runs five frames. Execute hands one line to Run, which handles quit, show, tap and wait
 * itself and passes any Type.Method word to Call. Call refuses the store's and the ads' answer
 * methods. When a loaded button is wired to the method, Call presses that button instead of
 * invoking the method. Both entry points go through Capture, so output and exceptions come back as
 * text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;

namespace Host
{
    // The Unity player's part: registers the scenes, loads scene 0, runs frames and carries out typed lines:
    // `Type.Method args` (a tap on a button wired to that method), `tap NAME [N]`, `wait SECONDS`, `show`, `quit`.
    public static class Game
    {
        /// <summary>
        /// Set only by the quit line, and cleared at each Start.
        /// </summary>
        public static bool Finished { get; private set; }

        // Fresh engine, saved prefs from prefsFile (null: memory only), every scene registered, scene 0 loaded.
        public static string Start(string prefsFile)
        {
            return Capture(() =>
            {
                Finished = false;
                // The engine and the statics are reset, and the prefs source chosen, before any
                // scene loads. Scene 0's objects therefore start from blank state.
                Engine.Reset();
                ResetGameStatics();
                Engine.UsePrefsFile(prefsFile);
                Scenes.RegisterAll();
                SceneManager.LoadScene(0);
                Engine.RunFrames(5);
            });
        }

        // A launch starts the game's own static state afresh, as a new process would.
        static void ResetGameStatics()
        {
            // Visits every type in the game's assembly. Readonly fields keep their object and are
            // emptied when it is an IList. Constants are skipped. Every other static is set to its
            // type's default, so an int becomes 0 and a reference becomes null.
            foreach (Type type in typeof(GameLoader).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly)
                    {
                        (field.GetValue(null) as IList)?.Clear();
                    }
                    else if (!field.IsLiteral)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
            }
        }

        // Carries out one typed line and returns what it printed (Debug.Log output included).
        public static string Execute(string line)
        {
            return Capture(() => Run(line.Trim()));
        }

        static string Capture(Action action)
        {
            // Console output goes to a buffer while the action runs and is restored in finally,
            // even when the action throws. The exception is written as "error: …" before the
            // restore, so it appears in the returned text.
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
            finally
            {
                Console.SetOut(old);
            }
            return writer.ToString();
        }

        static void Run(string line)
        {
            // A null separator splits on any whitespace and drops empty entries. A blank line, or
            // one starting with #, does nothing.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            switch (words[0])
            {
                case "quit":
                    Finished = true;
                    return;
                case "show":
                    Show();
                    return;
                case "tap":
                    // The name is rejoined with single spaces, so "tap Buy   now" looks for a
                    // button named "Buy now".
                    Tap(string.Join(" ", words.Skip(1)));
                    // Two frames let the press take effect before the next line runs.
                    Engine.RunFrames(2);
                    return;
                case "wait":
                    float seconds;
                    // Invariant culture makes "0.5" parse whatever the locale is. Anything other
                    // than exactly one number prints the usage line.
                    if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Console.WriteLine("usage: wait SECONDS");
                        return;
                    }
                    Engine.RunSeconds(seconds);
                    return;
            }
            // The last dot splits type from method, so "A.B.Run" gives type "A.B" and method
            // "Run". No dot, or a dot at position 0, makes it an unknown command.
            int dot = words[0].LastIndexOf('.');
            if (dot <= 0)
            {
                Console.WriteLine("unknown command " + words[0] + " (Type.Method args, tap NAME [N], wait SECONDS, show, quit)");
                return;
            }
            Call(words[0].Substring(0, dot), words[0].Substring(dot + 1), words.Skip(1).ToArray());
            Engine.RunFrames(2);
        }

        // Prints the active scene, every text on an active object, as `objectName: text`, and the buttons a tap reaches.
        static void Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
            foreach (TextMeshProUGUI t in Engine.FindAll<TextMeshProUGUI>())
            {
                Line(sb, t, t.text);
            }
            foreach (UnityEngine.UI.Text t in Engine.FindAll<UnityEngine.UI.Text>())
            {
                Line(sb, t, t.text);
            }
            // Lists only the buttons a tap can reach, by object name.
            sb.AppendLine("buttons: " + string.Join(", ", Engine.FindAll<Button>().Where(Usable).Select(b => b.gameObject.name)));
            Console.Write(sb.ToString());
        }

        // A tap reaches a button only while it is shown, enabled and interactable.
        static bool Usable(Button b)
        {
            return b.enabled && b.gameObject.activeInHierarchy && b.interactable;
        }

        // Presses the N-th (1st by default) active, interactable button named NAME; a name may hold spaces.
        static void Tap(string rest)
        {
            string name = rest;
            int n = 1;
            int space = rest.LastIndexOf(' ');
            // A trailing number counts as N only when no button, shown or hidden, is named with
            // the whole text. "tap Play 2" presses the second usable Play button, but if a button
            // is named "Play 2" that name is looked up instead.
            if (!Engine.FindAll<Button>().Any(b => b.gameObject.name == rest) && space > 0 && int.TryParse(rest.Substring(space + 1), out n))
            {
                name = rest.Substring(0, space);
            }
            // N counts only usable buttons with that name, in FindAll's order.
            Button button = Engine.FindAll<Button>().Where(b => Usable(b) && b.gameObject.name == name).Skip(n - 1).FirstOrDefault();
            // An N below 1 is refused, just like a missing button.
            if (n < 1 || button == null)
            {
                Console.WriteLine("refused: no button " + (n > 1 ? "number " + n + " " : "") + "named " + name + " is shown and enabled");
                return;
            }
            Press(button, name);
        }

        static void Press(Button button, string what)
        {
            try
            {
                // An exception wrapped in TargetInvocationException is printed as its inner
                // exception. Any other exception propagates to Capture.
                button.onClick.Invoke();
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("error in " + what + ": " + e.InnerException);
            }
        }

        // The methods by which the store and the ads answer; only those services call them.
        static readonly Type[] ServiceAnswers = { typeof(UnityEngine.Purchasing.IStoreListener), typeof(IPurchaseListener), typeof(UnityEngine.Advertisements.IUnityAdsShowListener) };

        /// <summary>
        /// Returns true when the type implements one of ServiceAnswers and that interface declares
        /// a method with this name, whatever its parameters.
        /// </summary>
        static bool IsServiceAnswer(Type type, string methodName)
        {
            return ServiceAnswers.Any(i => i.IsAssignableFrom(type) && i.GetMethods().Any(m => m.Name == methodName));
        }

        static void Line(StringBuilder sb, Component c, string text)
        {
            // Inactive objects and empty texts are left out.
            if (c.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text))
            {
                sb.AppendLine(c.gameObject.name + ": " + text);
            }
        }

        static void Call(string typeName, string methodName, string[] args)
        {
            // An exact full-name match wins. Otherwise the first type whose short name matches is
            // used.
            Type type = typeof(GameLoader).Assembly.GetTypes().FirstOrDefault(t => t.FullName == typeName)
                ?? typeof(GameLoader).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName);
            if (type == null)
            {
                Console.WriteLine("unknown type " + typeName);
                return;
            }
            // This check comes before any method lookup, so these calls are refused even with
            // valid arguments.
            if (IsServiceAnswer(type, methodName))
            {
                Console.WriteLine("refused: " + type.Name + "." + methodName + " is a service's answer; only the store or the ads call it");
                return;
            }
            // Collects the public overloads of that name, both instance and static; generic
            // methods are excluded.
            MethodInfo[] methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == methodName && !m.IsGenericMethod).ToArray();
            if (methods.Length == 0)
            {
                Console.WriteLine(type.Name + " has no public method " + methodName);
                return;
            }
            // Overloads are tried from fewest parameters upward, and the first one whose
            // parameters accept the words is the one used.
            foreach (MethodInfo m in methods.OrderBy(m => m.GetParameters().Length))
            {
                object[] values;
                if (!Convert(m.GetParameters(), args, out values))
                {
                    continue;
                }
                // A method that the loaded scenes wire to buttons runs only as a tap on one that is shown and enabled.
                Wiring[] wired = Engine.FindAll<Wiring>(true).Where(w => type.IsInstanceOfType(w.target) && w.method == methodName).ToArray();
                // Once any button is wired to this method name, the method is reached only through
                // a button press, whatever the overload.
                if (wired.Length > 0)
                {
                    // Wired args are compared with the converted values by Equals, so typing "2"
                    // for an int parameter matches a button wired with the int 2.
                    Wiring tap = wired.FirstOrDefault(w => Usable(w.button) && w.args.SequenceEqual(values));
                    if (tap == null)
                    {
                        Console.WriteLine("refused: the button for " + type.Name + "." + methodName + (values.Length > 0 ? " " + string.Join(" ", args) : "") + " is not shown or not enabled");
                        return;
                    }
                    Press(tap.button, type.Name + "." + methodName);
                    return;
                }
                object target = null;
                if (!m.IsStatic)
                {
                    // An instance method runs on the object FindObjectOfType returns, and a
                    // non-component type is refused. The second check also catches destroyed
                    // objects, which Unity's equality treats as null.
                    target = typeof(Component).IsAssignableFrom(type) ? UnityEngine.Object.FindObjectOfType(type) : null;
                    if (target == null || (target is UnityEngine.Object u && u == null))
                    {
                        Console.WriteLine("no active " + type.Name);
                        return;
                    }
                }
                object result;
                try
                {
                    result = m.Invoke(target, values);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine("error in " + type.Name + "." + methodName + ": " + e.InnerException);
                    return;
                }
                // A returned IEnumerator on a MonoBehaviour is started as a coroutine rather than
                // printed. Any other non-void result is printed, with null shown as "null".
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
                else if (m.ReturnType != typeof(void))
                {
                    Console.WriteLine(type.Name + "." + methodName + " returned " + (result ?? "null"));
                }
                return;
            }
            // Reached only when no overload accepted the words; the message lists each overload's
            // parameters.
            Console.WriteLine(type.Name + "." + methodName + " does not take (" + string.Join(" ", args) + "); it takes "
                + string.Join(" or ", methods.Select(m => "(" + string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) + ")")));
        }

        // Converts typed words to the parameter types; trailing optional parameters take their defaults; a last
        // string parameter takes the rest of the line ("UIHandler.Load_Scene Farm 2").
        static bool Convert(ParameterInfo[] ps, string[] args, out object[] values)
        {
            values = new object[ps.Length];
            // When there are more words than parameters and the last parameter is a string, the
            // extra words are joined into it. With one string parameter, "Farm 2" becomes the
            // single argument "Farm 2".
            if (ps.Length > 0 && args.Length > ps.Length && ps[ps.Length - 1].ParameterType == typeof(string))
            {
                args = args.Take(ps.Length - 1).Append(string.Join(" ", args.Skip(ps.Length - 1))).ToArray();
            }
            // Too many words, or fewer than the required parameters, rejects this overload.
            if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional))
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (i >= args.Length)
                {
                    // Optional parameters left out take their declared defaults.
                    values[i] = ps[i].DefaultValue;
                    continue;
                }
                try
                {
                    values[i] = Parse(ps[i].ParameterType, args[i]);
                }
                catch (Exception)
                {
                    // A word that fails to parse rejects this overload, so Call moves on to the
                    // next one.
                    return false;
                }
            }
            return true;
        }

        static object Parse(Type t, string s)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            // The word "null" means null only for reference types, so a string parameter receives
            // null rather than the text "null".
            if (s == "null" && !t.IsValueType)
            {
                return null;
            }
            if (t == typeof(string))
            {
                return s;
            }
            if (t == typeof(int))
            {
                return int.Parse(s, inv);
            }
            if (t == typeof(float))
            {
                return float.Parse(s, inv);
            }
            if (t == typeof(bool))
            {
                // Besides bool.Parse's case-insensitive "true" and "false", "1" and "0" are also
                // accepted.
                return s == "1" || (s != "0" && bool.Parse(s));
            }
            if (t.IsEnum)
            {
                // Enum names match case-insensitively, and Enum.Parse also accepts a number.
                return Enum.Parse(t, s, true);
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                // Picks the first component of that type on an object with exactly that name. If
                // none is found it throws, which rejects the overload.
                return Engine.FindAll<Component>().First(c => t.IsInstanceOfType(c) && c.gameObject.name == s);
            }
            // Remaining types take comma-separated floats, such as "1.5,2" for a Vector2. A
            // Vector3 given two numbers gets a z of 0.
            float[] f = s.Split(',').Select(x => float.Parse(x, inv)).ToArray();
            if (t == typeof(Vector2))
            {
                return new Vector2(f[0], f[1]);
            }
            if (t == typeof(Vector3))
            {
                return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
            }
            // Builds a pointer event at the given screen position, for parameters of type
            // PointerEventData or one of its base types.
            if (t.IsAssignableFrom(typeof(PointerEventData)))
            {
                return new PointerEventData(EventSystem.current) { position = new Vector2(f[0], f[1]) };
            }
            // Any other type is unsupported and rejects the overload.
            throw new FormatException(t.Name);
        }
    }
}
