// Small working replacement for the ObjectPool extension methods: inactive copies kept under a persistent
// "ObjectPool" object and handed out again.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static GameObject root;
    // prefab -> its inactive copies; copy handed out -> its prefab
    static Dictionary<GameObject, List<GameObject>> pooled = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
    static Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

    static Transform Root()
    {
        if (root == null)
        {
            root = new GameObject("ObjectPool");
            Object.DontDestroyOnLoad(root);
        }
        return root.transform;
    }

    public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
    {
        Forget();
        GameObject p = prefab.gameObject;
        if (pooled.ContainsKey(p)) return;
        var list = new List<GameObject>();
        pooled[p] = list;
        for (int i = 0; i < initialPoolSize; i++)
        {
            GameObject copy = Object.Instantiate(p, Root());
            copy.SetActive(false);
            list.Add(copy);
        }
    }

    // A pooled copy if one is left (a new one otherwise); a prefab without a pool gives a plain copy.
    public static T Spawn<T>(this T prefab) where T : Component
    {
        GameObject p = prefab.gameObject;
        GameObject obj = null;
        if (pooled.TryGetValue(p, out List<GameObject> list))
        {
            while (obj == null && list.Count > 0)
            {
                obj = list[list.Count - 1]; // copies destroyed meanwhile are skipped
                list.RemoveAt(list.Count - 1);
            }
            if (obj == null) obj = Object.Instantiate(p);
            spawned[obj] = p;
        }
        else
        {
            obj = Object.Instantiate(p);
        }
        obj.transform.SetParent(null, false);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.SetActive(true);
        return obj.GetComponent<T>();
    }

    // Back to its pool (inactive); an object that came from no pool is destroyed.
    public static void Recycle<T>(this T obj) where T : Component
    {
        if ((Object)obj == null) return;
        GameObject go = obj.gameObject;
        if (spawned.TryGetValue(go, out GameObject p))
        {
            spawned.Remove(go);
            if (!pooled.TryGetValue(p, out List<GameObject> list)) pooled[p] = list = new List<GameObject>();
            list.Add(go);
            go.SetActive(false);
            go.transform.SetParent(Root(), false);
        }
        else if (root == null || go.transform.parent != root.transform) // not already back in a pool
        {
            Object.Destroy(go);
        }
    }

    // Destroys the inactive copies of the prefab and forgets its pool.
    public static void RemovePooled<T>(this T prefab) where T : Component
    {
        GameObject p = prefab.gameObject;
        if (!pooled.TryGetValue(p, out List<GameObject> list)) return;
        foreach (GameObject copy in list)
            if (copy != null) Object.Destroy(copy);
        pooled.Remove(p);
    }

    // Drops entries whose prefab or copy has been destroyed (scene swaps, a new world).
    static void Forget()
    {
        foreach (GameObject p in new List<GameObject>(pooled.Keys))
        {
            if (p == null) pooled.Remove(p);
            else pooled[p].RemoveAll(c => c == null);
        }
        foreach (GameObject c in new List<GameObject>(spawned.Keys))
            if (c == null || spawned[c] == null) spawned.Remove(c);
    }
}
