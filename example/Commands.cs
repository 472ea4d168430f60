// The start (plays Unity's part): typed commands that stand for the player's input and eyes:
// wait, call, swipe, tap, pause, resume, type, print, grid and # comments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Lean.Touch;

namespace Example
{
    /// <summary>
    /// A line is split into words, and the first word picks the command. Object names are resolved
    /// by searching the live scene, and component members are reached through reflection. Any bad
    /// input throws an Exception with a readable message.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Covers public and private, instance and static members, so call and print can reach
        /// private fields and methods.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Numbers are parsed and formatted this way, so "0.5" means one half on any machine
        /// locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Runs one command line; returns (and writes) what the command itself printed.
        public static string Run(string line)
        {
            // The line is trimmed first, so a comment with leading blanks is still recognised, and
            // nothing is written when the output is empty.
            string output = Exec(line.Trim());
            if (output.Length > 0) Console.Write(output);
            return output;
        }

        static string Exec(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return "";
            // The trimmed line is non-empty and its first character is not a blank, so w always
            // has at least one word here.
            string[] w = Words(line);
            switch (w[0])
            {
                case "wait":
                    // Need's count includes the command word, so Need(w, 2) asks for one argument.
                    Need(w, 2);
                    Host.Wait(Num(w[1]));
                    return "";
                case "tap":
                    // tap is the only command here that runs a frame by itself after it acts.
                    Host.Tap();
                    Host.Frame();
                    return "";
                case "pause":
                case "resume":
                    // pause and resume share one call; the flag is true only for pause.
                    Host.Pause(w[0] == "pause");
                    return "";
                case "swipe":
                    Need(w, 3);
                    // Example: "swipe 0 -1" passes the vector (0, -1).
                    LeanTouch.Swipe(new Vector2(Num(w[1]), Num(w[2])));
                    return "";
                case "type":
                    {
                        Need(w, 2);
                        // The text is the words after the object name, joined with single blanks.
                        // "type Nickname hello   world" sets "hello world", while quoted blanks
                        // survive. With no words the text becomes empty.
                        string rest = string.Join(" ", w, 2, w.Length - 2);
                        InputField field = Find(w[1]).GetComponent<InputField>();
                        if (field == null) throw new Exception(w[1] + " has no InputField");
                        field.text = rest;
                        // Fires end-of-edit as if the player had finished typing. For the menu's
                        // Nickname field, that runs GameManager.CheckCheatCodes through the
                        // listener MainScene adds.
                        field.onEndEdit.Invoke(field.text);
                        return "";
                    }
                case "call":
                    {
                        Need(w, 3);
                        // The split is at the last dot, so "Ns.Type.Method" gives the component
                        // name "Ns.Type", which Comp can match against FullName.
                        string[] cm = SplitMember(w[2]);
                        Component c = Comp(Find(w[1]), cm[0]);
                        string[] args = new string[w.Length - 3];
                        Array.Copy(w, 3, args, 0, args.Length);
                        object r = Invoke(c, cm[1], args);
                        // Void methods come back from Invoke as null, so they print nothing, the
                        // same as a method that returns null.
                        return r == null ? "" : Show(r) + "\n";
                    }
                case "print":
                    {
                        Need(w, 2);
                        GameObject go = Find(w[1]);
                        // With no member path, prints the object's summary. Otherwise the path
                        // starts with a component and walks fields, properties, parameterless
                        // methods or list indices, as in "CellManager.cellsList.0.owner".
                        if (w.Length == 2) return Show(go) + "\n";
                        string[] path = w[2].Split('.');
                        object v = Comp(go, path[0]);
                        for (int i = 1; i < path.Length; i++) v = Member(v, path[i]);
                        return Show(v) + "\n";
                    }
                case "grid":
                    return Grid();
                default:
                    throw new Exception("unknown command '" + w[0] + "'");
            }
        }

        // Words split on blanks; "double quotes" keep a name with blanks in one word.
        static string[] Words(string line)
        {
            List<string> words = new List<string>();
            StringBuilder cur = null;
            bool quoted = false;
            foreach (char ch in line)
            {
                // A quote toggles quoting and starts a word even if nothing follows, so "" yields
                // an empty word. Quotes themselves are dropped: a"b c" becomes one word, ab c. An
                // unclosed quote runs to the end of the line.
                if (ch == '"') { quoted = !quoted; cur = cur ?? new StringBuilder(); }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (cur != null) words.Add(cur.ToString());
                    cur = null;
                }
                else (cur = cur ?? new StringBuilder()).Append(ch);
            }
            if (cur != null) words.Add(cur.ToString());
            return words.ToArray();
        }

        static void Need(string[] w, int n)
        {
            // Throws here, before any handler indexes past the end of w.
            if (w.Length < n) throw new Exception("'" + w[0] + "' needs " + (n - 1) + " argument(s)");
        }

        static float Num(string s)
        {
            // Throws FormatException for text that is not a number.
            return float.Parse(s, Inv);
        }

        static string[] SplitMember(string s)
        {
            int dot = s.LastIndexOf('.');
            // Rejects a missing dot and a leading dot. A trailing dot leaves an empty method name,
            // which no method matches.
            if (dot <= 0) throw new Exception("expected Component.Method, got '" + s + "'");
            return new[] { s.Substring(0, dot), s.Substring(dot + 1) };
        }

        // Scene roots: every root of a live object (the prefab templates are not part of a scene).
        static List<Transform> Roots()
        {
            List<Transform> roots = new List<Transform>();
            // Without includeInactive, this returns only active objects. Each one is walked up to
            // its root, and roots are kept once in the order first seen.
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                Transform r = t;
                while (r.parent != null) r = r.parent;
                if (!roots.Contains(r)) roots.Add(r);
            }
            return roots;
        }

        // By name or "a/b/c" path (a is any object called so), inactive objects too; an active
        // match wins over an inactive one.
        public static GameObject Find(string spec)
        {
            // Splits at the first slash only: "Menu/Play/Text" gives "Menu" and "Play/Text". The
            // second part is looked up with Transform.Find under every object called Menu.
            string[] parts = spec.Trim('/').Split(new[] { '/' }, 2);
            GameObject inactive = null;
            Queue<Transform> queue = new Queue<Transform>(Roots());
            // The search is breadth first over all descendants, inactive ones included, so
            // shallower matches are met first. The first active match returns at once; otherwise
            // the first inactive match is kept.
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (t.name == parts[0])
                {
                    Transform m = parts.Length == 1 ? t : t.Find(parts[1]);
                    if (m != null)
                    {
                        if (m.gameObject.activeInHierarchy) return m.gameObject;
                        if (inactive == null) inactive = m.gameObject;
                    }
                }
                foreach (Transform child in t) queue.Enqueue(child);
            }
            if (inactive == null) throw new Exception("no object '" + spec + "'");
            return inactive;
        }

        // The component whose type (or a base type) has that name, on the object or a parent.
        static Component Comp(GameObject go, string typeName)
        {
            // Walks from the object up through its parents. On each object it checks every
            // component's type and all its base types, so "MonoBehaviour" matches the first script
            // found.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.GetComponents<Component>())
                    for (Type ty = c.GetType(); ty != null; ty = ty.BaseType)
                        if (ty.Name == typeName || ty.FullName == typeName) return c;
            }
            throw new Exception(go.name + " has no " + typeName);
        }

        static object Invoke(object target, string name, string[] args)
        {
            // Takes the first method with this name whose parameter count fits, in GetMethods
            // order. Argument types are not compared, so a failed conversion throws instead of
            // trying the next overload.
            foreach (MethodInfo m in target.GetType().GetMethods(All))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                int required = 0;
                foreach (ParameterInfo p in ps) if (!p.IsOptional) required++;
                if (args.Length < required || args.Length > ps.Length) continue;
                object[] values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
                return m.Invoke(m.IsStatic ? null : target, values);
            }
            throw new Exception(target.GetType().Name + " has no method " + name + " taking " + args.Length + " argument(s)");
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            // Enum names are matched ignoring case. A GameObject or Component argument is a name
            // or path resolved through Find.
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(GameObject)) return Find(s);
            if (typeof(Component).IsAssignableFrom(t)) return Find(s).GetComponent(t);
            // Everything else goes through ChangeType: "3" becomes an int 3, and "true" becomes a
            // bool.
            return System.Convert.ChangeType(s, t, Inv);
        }

        static object Member(object v, string name)
        {
            if (v == null) throw new Exception("null has no member " + name);
            int index;
            // A numeric name on a list is an index; an out-of-range index throws.
            if (v is IList && int.TryParse(name, out index)) return ((IList)v)[index];
            for (Type t = v.GetType(); t != null; t = t.BaseType)
            {
                // Searches each base type with DeclaredOnly, because private members of base
                // classes are not returned from the derived type. On each level a field wins over
                // a property, and a property over a method.
                FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(f.IsStatic ? null : v);
                PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(v);
                MethodInfo m = t.GetMethod(name, All | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m.Invoke(m.IsStatic ? null : v, null);
            }
            throw new Exception(v.GetType().Name + " has no member " + name);
        }

        static string Show(object v)
        {
            // A GameObject shows its own Text, then its InputField. Otherwise it shows its name,
            // its active state and the texts of its active children, joined with " | ".
            if (v is GameObject)
            {
                GameObject go = (GameObject)v;
                Text text = go.GetComponent<Text>();
                if (text != null) return text.text;
                InputField field = go.GetComponent<InputField>();
                if (field != null) return field.text;
                List<string> texts = new List<string>();
                foreach (Text t in go.GetComponentsInChildren<Text>()) texts.Add(t.text);
                return go.name + (go.activeInHierarchy ? " (active)" : " (inactive)") + (texts.Count > 0 ? ": " + string.Join(" | ", texts) : "");
            }
            if (v is Text) return ((Text)v).text;
            if (v == null) return "null";
            // A destroyed Unity object tests false here and prints as "null".
            if (v is UnityEngine.Object) return ((UnityEngine.Object)v) ? ((UnityEngine.Object)v).name : "null";
            // Strings are handled before IEnumerable; otherwise they would print as lists of
            // characters.
            if (v is string) return (string)v;
            // Numbers and other formattable values use the invariant culture, so 0.5f prints
            // "0.5".
            if (v is IFormattable) return ((IFormattable)v).ToString(null, Inv);
            if (v is IEnumerable)
            {
                List<string> items = new List<string>();
                foreach (object o in (IEnumerable)v) items.Add(Show(o));
                return "[" + string.Join(", ", items) + "]";
            }
            return v.ToString();
        }

        // The board, one line a row: '.' free, '#' wall, a letter per player's land (A the human,
        // bots B..Z by player id), lower case for a trail, '@' the human's head.
        static string Grid()
        {
            // Each cell gets one mark, checked in order: the living human's head, a trail (a
            // playerId that differs from the owner, lower case), owned land, wall, free.
            CellManager cm = CellManager.instance;
            if (cm == null || cm.cellsList.Count == 0) return "(no grid)\n";
            int human = -1, head = -1;
            if (cm.mainPlayer != null)
            {
                Player hp = cm.mainPlayer.GetComponent<Player>();
                human = hp.playerId;
                // A dead human has no '@'; their cell falls through to the other cases.
                if (!hp.died) head = hp.currentCellId;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < cm.cellsList.Count; i++)
            {
                Cell c = cm.cellsList[i];
                char ch = '.';
                if (i == head) ch = '@';
                else if (c.playerId > 0 && c.playerId != c.owner) ch = char.ToLowerInvariant(Letter(c.playerId, human));
                else if (c.owner > 0) ch = Letter(c.owner, human);
                else if (c.isWall) ch = '#';
                sb.Append(ch);
                // A line ends after every hCells cells. With hCells 80 from MainScene, breaks
                // follow cells 79, 159 and so on.
                if ((i + 1) % cm.hCells == 0) sb.Append('\n');
            }
            return sb.ToString();
        }

        static char Letter(int id, int human)
        {
            // Bots use 'B' plus id mod 25, so id 3 gives 'E' and ids 3 and 28 share that letter.
            return id == human ? 'A' : (char)('B' + id % 25);
        }
    }
}
