/*
 * Builds every inspector-listed pool in Awake: fills it with poolAmount inactive copies of its
 * prefab and indexes it by name for the static lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NewPool
{
    public class PoolManager : MonoBehaviour
    {
        static PoolManager instance;
        public List<Pool> pools;
        Dictionary<string, Pool> poolsDictionary;

        private void Awake()
        {
            // Static calls go to the manager that woke last; GetPoolByName works only after some
            // Awake has run.
            instance = this;
            poolsDictionary = new Dictionary<string, Pool>();
            foreach (var pool in pools)
            {
                pool.pooledObjects = new List<GameObject>();
                for (int i = 0; i < pool.poolAmount; i++)
                {
                    AddObjectToPool(pool);
                }
                // Dictionary.Add throws on a repeated pool name.
                poolsDictionary.Add(pool.name, pool);
            }
        }

        public static GameObject AddObjectToPool(Pool pool)
        {
            GameObject go = Instantiate(pool.pooledObject);
            go.SetActive(false);
            pool.pooledObjects.Add(go);
            return go;
        }

        public static Pool GetPoolByName(string poolName)
        {
            // An unknown name throws KeyNotFoundException.
            return instance.poolsDictionary[poolName];
        }
    }
}
