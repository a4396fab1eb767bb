using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of prefabs (animals, dogs, crows, cages, items, grass, machine visuals, warehouse
/// tiles) instead of instantiating and destroying them. Free copies wait inactive under the parent
/// they were pushed to; every copy handed out is active, under its container, and has had
/// IPoolObject.Init called, whether it is new or reused.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    static ObjectPool instance;
    public static ObjectPool Instance
    {
        get
        {
            // Found on first use, as managers use the pool from their own Awake.
            if (instance == null)
            {
                instance = FindObjectOfType<ObjectPool>();
            }
            return instance;
        }
    }

    // Free copies per prefab, and the prefab each copy was made from.
    Dictionary<GameObject, List<GameObject>> freeObjects = new Dictionary<GameObject, List<GameObject>>();
    Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Makes count inactive copies ahead of time; a count of 0 only registers the prefab.
    /// </summary>
    public void AddToPool(GameObject prefab, int count, Transform parent)
    {
        List<GameObject> free = GetFreeList(prefab);
        for (int i = 0; i < count; i++)
        {
            GameObject copy = Instantiate(prefab, parent);
            prefabOfCopy[copy] = prefab;
            copy.SetActive(false);
            free.Add(copy);
        }
    }

    /// <summary>
    /// Hands out a free copy of prefab, or a new one when forceInstantiate is set or, with
    /// instantiateIfNone, when none is free; otherwise null. The local position, rotation and
    /// scale it had are kept, so callers place it.
    /// </summary>
    public GameObject PopFromPool(GameObject prefab, bool forceInstantiate, bool instantiateIfNone, Transform container)
    {
        GameObject obj = null;
        List<GameObject> free = GetFreeList(prefab);
        if (!forceInstantiate && free.Count > 0)
        {
            obj = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }

        if (obj == null)
        {
            if (!forceInstantiate && !instantiateIfNone)
            {
                return null;
            }
            obj = Instantiate(prefab, container);
            prefabOfCopy[obj] = prefab;
        }

        obj.transform.SetParent(container, false);
        obj.SetActive(true);
        IPoolObject poolObject = obj.GetComponent<IPoolObject>();
        if (poolObject != null)
        {
            poolObject.Init();
        }
        return obj;
    }

    /// <summary>
    /// Deactivates obj, which stops its coroutines, and moves it under parent, so it leaves its
    /// container's children at once. With retain it waits there for its next pop; without, it is
    /// destroyed. An object the pool did not make is only deactivated and moved.
    /// </summary>
    public void PushToPool(GameObject obj, bool retain, Transform parent)
    {
        obj.SetActive(false);
        obj.transform.SetParent(parent, false);

        GameObject prefab;
        if (!prefabOfCopy.TryGetValue(obj, out prefab))
        {
            return;
        }
        if (!retain)
        {
            prefabOfCopy.Remove(obj);
            Destroy(obj);
            return;
        }
        GetFreeList(prefab).Add(obj);
    }

    /// <summary>
    /// Forgets every copy. Called when a level ends or restarts: the copies belong to the scene
    /// being left and are destroyed with it, so none may be handed out again.
    /// </summary>
    public void Reset()
    {
        freeObjects.Clear();
        prefabOfCopy.Clear();
    }

    List<GameObject> GetFreeList(GameObject prefab)
    {
        List<GameObject> free;
        if (!freeObjects.TryGetValue(prefab, out free))
        {
            free = new List<GameObject>();
            freeObjects.Add(prefab, free);
        }
        return free;
    }
}
