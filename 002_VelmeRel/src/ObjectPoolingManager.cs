using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Process-wide registry of pools keyed by name. Creation uses double-checked locking on syncRoot.
/// </summary>
public class ObjectPoolingManager
{

    static volatile ObjectPoolingManager instance;

    Dictionary<string, ObjectPool> objectPools;

    static object syncRoot = new System.Object();

    private ObjectPoolingManager()
    {
        objectPools = new Dictionary<string, ObjectPool>();
    }

    public static ObjectPoolingManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                        instance = new ObjectPoolingManager();
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Creates a pool in the pool manager
    /// </summary>
    /// <param name="name">Name of the pool</param>
    /// <param name="objToPool">Object to pool</param>
    /// <param name="parent">Parent of the pooled objects</param>
    /// <param name="initialPoolSize">Initial pool size</param>
    /// <param name="maxPoolSize">Maximum pool size</param>
    /// <param name="shouldShrink">Allow the pool to shrink</param>
    public bool CreatePool(string name, GameObject[] objToPool, Transform parent, int initialPoolSize, int maxPoolSize, bool shouldShrink)
    {
        // An existing name returns false and keeps the first pool, with its prefabs, parent and
        // sizes.
        if (Instance.objectPools.ContainsKey(name))
            return false;

        ObjectPool pool = new ObjectPool(objToPool, parent, initialPoolSize, maxPoolSize, shouldShrink);

        Instance.objectPools.Add(name, pool);

        return true;
    }

    /// <summary>
    /// Throws if no pool named objName exists.
    /// </summary>
    public GameObject GetObject(string objName)
    {
        //Utilized to get objects from the pool
        return Instance.objectPools[objName].GetObject();
    }

    public void ShufflePooledList(string objName)
    {
        instance.objectPools[objName].ShuffleObjectsList();
    }

    /// <summary>
    /// Drops every pool, and the next Instance starts empty. The pooled GameObjects themselves are
    /// not destroyed here.
    /// </summary>
    public static void Destroy()
    {
        instance = null;
    }

}
