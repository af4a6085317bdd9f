/*
 * Describes one pool: a prefab, its created instances and whether the pool may grow. An instance
 * counts as free whenever it is inactive in the hierarchy, so callers give objects back simply by
 * deactivating them. A lookup returns the first free instance; when none is free it asks
 * PoolManager for a new one if willGrow is set, and otherwise returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NewPool
{
    [System.Serializable]
    public class Pool
    {
        public string name;
        [Space(5)]
        public GameObject pooledObject;
        public List<GameObject> pooledObjects;
        public int poolAmount = 10;
        public bool willGrow = true;
        public GameObject GetPooledObject()
        {
            for (int i = 0; i < pooledObjects.Count; i++)
            {
                // activeInHierarchy is also false for an object under an inactive parent, so such
                // an object is handed out as free too.
                if (!pooledObjects[i].activeInHierarchy)
                {
                    return pooledObjects[i];
                }
            }
            if (willGrow)
            {
                return PoolManager.AddObjectToPool(this);
            }
            return null;
        }
        /// <summary>
        /// Places the object before activating it, so its OnEnable already sees the new position.
        /// With activateObject false the object stays inactive and can be handed to the next caller
        /// as well.
        /// </summary>
        public GameObject GetPooledObject(Vector3 position, bool activateObject = true)
        {
            for (int i = 0; i < pooledObjects.Count; i++)
            {
                if (!pooledObjects[i].activeInHierarchy)
                {
                    pooledObjects[i].transform.position = position;
                    pooledObjects[i].SetActive(activateObject);
                    return pooledObjects[i];
                }
            }
            if (willGrow)
            {
                GameObject go = PoolManager.AddObjectToPool(this);
                go.transform.position = position;
                go.SetActive(activateObject);
                return go;
            }
            return null;
        }
    }
}
