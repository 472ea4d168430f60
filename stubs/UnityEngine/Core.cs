// Stand-in for UnityEngine (the engine): Transform / RectTransform (a plain hierarchy: world position =
// parent position + parent scale * local; rotations are not composed) and the copy done by Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1, 1, 1);

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        // World rotation composes the parents' rotations (positions ignore rotation).
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set
            {
                Quaternion p = parentT == null ? Quaternion.identity : parentT.rotation;
                localRot = new Quaternion(-p.x, -p.y, -p.z, p.w) * value;
            }
        }

        internal Vector3 lossyScale
        {
            get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); }
        }

        public Vector3 position
        {
            // Unity rotates the local position by the parent's world rotation, but this does not.
            // A child at local (1,0,0) under a parent at (5,0,0) with scale 2 is at (7,0,0),
            // whatever the parent's rotation.
            get { return parentT == null ? localPos : parentT.position + Vector3.Scale(parentT.lossyScale, localPos); }
            set { localPos = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale); }
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }
        static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed) p = null;
            if (p == parentT) return;
            for (Transform t = p; t != null; t = t.parentT)
                if (t == this) { Debug.LogError("SetParent: " + name + " would become its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale;
            bool before = go.activeInHierarchy;
            AttachTo(p);
            // Only world position and scale are kept. localRotation is left as it was, so the
            // world rotation changes with the new parent, whereas Unity keeps the world rotation
            // too.
            if (worldPositionStays)
            {
                position = wp;
                localScl = p == null ? ws : Divide(ws, p.lossyScale);
            }
            Engine.ActivityChanged(go, before);
        }

        internal void AttachTo(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
        }

        internal Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            // Unity throws a UnityException with this message; this throws
            // IndexOutOfRangeException instead.
            if (index < 0 || index >= children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
            return children[index];
        }
        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray()) c.SetParent(null, true);
        }
        public void SetSiblingIndex(int index)
        {
            // A root object is not moved here; in Unity the sibling index of a root orders it
            // among the scene's root objects.
            if (parentT == null) return;
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        // Path lookup "a/b/c" among the children, inactive ones included.
        public Transform Find(string path) { return FindPath(path.Split('/'), 0); }
        public Transform FindChild(string path) { return Find(path); }
        internal Transform FindPath(string[] parts, int from)
        {
            Transform t = this;
            for (int i = from; i < parts.Length && t != null; i++)
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.go.name == parts[i]) { next = c; break; }
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        internal virtual void CopyLocal(Transform src)
        {
            localPos = src.localPos;
            localRot = src.localRot;
            localScl = src.localScl;
        }

        internal void ReplaceWithRect()
        {
            RectTransform rt = new RectTransform();
            rt.CopyLocal(this);
            rt.go = go;
            rt.awoken = awoken;
            rt.parentT = parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
            rt.children = children;
            foreach (Transform c in children) c.parentT = rt;
            go.components[0] = rt;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        // Plain model: the anchored position is the local position's x and y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
            set { SetOffsets(value, offsetMax); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y)); }
            set { SetOffsets(offsetMin, value); }
        }
        void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
        }

        Vector2 ParentSize
        {
            get
            {
                RectTransform p = parentT as RectTransform;
                if (p == null) return Vector2.zero;
                Rect r = p.rect;
                return new Vector2(r.width, r.height);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x;
                float h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize;
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - (anchorMax.x - anchorMin.x) * ps.x, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size - (anchorMax.y - anchorMin.y) * ps.y);
        }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
            }
        }
    }

    // Instantiate: copies the hierarchy like Unity: a new component per original, serialized fields
    // copied (public on the game's scripts, all fields on the engine's own stand-in
    // components), references inside the copied hierarchy re-pointed at the copies.
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcGo = original as GameObject;
            if (srcGo == null && original is Component comp) srcGo = comp.go;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            List<Component> created = new List<Component>();
            GameObject root = CopyTree(srcGo, map, pairs, created);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.name = srcGo.name + "(Clone)";

            Transform rt = root.transform;
            if (parent != null)
            {
                rt.AttachTo(parent);
                root.scene = parent.root.go.scene;
            }
            if (place)
            {
                rt.position = pos;
                rt.rotation = rot;
            }

            if (Engine.loading) Engine.pendingAwake.AddRange(created);
            else
                foreach (Component c in created)
                    if (!c.destroyed && !c.awoken && c.go.activeInHierarchy) Engine.Awaken(c);

            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs, List<Component> created)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform, false);
            go.selfActive = src.selfActive;
            go.tag = src.tag;
            go.transform.CopyLocal(src.transform);
            map[src] = go;
            map[src.transform] = go.transform;
            created.Add(go.transform);
            for (int i = 1; i < src.components.Count; i++)
            {
                Component o = src.components[i];
                Component c = (Component)Activator.CreateInstance(o.GetType(), true);
                if (o is Behaviour ob) ((Behaviour)c).isEnabled = ob.isEnabled;
                go.Attach(c, false);
                map[o] = c;
                pairs.Add(new KeyValuePair<Component, Component>(o, c));
                created.Add(c);
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CopyTree(child.go, map, pairs, created);
                cg.transform.AttachTo(go.transform);
            }
            return go;
        }

        static bool IsCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || typeof(Transform).IsAssignableFrom(t);
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] cached;
            if (fieldCache.TryGetValue(type, out cached)) return cached;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(object) && !IsCore(k); k = k.BaseType)
            {
                bool engine = k.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // Private fields marked [SerializeField] on the game's scripts are not copied
                    // here, though Unity copies them; a clone keeps their initializer or default
                    // value instead.
                    if (engine || (!f.IsInitOnly && f.IsPublic && Serializable(f.FieldType, true)))
                        list.Add(f);
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // What Unity's serializer keeps: primitives, enums, strings, engine objects and structs,
        // [Serializable] classes/structs of the game, and arrays / List<> of those.
        static bool Serializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && Serializable(t.GetGenericArguments()[0], false);
            if (t.FullName == null || t.FullName.StartsWith("System.")) return false;
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || Marked(t);
            return t.IsClass && !t.IsAbstract && Marked(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 8) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (IsList(t))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (Marked(t) && !t.FullName.StartsWith("System."))
            {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
