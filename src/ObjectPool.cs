using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps copies of prefabs for reuse, one pool per prefab. Spawn hands out a waiting copy (or a new
/// one) active at the scene root; Recycle deactivates a copy and keeps it for the next Spawn.
/// Waiting copies sit under an inactive "ObjectPool" object in the scene, so they are not
/// touched when loaders clear their children, and they go with the scene like any scene object.
/// Copies made ahead of time start inactive, so their Awake runs on their first Spawn.
/// </summary>
public static class ObjectPool
{
    private class Pool
    {
        public GameObject prefab;
        // Every copy the pool made that still exists, spawned or waiting.
        public readonly List<GameObject> copies = new List<GameObject>();
        public readonly List<GameObject> waiting = new List<GameObject>();
    }

    private static readonly Dictionary<GameObject, Pool> _poolsByPrefab = new Dictionary<GameObject, Pool>();
    private static readonly Dictionary<GameObject, Pool> _poolsByCopy = new Dictionary<GameObject, Pool>();
    private static GameObject _holder;

    private static Transform holder
    {
        get
        {
            // A new scene destroys the old holder along with the copies in it.
            if (_holder == null)
            {
                _holder = new GameObject("ObjectPool");
                _holder.SetActive(false);
            }
            return _holder.transform;
        }
    }

    /// <summary>
    /// Makes sure the prefab has a pool holding at least size copies.
    /// </summary>
    public static void CreatePool(GameObject prefab, int size)
    {
        CreateOrAdjustPool(prefab, size, true, false);
    }

    /// <summary>
    /// Makes the pool hold exactly size copies where it can: waiting copies are added or destroyed,
    /// spawned ones are never taken back.
    /// </summary>
    public static void SetPoolSize(GameObject prefab, int size)
    {
        CreateOrAdjustPool(prefab, size, true, true);
    }

    /// <summary>
    /// Creates the pool if needed, then grows it to size when canGrow, and shrinks it to size (by
    /// destroying waiting copies) when canShrink. A null prefab (a failed load) is ignored.
    /// </summary>
    public static void CreateOrAdjustPool(GameObject prefab, int size, bool canGrow, bool canShrink)
    {
        if (prefab == null)
        {
            return;
        }

        Pool pool = GetPool(prefab);
        RemoveDestroyedCopies(pool);

        while (canGrow && pool.copies.Count < size)
        {
            pool.waiting.Add(CreateCopy(pool));
        }

        while (canShrink && pool.copies.Count > size && pool.waiting.Count > 0)
        {
            GameObject copy = pool.waiting[pool.waiting.Count - 1];
            pool.waiting.RemoveAt(pool.waiting.Count - 1);
            pool.copies.Remove(copy);
            _poolsByCopy.Remove(copy);
            Object.Destroy(copy);
        }
    }

    public static GameObject Spawn(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        return Spawn(prefab, prefab.transform.localPosition, null);
    }

    /// <summary>
    /// The position is a world position: the copy is spawned at the scene root.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Vector3 position)
    {
        return Spawn(prefab, position, null);
    }

    /// <summary>
    /// Spawns a UI popup under the parent, sized to the given fractions of the screen.
    /// </summary>
    public static GameObject SpawnPopup(GameObject prefab, float percentOfScreenWidth, float percentOfScreenHeight, Transform parent)
    {
        if (prefab == null)
        {
            return null;
        }

        GameObject popup = Spawn(prefab, prefab.transform.localPosition, parent);
        RectTransform rectTransform = popup.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            rectTransform.sizeDelta = new Vector2(Screen.width * percentOfScreenWidth, Screen.height * percentOfScreenHeight);
        }
        return popup;
    }

    /// <summary>
    /// The copy is placed (localPosition under parent, or at the root) before it is activated, so
    /// its OnEnable can still move it.
    /// </summary>
    private static GameObject Spawn(GameObject prefab, Vector3 localPosition, Transform parent)
    {
        if (prefab == null)
        {
            return null;
        }

        Pool pool = GetPool(prefab);
        GameObject copy = null;
        while (copy == null && pool.waiting.Count > 0)
        {
            copy = pool.waiting[pool.waiting.Count - 1];
            pool.waiting.RemoveAt(pool.waiting.Count - 1);
        }
        if (copy == null)
        {
            RemoveDestroyedCopies(pool);
            copy = CreateCopy(pool);
        }

        Transform copyTransform = copy.transform;
        copyTransform.SetParent(parent, false);
        copyTransform.localPosition = localPosition;
        copyTransform.localRotation = prefab.transform.localRotation;
        copyTransform.localScale = prefab.transform.localScale;
        copy.SetActive(true);
        return copy;
    }

    /// <summary>
    /// Deactivates a pooled copy and keeps it for reuse. An object from no pool is destroyed.
    /// </summary>
    public static void Recycle(GameObject copy)
    {
        if (copy == null)
        {
            return;
        }

        Pool pool;
        if (!_poolsByCopy.TryGetValue(copy, out pool))
        {
            Object.Destroy(copy);
            return;
        }
        if (pool.waiting.Contains(copy))
        {
            return;
        }

        // Listed as waiting first, so a Recycle reached from its own OnDisable returns early.
        pool.waiting.Add(copy);
        copy.SetActive(false);
        copy.transform.SetParent(holder, false);
    }

    /// <summary>
    /// Destroys every copy of the prefab, spawned or waiting, and forgets its pool.
    /// </summary>
    public static void DestroyAll(GameObject prefab)
    {
        Pool pool;
        if (prefab == null || !_poolsByPrefab.TryGetValue(prefab, out pool))
        {
            return;
        }

        foreach (GameObject copy in pool.copies)
        {
            _poolsByCopy.Remove(copy);
            if (copy != null)
            {
                Object.Destroy(copy);
            }
        }
        _poolsByPrefab.Remove(prefab);
    }

    private static Pool GetPool(GameObject prefab)
    {
        Pool pool;
        if (!_poolsByPrefab.TryGetValue(prefab, out pool))
        {
            pool = new Pool();
            pool.prefab = prefab;
            _poolsByPrefab[prefab] = pool;
        }
        return pool;
    }

    /// <summary>
    /// Made under the inactive holder, so the copy stays asleep until it is spawned.
    /// </summary>
    private static GameObject CreateCopy(Pool pool)
    {
        GameObject copy = Object.Instantiate(pool.prefab, holder);
        pool.copies.Add(copy);
        _poolsByCopy[copy] = pool;
        return copy;
    }

    /// <summary>
    /// Copies can be destroyed outside the pool, e.g. with the scene or with a cleared loader.
    /// </summary>
    private static void RemoveDestroyedCopies(Pool pool)
    {
        for (int i = pool.copies.Count - 1; i >= 0; i--)
        {
            GameObject copy = pool.copies[i];
            if (copy == null)
            {
                pool.copies.RemoveAt(i);
                pool.waiting.Remove(copy);
                _poolsByCopy.Remove(copy);
            }
        }
    }
}
