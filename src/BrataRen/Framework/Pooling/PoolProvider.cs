/*
 * Pools GameObjects made from a set of prefabs held by a ScriptableObject service.
 * RequestGameObject reuses a free object of the given name or instantiates the prefab of that
 * name. The DestroyGameObject extension sends objects back through ReturnGameObject, which keeps
 * pooled objects and destroys the rest.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services;
using UnityEngine;

namespace BrataRen.Framework.Pooling
{
    /// <summary>
    /// Hands out pooled copies of its prefabs; DestroyGameObject gives them back.
    /// </summary>
    public class PoolProvider : ScriptableObject, IService
    {
        [SerializeField] GameObject[] pooledPrefabs;
        private readonly List<GameObject> pooled = new List<GameObject>();
        private readonly List<GameObject> free = new List<GameObject>();

        public GameObject RequestGameObject(string objectName)
        {
            var pooledObject = this.free.Find(o => o.name == objectName);
            if (pooledObject != null)
            {
                this.free.Remove(pooledObject);
                return pooledObject;
            }
            pooledObject = Instantiate(Array.Find(this.pooledPrefabs, p => p.name == objectName));
            // New objects come back inactive, like reused ones, so the caller activates them.
            pooledObject.SetActive(false);
            this.pooled.Add(pooledObject);
            return pooledObject;
        }

        public void ReturnGameObject(GameObject pooledObject)
        {
            // Objects this pool never created are destroyed rather than kept.
            if (!this.pooled.Contains(pooledObject))
            {
                Destroy(pooledObject);
                return;
            }
            pooledObject.SetActive(false);
            pooledObject.transform.SetParent(null);
            // Stops a second return from putting the same object into the free list twice.
            if (!this.free.Contains(pooledObject))
            {
                this.free.Add(pooledObject);
            }
        }
    }

    public static class PoolExtensions
    {
        public static void DestroyGameObject(this GameObject gameObject)
        {
            ServiceLocator.Instance.GetService<PoolProvider>().ReturnGameObject(gameObject);
        }
    }
}
