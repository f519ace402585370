/*
 * Pool of reusable GameObjects made from several prefabs. The constructor pre-creates inactive
 * copies under parent. GetObject shuffles the list and hands out the first inactive copy. When no
 * copy is free, it creates one more from a random prefab, as long as the pool holds fewer than
 * maxPoolSize. activeSelf is the only in-use marker, so callers claim an object by activating it
 * and return it by deactivating it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    private List<GameObject> pooledObjects;

    private GameObject[] pooledObj;

    private int maxPoolSize; //maximum number of objects to pool

    private int initialPoolSize;

    private Transform _parent;

    System.Random rnd = new System.Random();

    public ObjectPool(GameObject[] objects, Transform parent, int initialPoolSize, int maxPoolSize, bool shouldShrink)
    {
        this.pooledObjects = new List<GameObject>();

        for (int i = 0; i < initialPoolSize; i++)
        {
            GameObject obj;
            // The first copies follow prefab order and later ones use a random prefab: with 3
            // prefabs and a size of 5, the copies are 0, 1, 2 and then two random ones.
            if (i >= objects.Length)
                obj = objects[UnityEngine.Random.Range(0, objects.Length)];
            else
                obj = objects[i];

            GameObject newObj = UnityEngine.Object.Instantiate(obj, obj.transform.position, obj.transform.rotation);

            newObj.SetActive(false);
            _parent = parent;
            // Passing false keeps the prefab's local transform relative to the parent.
            newObj.transform.SetParent(_parent, false);

            this.pooledObjects.Add(newObj);
        }

        this.maxPoolSize = maxPoolSize;
        this.pooledObj = objects;
        this.initialPoolSize = initialPoolSize;
    }

    public GameObject GetObject()
    {
        //shuffle pooled objects list for better randoming
        ShuffleObjectsList();

        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (pooledObjects[i].activeSelf == false)
            {
                return pooledObjects[i];
            }
        }

        //if no inactive object found, create a new object if the maxPoolSize can allow
        if (maxPoolSize > pooledObjects.Count)
        {
            var newObj = pooledObj[UnityEngine.Random.Range(0, pooledObj.Length)];
            var newGameObj = GameObject.Instantiate(newObj, newObj.transform.position, Quaternion.identity);
            newGameObj.transform.SetParent(_parent);
            pooledObjects.Add(newGameObj);

            return newGameObj;
        }

        return null;
    }

    public void ShuffleObjectsList()
    {

        // Fisher–Yates: n walks down from Count-1 to 1, swapping slot n with a random k from 0 to
        // n. With 3 items, k is drawn from 0–2 and then from 0–1.
        int n = pooledObjects.Count;
        while (n > 1)
        {
            n--;
            int k = rnd.Next(n + 1);

            GameObject value = pooledObjects[k];
            pooledObjects[k] = pooledObjects[n];
            pooledObjects[n] = value;
        }
    }
}
