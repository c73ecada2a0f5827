/*
 * GetPooledInstance, called on the prefab, reuses the most recently returned instance or clones
 * the prefab, then activates it. ReturnToPool, called on an instance, runs the OnReturnToPool
 * hook, deactivates the instance and lists it again on its prefab.
 */
using System.Collections.Generic;
using UnityEngine;

// A pool per prefab, kept on the prefab; its instances know their prefab.
public class PooledObject : MonoBehaviour
{
    private List<PooledObject> _freeInstances;
    private PooledObject _prefab;

    public T GetPooledInstance<T>() where T : PooledObject
    {
        if (_freeInstances == null)
            _freeInstances = new List<PooledObject>();
        // Drops pooled instances destroyed in the meantime, which Unity's null check reports as
        // null.
        _freeInstances.RemoveAll(instance => instance == null);

        PooledObject pooled;
        if (_freeInstances.Count > 0)
        {
            pooled = _freeInstances[_freeInstances.Count - 1];
            _freeInstances.RemoveAt(_freeInstances.Count - 1);
        }
        else
        {
            pooled = Instantiate(this);
            pooled._prefab = this;
        }
        pooled.gameObject.SetActive(true);

        return (T)pooled;
    }

    public T GetPooledInstance<T>(Vector3 position, Transform parent) where T : PooledObject
    {
        T pooled = GetPooledInstance<T>();
        pooled.transform.SetParent(parent);
        pooled.transform.position = position;

        return pooled;
    }

    public void ReturnToPool()
    {
        OnReturnToPool();
        gameObject.SetActive(false);
        // Objects not made by a pool are only deactivated, and Contains stops a second return from
        // listing an instance twice.
        if (_prefab != null && !_prefab._freeInstances.Contains(this))
            _prefab._freeInstances.Add(this);
    }

    protected virtual void OnReturnToPool() { }
}
