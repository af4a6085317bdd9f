/*
 * Builds every configured pool in Awake, filling each with poolAmount inactive instances and
 * indexing the pools by name. Other scripts fetch pools by name later, as UIManager does in Start,
 * so lookups rely on this Awake having run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;
    public List<ObjectPooler> pools;
    public Dictionary<string, ObjectPooler> poolsDictionary;

    private void Awake()
    {
        // Only the first manager becomes the shared instance, but every manager still builds its
        // own pools.
        if (instance == null)
        {
            instance = this;
        }
        poolsDictionary = new Dictionary<string, ObjectPooler>();
        foreach (var pool in pools)
        {
            InitializePool(pool);
            // Dictionary.Add throws if two pools share a name.
            poolsDictionary.Add(pool.name, pool);
        }
    }

    private void InitializePool(ObjectPooler pool)
    {
        pool.pooledObjects = new List<GameObject>();
        for (int i = 0; i < pool.poolAmount; i++)
        {
            GameObject go = Instantiate(pool.pooledObject);
            go.SetActive(false);
            pool.pooledObjects.Add(go);
        }
    }

    public GameObject AddObjectToPool(ObjectPooler pool)
    {
        GameObject go = Instantiate(pool.pooledObject);
        go.SetActive(false);
        pool.pooledObjects.Add(go);
        return go;
    }

    public ObjectPooler GetPoolByName(string poolName)
    {
        // An unknown name throws KeyNotFoundException.
        return poolsDictionary[poolName];
    }
}
