// The start (plays Unity's part): the Tuto (1) and Gallery_2019 (2) scenes, and the camera.
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// Makes an orthographic camera with size 15, placed at z -10 so that objects at z 0 and
        /// the trails at z -1 lie in front of it. The "MainCamera" tag is what Camera.main finds.
        /// </summary>
        public static GameObject Camera()
        {
            GameObject cam = U.Go("Main Camera");
            UnityEngine.Camera c = cam.AddComponent<UnityEngine.Camera>();
            c.orthographicSize = 15;
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            return cam;
        }

        public static void Tuto()
        {
            Camera();
            // The cast to Transform is needed because a bare null would match both Ui overloads.
            // Null keeps the canvas at the root.
            GameObject canvas = U.Ui("Canvas", (Transform)null, 1080, 1920);
            // A wide 3700x1000 strip that holds the four tutorial pages side by side.
            GameObject images = U.Ui("Images", canvas, 3700, 1000);
            // Gives sprites named "tuto0" to "tuto3". The same array fills the page images and
            // TutoManager's list.
            Sprite[] sprites = U.Sprs("tuto", 4);
            // Img names each page's sprite after its object, and this line then replaces that
            // sprite with the matching tutorial sprite.
            for (int i = 0; i < 4; i++) U.Img("Page" + i, images).sprite = sprites[i];
            GameObject dots = U.Ui("Dots", canvas);
            GameObject texts = U.Ui("Texts", canvas);
            string[] lines = { "Swipe to move", "Leave your land to draw a trail", "Come back to capture the area", "Don't get your trail cut!" };
            GameObject[] dotsActive = new GameObject[4];
            GameObject[] pageTexts = new GameObject[4];
            // Dots and texts are built in the same index order as the pages, so index i of each
            // array belongs to page i.
            for (int i = 0; i < 4; i++)
            {
                dotsActive[i] = U.Img("Dot" + i, dots).gameObject;
                pageTexts[i] = U.Txt("Text" + i, texts, lines[i]).gameObject;
            }
            Image left = U.Img("LeftArrow", canvas);
            Image right = U.Img("RightArrow", canvas);
            GameObject play = U.Btn("Play", canvas, "PLAY");
            U.Add<TutoManager>(canvas, t =>
            {
                t.tutorialSprites = new System.Collections.Generic.List<Sprite>(sprites);
                t.play = play;
                t.imagesParent = images;
                t.dotsActive = dotsActive;
                t.texts = pageTexts;
                t.leftArrowImage = left;
                t.rightArrowImage = right;
            });
        }

        // Loaded additively over Main: no camera of its own.
        public static void Gallery()
        {
            // The Transform cast picks the root overload, as in Tuto.
            GameObject gallery = U.Ui("Gallery", (Transform)null, 1080, 1920);
            // Puts an Image on the root itself, with a sprite named "Gallery".
            U.Img(gallery);
            GameObject scroll = U.Ui("Scroll", gallery, 1080, 600);
            GameObject panel = U.Ui("Panel", scroll, 1080, 600);
            GameObject preview = U.Ui("Preview root", gallery);
            U.Ui("Avatar animator", U.Ui("Preview", preview));
            GameObject fond = U.Ui("Fond", U.Ui("Ajouter", preview));
            U.Btn("Button", fond, "ADD");
            // The PURCHASED label is created inactive.
            U.Hidden(U.Txt("Text ACHETE", fond, "PURCHASED").gameObject);
            U.Btn("Close", gallery, "X");
            U.Add<GalleryController>(gallery, g =>
            {
                // The controller gets the inner panel's RectTransform, not the scroll object. Its
                // items come from the shared prefab holder, and it snaps in steps of 100.
                g.MyPanel = panel.GetComponent<RectTransform>();
                g.ItemPrefab = Prefabs.Get().galleryItem;
                g.SnapHorizontalStep = 100f;
            });
        }
    }
}
