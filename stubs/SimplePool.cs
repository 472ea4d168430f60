// Stand-in for SimplePool (an object-pool script): keeps inactive instances per prefab; Spawn
// reuses one or instantiates, Despawn deactivates pooled objects and destroys the others.
using System.Collections.Generic;
using ReferenceEqualityComparer = System.Collections.Generic.ReferenceEqualityComparer;
using UnityEngine;

public static class SimplePool
{
    static readonly Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

    static SimplePool() { Host.Resetting += () => { free.Clear(); prefabOf.Clear(); }; }

    static Stack<GameObject> Free(GameObject prefab)
    {
        Stack<GameObject> s;
        if (!free.TryGetValue(prefab, out s)) free[prefab] = s = new Stack<GameObject>();
        return s;
    }

    public static void Preload(GameObject prefab, int qty)
    {
        for (int i = 0; i < qty; i++)
        {
            GameObject obj = Object.Instantiate(prefab);
            prefabOf[obj] = prefab;
            obj.SetActive(false);
            Free(prefab).Push(obj);
        }
    }

    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        Stack<GameObject> s = Free(prefab);
        while (s.Count > 0)
        {
            GameObject obj = s.Pop();
            if (obj == null) { prefabOf.Remove(obj); continue; }
            obj.transform.position = pos;
            obj.transform.rotation = rot;
            obj.SetActive(true);
            return obj;
        }
        GameObject made = Object.Instantiate(prefab, pos, rot);
        prefabOf[made] = prefab;
        return made;
    }

    public static void Despawn(GameObject obj)
    {
        GameObject prefab;
        if (prefabOf.TryGetValue(obj, out prefab))
        {
            if (!obj.activeSelf) return;
            obj.SetActive(false);
            Free(prefab).Push(obj);
        }
        else Object.Destroy(obj);
    }
}
