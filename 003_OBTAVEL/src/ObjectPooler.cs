/*
 * Describes one pool: a prefab and its instances. GetPooledObject returns the first instance that
 * is inactive in the hierarchy; if none is free, it asks PoolManager to add one when willGrow is
 * set, and otherwise returns null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPooler 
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
			if (!pooledObjects [i].activeInHierarchy) 
			{
				return pooledObjects [i];
			}
		}

		if (willGrow) 
		{			
			return PoolManager.instance.AddObjectToPool(this);
		}	
		return null;
	}	
}
