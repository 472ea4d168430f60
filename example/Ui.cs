// The start (plays Unity's part): small helpers the scene builders use to make objects, UI
// pieces and prefabs.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class U
    {
        /// <summary>
        /// Makes a plain GameObject. SetParent with false keeps the child's local position as it
        /// is, instead of preserving its world position, and a null parent leaves the object at the
        /// root.
        /// </summary>
        public static GameObject Go(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Creates the object with a RectTransform so that sizeDelta can be set at once. The size
        /// defaults to 100x100.
        /// </summary>
        public static GameObject Ui(string name, Transform parent = null, float w = 100, float h = 100)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
            return go;
        }

        /// <summary>
        /// This overload reads parent.transform, so a null GameObject parent throws instead of
        /// giving a root object.
        /// </summary>
        public static GameObject Ui(string name, GameObject parent, float w = 100, float h = 100)
        {
            return Ui(name, parent.transform, w, h);
        }

        /// <summary>
        /// Same forwarding as the Ui overload: the parent must not be null.
        /// </summary>
        public static GameObject Go(string name, GameObject parent)
        {
            return Go(name, parent.transform);
        }

        /// <summary>
        /// Returns its argument so that it can wrap a creation call, as the gallery's PURCHASED
        /// label does.
        /// </summary>
        public static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Adds a Text to a new 100x100 UI child. An omitted text leaves it empty.
        /// </summary>
        public static Text Txt(string name, GameObject parent, string text = "")
        {
            Text t = Ui(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Each image's sprite carries the object's own name. For example, Img("LeftArrow", canvas)
        /// gets a sprite named "LeftArrow".
        /// </summary>
        public static Image Img(string name, GameObject parent)
        {
            Image i = Ui(name, parent).AddComponent<Image>();
            i.sprite = Spr(name);
            return i;
        }

        /// <summary>
        /// Adds an Image to an existing object instead of making a child, with a sprite named after
        /// that object.
        /// </summary>
        public static Image Img(GameObject go)
        {
            Image i = go.AddComponent<Image>();
            i.sprite = Spr(go.name);
            return i;
        }

        /// <summary>
        /// A button is a UI object with an Image and a Button. A label, when given, becomes a child
        /// Text named "Text".
        /// </summary>
        public static GameObject Btn(string name, GameObject parent, string label = null)
        {
            GameObject go = Ui(name, parent);
            Img(go);
            go.AddComponent<Button>();
            if (label != null) Txt("Text", go, label);
            return go;
        }

        public static Animator Anim(GameObject go)
        {
            return go.AddComponent<Animator>();
        }

        /// <summary>
        /// Like Img: the renderer's sprite is named after the object.
        /// </summary>
        public static SpriteRenderer Sr(GameObject go)
        {
            SpriteRenderer r = go.AddComponent<SpriteRenderer>();
            r.sprite = Spr(go.name);
            return r;
        }

        // Adds a script with its serialized fields set; a scene's Awake calls come once its
        // builder is done, as Unity sets fields from the scene file first.
        public static T Add<T>(GameObject go, Action<T> set) where T : Component
        {
            T c = go.AddComponent<T>();
            set(c);
            // By the time the component is returned, set has already run on it.
            return c;
        }

        /// <summary>
        /// Each call makes a new Sprite object that carries only the given name, so two calls with
        /// the same name give distinct sprites.
        /// </summary>
        public static Sprite Spr(string name)
        {
            return new Sprite { name = name };
        }

        /// <summary>
        /// Appends the index to the name. For example, Sprs("tuto", 4) gives tuto0, tuto1, tuto2
        /// and tuto3.
        /// </summary>
        public static Sprite[] Sprs(string name, int n)
        {
            Sprite[] s = new Sprite[n];
            for (int i = 0; i < n; i++) s[i] = Spr(name + i);
            return s;
        }
    }
}
