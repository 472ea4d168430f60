// Stand-in for UnityEngine (the engine): assets and media components (Sprite, Texture2D, AudioClip/AudioSource,
// renderers, Mesh, ParticleSystem, Camera), inspector attributes, and the SocialPlatforms namespace.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    // The host makes a blank one with `new Sprite { name = "..." }`.
    public class Sprite : Object { }

    public class Texture2D : Object
    {
        readonly int w, h;
        readonly byte[] rgba; // rows from the top of the image, 4 bytes a pixel

        // Raw RGBA bytes, first row = top row of the image.
        public Texture2D(int width, int height, byte[] rgba)
        {
            if (rgba.Length != width * height * 4) throw new ArgumentException("need width*height*4 bytes");
            w = width; h = height; this.rgba = rgba;
        }

        public static Texture2D FromPng(byte[] data)
        {
            ImageResult img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            return new Texture2D(img.Width, img.Height, img.Data);
        }

        public int width { get { return w; } }
        public int height { get { return h; } }

        // Like Unity: y = 0 is the bottom row. Out-of-range coordinates are clamped.
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            int i = ((h - 1 - y) * w + x) * 4;
            return new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
        }
    }

    // The host makes one with `new AudioClip { name = "...", length = 1f }` or AudioClip.Create.
    public class AudioClip : Object
    {
        public float length { get; set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;

        [NonSerialized] bool playing;
        [NonSerialized] float startedAt;

        // Playing from Play until the clip's length (unscaled time) has passed, or Stop; a looping clip plays on.
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null) return false;
                return loop || Time.unscaledTime - startedAt < clip.length;
            }
        }

        public void Play()
        {
            playing = clip != null;
            startedAt = Time.unscaledTime;
        }

        public void Stop() { playing = false; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] Mesh own;

        // Like Unity: the first access gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (own == null)
                {
                    own = new Mesh { name = sharedMesh != null ? sharedMesh.name + " Instance" : "Mesh" };
                    if (sharedMesh != null)
                    {
                        own.vertices = (Vector3[])sharedMesh.vertices.Clone();
                        own.colors = (Color[])sharedMesh.colors.Clone();
                    }
                    sharedMesh = own;
                }
                return own;
            }
            set { own = value; sharedMesh = value; }
        }
    }

    // Plays for `duration` seconds (scaled time) from its first use.
    public class ParticleSystem : Component
    {
        public float duration = 1f;

        [NonSerialized] bool started, playing;
        [NonSerialized] float startedAt;

        void Check()
        {
            if (!started)
            {
                started = true;
                playing = true;
                startedAt = Time.time;
            }
            if (playing && Time.time - startedAt >= duration) playing = false;
        }

        public bool isPlaying { get { Check(); return playing; } }
        public bool IsAlive() { return isPlaying; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }
}
