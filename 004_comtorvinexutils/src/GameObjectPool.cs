/*
 * Keeps one PrefabPool per prefab, keyed by the prefab's instance ID, and hands out instances
 * placed at a requested position, rotation and parent. The TryGet and TryGetParticle overloads
 * turn parent-relative or default placement into world coordinates and all lead into the virtual
 * world-space TryGet. That method looks up the prefab's pool, creating it on first use, and
 * delegates to it. A new pool takes its caps and its Awake/Start simulation flag from a
 * PoolingSettings component on the prefab, or else from this component's defaults. Sleeping
 * instances are parked under a lazily created, inactive "slept" child, and the pools dispatch the
 * three signals as instances are created, reused or put to sleep.
 */
using System.Collections.Generic;
using Object = System.Object;
using UnityEngine;

namespace com.torvinex.utils
{
public class GameObjectPool: MonoBehaviour
{
	/// <summary>
	/// Sleeping-instance cap for prefabs without PoolingSettings; zero or less means no cap, since
	/// PrefabPool.Release accepts any count when MaxPoolSize &lt;= 0.
	/// </summary>
	public int DefaultMaxPoolSize;
	/// <summary>
	/// Creation cap for prefabs without PoolingSettings; zero or less lets PrefabPool.TryGet
	/// instantiate without limit.
	/// </summary>
	public int DefaultMaxCreateSize;
	
	public readonly Signal<PooledGameObject> InstanceCreated = new Signal<PooledGameObject>();
	public readonly Signal<PooledGameObject> InstanceReused = new Signal<PooledGameObject>();
	public readonly Signal<PooledGameObject> InstanceSlept = new Signal<PooledGameObject>();

	protected Transform _sleptContainer;
	
	/// <summary>
	/// Keyed by GetInstanceID of the prefab passed in, so two different prefab objects get separate
	/// pools even if their contents match.
	/// </summary>
	private Dictionary<int, PrefabPool> poolsByInstanceId = new Dictionary<int, PrefabPool>();

	public void PrePool(GameObject prefab, int count)
	{
		// Unity's object truthiness makes a null or destroyed prefab a silent no-op.
		if (prefab)
		{
			var pool = GetOrCreatePool(prefab);
			pool.PrePool(prefab, count);
		}
	}
	
	/// <summary>
	/// Returns null when the prefab is null, or when the pool has no sleeping instance and has
	/// reached MaxCreateSize.
	/// </summary>
	public virtual PooledGameObject TryGet(GameObject prefab, Vector3 worldPos, Quaternion worldRotation, Transform parent = null)
	{
		if (prefab == null) 
		{
			return null;
		}
		
		var pool = GetOrCreatePool(prefab);
		return pool.TryGet(prefab, parent, worldPos, worldRotation);
	}

	public PooledGameObject TryGet(GameObject prefab, Transform parent = null)
	{
		if (parent)
		{
			// Without explicit placement the instance takes the parent's world position and
			// rotation.
			return TryGet(prefab, parent.position, parent.rotation, parent);
		}
		else
		{
			return TryGet(prefab, Vector3.zero, Quaternion.identity, null);
		}
	}
	
	public PooledGameObject TryGet(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation, bool posIsLocal = false, bool rotIsLocal = false)
	{
		if (parent)
		{
			if (posIsLocal)
			{
				// Example: local (0,1,0) under an unrotated, unscaled parent at (5,0,0) becomes
				// world (5,1,0).
				position = parent.TransformPoint(position);
			}
			if (rotIsLocal)
			{
				// Composes the parent's world rotation with the given local rotation.
				rotation = parent.rotation * rotation;
			}
		}
		return TryGet(prefab, position, rotation, parent);
	}

	public PooledParticle TryGetParticle(GameObject prefab, Transform parent = null)
	{
		if (parent)
		{
			return TryGetParticle(prefab, parent.position, parent.rotation, parent);
		}
		else
		{
			return TryGetParticle(prefab, Vector3.zero, Quaternion.identity, null);
		}
	}
	
	public PooledParticle TryGetParticle(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation, bool posIsLocal = false, bool rotIsLocal = false)
	{
		if (parent)
		{
			if (posIsLocal)
			{
				position = parent.TransformPoint(position);
			}
			if (rotIsLocal)
			{
				rotation = parent.rotation * rotation;
			}
		}
		return TryGetParticle(prefab, position, rotation, parent);
	}
	
	public PooledParticle TryGetParticle(GameObject prefab, Vector3 worldPos, Quaternion worldRotation, Transform parent = null)
	{
		var obj = TryGet(prefab, worldPos, worldRotation, parent);
		// The returned instance is made to carry a PooledParticle; the result is null when no
		// instance could be obtained.
		return obj ? obj.gameObject.AddMissingComponent<PooledParticle>() : null;
	}
	
	public PrefabPool GetOrCreatePool(GameObject prefab)
	{
		PrefabPool pool;
		var instanceId = prefab.GetInstanceID();
		if (!poolsByInstanceId.TryGetValue(instanceId, out pool))
		{
			pool = new PrefabPool(instanceId, this);
			// Checked once, on the prefab, when the pool is created; PrefabPool uses it to decide
			// whether to look for OnPoolAwake/OnPoolSleep receivers.
			pool.HasPoolInterface = prefab.GetComponent<IPoolableGameObject>() != null;
			// Settings are read only when the pool is first created, so later edits to the
			// prefab's PoolingSettings do not reach an existing pool.
			SetupPoolSettings(pool, prefab);
			poolsByInstanceId[instanceId] = pool;
		}
		return pool;
	}

	protected virtual void SetupPoolSettings(PrefabPool pool, GameObject prefab)
	{
		var settings = prefab.GetComponent<PoolingSettings>();
		if (settings)
		{
			pool.MaxCreateSize = settings.MaxCreateSize;
			pool.MaxPoolSize = settings.MaxPoolSize;
			pool.SimulateAwakeStart = settings.SimulateAwakeStart;
		}
		else
		{
			pool.MaxCreateSize = DefaultMaxCreateSize;
			pool.MaxPoolSize = DefaultMaxPoolSize;
		}
	}

	public virtual Transform SleptContainer
	{
		get
		{
			if (_sleptContainer == null)
			{
				var go = new GameObject("slept");
				go.transform.SetParent(transform);
				// An inactive container keeps every parked child inactive in the hierarchy as
				// well.
				go.SetActive(false);
				_sleptContainer = go.transform;
			}
			return _sleptContainer;
		}
	}

	public static void Release(GameObject go)
	{
		PooledGameObject.Release(go);
	}
}
}
