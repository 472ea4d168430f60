// Stand-in for UnityEngine.SceneManagement (the engine's scene loading): scenes are builders that the
// host registers; a load is applied at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Only the build index and name are kept, unlike Unity's Scene, which also has a path, a load
    /// state and root objects.
    /// </summary>
    public struct Scene
    {
        internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        sealed class Entry
        {
            internal int index;
            internal string name;
            internal Action build;
        }

        static readonly Dictionary<int, Entry> scenes = new Dictionary<int, Entry>();
        static readonly List<KeyValuePair<Entry, LoadSceneMode>> pending = new List<KeyValuePair<Entry, LoadSceneMode>>();
        static Entry active;

        /// <summary>
        /// Unity has no such method; here it stands in for the build settings, so only registered
        /// scenes can be loaded.
        /// </summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes[buildIndex] = new Entry { index = buildIndex, name = name, build = build };
        }

        /// <summary>
        /// With no scene loaded this gives index -1 and an empty name, whereas Unity always has an
        /// active scene while playing.
        /// </summary>
        public static Scene GetActiveScene() { return active == null ? new Scene(-1, "") : new Scene(active.index, active.name); }

        static Entry Lookup(string name)
        {
            foreach (Entry e in scenes.Values)
                if (e.name == name || name.EndsWith("/" + e.name) || name == e.name + ".unity") return e;
            return null;
        }

        public static void LoadScene(int buildIndex) { LoadScene(buildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int buildIndex, LoadSceneMode mode)
        {
            Entry e;
            if (scenes.TryGetValue(buildIndex, out e)) pending.Add(new KeyValuePair<Entry, LoadSceneMode>(e, mode));
            else Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
        }
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            Entry e = Lookup(name);
            if (e != null) pending.Add(new KeyValuePair<Entry, LoadSceneMode>(e, mode));
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        }

        // Destroys (at the end of the frame) the root objects that the scene's builder created.
        public static void UnloadScene(int buildIndex)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && !go.asset && go.scene == buildIndex && go.transform.parentT == null) Object.Destroy(go);
        }

        internal static void ApplyPending()
        {
            while (pending.Count > 0)
            {
                KeyValuePair<Entry, LoadSceneMode> load = pending[0];
                pending.RemoveAt(0);
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Engine.objects.ToArray())
                        if (!go.destroyed && !go.asset && go.transform.parentT == null) Engine.DestroyNow(go);
                    Engine.objects.RemoveAll(o => o.destroyed);
                    Engine.behaviours.RemoveAll(b => b.destroyed);
                    active = load.Key;
                    Time.LevelLoaded();
                }
                Engine.loading = true;
                Engine.buildingScene = load.Key.index;
                try { load.Key.build(); }
                catch (Exception ex) { Engine.LogException(ex); }
                finally { Engine.loading = false; }
                Engine.AwakePending();
            }
        }

        internal static void Clear()
        {
            pending.Clear();
            active = null;
        }
    }
}
