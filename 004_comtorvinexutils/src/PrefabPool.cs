/*
 * Creates, recycles and counts instances of a single prefab. TryGet reuses the oldest sleeping
 * instance from a FIFO queue or, while under MaxCreateSize, instantiates a new one. Either way the
 * instance is reparented, activated, given a fresh Uid and sent OnPoolAwake. Release runs
 * OnPoolSleep, then parks the instance inactive under the owner's slept container, or destroys it
 * once the queue holds MaxPoolSize. CreatedCount rises in Create and falls through
 * PooledGameObject's Destroyed callback, so sleeping instances count toward it too.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace com.torvinex.utils
{
public interface IPoolableGameObject
{
	void OnPoolAwake();
	void OnPoolSleep();
}
	
public class PrefabPool
{
	public int CreatedCount { get; private set; }
	public readonly int PrefabId;
	public readonly GameObjectPool Parent;
	public int MaxCreateSize;
	public int MaxPoolSize;
	public bool SimulateAwakeStart;
	public bool HasPoolInterface;
	
	public PrefabPool(int instanceId, GameObjectPool parent)
	{
		PrefabId = instanceId;
		Parent = parent;
	}

	internal PooledGameObject TryGet(GameObject prefab, Transform parent, Vector3 worldPos, Quaternion worldRotation)
	{
		// Rejects a prefab other than the one this pool was keyed on.
		if (PrefabId != prefab.GetInstanceID())
		{
			throw new Exception("Instance ids do not match: " + PrefabId + " vs " + prefab.GetInstanceID() + " to TryGet " + prefab);
		}
		
		if (!parent)
		{
			// Falls back to the owning GameObjectPool's transform.
			parent = Parent.transform;
		}
		
		var obj = DequeueFromPool();
		if (obj)
		{
			obj.transform.SetParent(parent);
			obj.transform.position = worldPos;
			obj.transform.rotation = worldRotation;
			obj.gameObject.SetActive(true);
			
			// Unity does not re-run Awake or Start when an object is reactivated, so these
			// broadcasts invoke them again on the instance and its children.
			if (SimulateAwakeStart)
			{
				obj.BroadcastMessage("Awake", SendMessageOptions.DontRequireReceiver);
				obj.BroadcastMessage("Start", SendMessageOptions.DontRequireReceiver);
			}
			Parent.InstanceReused.Dispatch(obj);
		}
		else if(MaxCreateSize <= 0 || CreatedCount < MaxCreateSize)
		{
			// Reached only when nothing is asleep; example: MaxCreateSize 3 with 3 created returns
			// null instead of creating.
			obj = Create(prefab, worldPos, worldRotation);
			if (obj)
			{
				// Create has already placed the instance, and SetParent keeps its world position
				// by default.
				obj.transform.SetParent(parent);
				obj.gameObject.SetActive(true);
			}
		}
		
		if (obj)
		{
			OnObjectAwake(obj);
		}
		return obj;
	}
	
	public void PrePool(GameObject prefab, int count)
	{
		if (PrefabId != prefab.GetInstanceID())
		{
			throw new Exception("Instance ids do not match: " + PrefabId + " vs " + prefab.GetInstanceID() + " to PrePool " + prefab);
		}
		
		while (count > 0)
		{
			count--;
			// Pre-pooled instances are created at the origin, count toward CreatedCount and are
			// queued without checking MaxPoolSize.
			var obj = Create(prefab, Vector3.zero, Quaternion.identity);
			if (obj)
			{
				EnqueueToPool(obj);
			}
		}
	}
	
	private PooledGameObject Create(GameObject prefab, Vector3 worldPos, Quaternion worldRotation)
	{
		var go = (GameObject)GameObject.Instantiate(prefab, worldPos, worldRotation);
		var ps = go.GetComponent<PoolingSettings>();
		// The settings only matter on the prefab, so each copy drops its own.
		if (ps != null)
			GameObject.Destroy(ps);

		var obj = go.AddMissingComponent<PooledGameObject>();
		
		obj.Pool = this;
		obj.Destroyed = OnInstanceDestroyed;

		CreatedCount += 1;
		Parent.InstanceCreated.Dispatch(obj);
		
		return obj;
	}

	private PooledGameObject DequeueFromPool()
	{
		// Skips queue entries whose objects were destroyed while asleep.
		while (asleepPool.Count > 0)
		{
			var obj = asleepPool.Dequeue();
			if (obj) {
				return obj;
			}
		}
		return null;
	}
	
	private void EnqueueToPool(PooledGameObject obj)
	{
		obj.gameObject.SetActive(false);
		obj.transform.SetParent(Parent.SleptContainer);
		Parent.InstanceSlept.Dispatch(obj);
		// InstanceSlept handlers may destroy the object, so only a surviving object is queued.
		if (obj)
		{
			asleepPool.Enqueue(obj);
		}
	}
	
	public void Release(PooledGameObject obj)
	{
		if (obj)
		{
			// Releasing an instance that is already asleep does nothing; Contains scans the whole
			// queue.
			if (!asleepPool.Contains(obj))
			{
				OnObjectSleep(obj);

				// sleep callbacks may have destroyed the object
				if (!obj) {
					return;
				}

				// Example: MaxPoolSize 2 with 2 asleep means a third released instance is
				// destroyed.
				if (MaxPoolSize <= 0 || AsleepCount < MaxPoolSize)
				{
					EnqueueToPool(obj);
				}
				else
				{
					GameObject.Destroy(obj.gameObject);
				}
			}
		}
	}
	
	void OnInstanceDestroyed()
	{
		CreatedCount -= 1;
	}

	public int AsleepCount
	{
		get
		{
			return asleepPool.Count;
		}
	}
	
	private void OnObjectAwake(PooledGameObject obj)
	{
		obj.Alive = true;
		obj.Uid = GetNextUid();
		if (HasPoolInterface)
		{
			var list = obj.GetComponents<IPoolableGameObject>();
			for (int i = 0, count = list.Length; i < count; i++)
			{
				var poolable = list[i];
				if (poolable != null)
				{
					poolable.OnPoolAwake();
				}
			}
		}
	}
	
	private void OnObjectSleep(PooledGameObject obj)
	{
		obj.Alive = false;
		if (HasPoolInterface)
		{
			var list = obj.GetComponents<IPoolableGameObject>();
			for (int i = 0, count = list.Length; i < count; i++)
			{
				var poolable = list[i];
				if (poolable != null)
				{
					poolable.OnPoolSleep();
				}
			}
		}
	}
	
	/// <summary>
	/// Static, so Uids are shared across all pools; the pre-increment makes the first Uid 1.
	/// </summary>
	static private uint _prevUid;
	
	static private uint GetNextUid()
	{
		return ++_prevUid;
	}
	
	private Queue<PooledGameObject> asleepPool = new Queue<PooledGameObject>();
}
}
