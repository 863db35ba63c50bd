/*
 * Marks an instance as owned by a PrefabPool. Release sends the instance back to that pool, and
 * destroying it reports back so the pool can lower its created count; an instance with no pool is
 * destroyed instead.
 */
using System;
using com.torvinex.utils;
using UnityEngine;
using Object = System.Object;

namespace com.torvinex.utils
{
public class PooledGameObject : MonoBehaviour
{
	/// <summary>
	/// Reassigned from a shared counter each time the pool wakes this instance.
	/// </summary>
	public uint Uid { get; internal set; }
	// True if this object is currently active and managed by the pool
	public bool Alive { get; internal set; }

	internal PrefabPool Pool;
	/// <summary>
	/// Set by PrefabPool.Create to the pool's OnInstanceDestroyed, so destroying an instance frees
	/// a creation slot.
	/// </summary>
	internal Action Destroyed;

	public void Release()
	{
		if (Pool != null)
		{
			Pool.Release(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		if (Destroyed != null)
		{
			Destroyed();
		}
	}
	
	public static void Release(GameObject go)
	{
		if (go)
		{
			var pooled = go.GetComponent<PooledGameObject>();
			if (pooled)
			{
				pooled.Release();
			}
			else
			{
				// A GameObject without this component is logged and destroyed rather than pooled.
				Logger.Warn("Tried to release GameObject not in pool - " + go.GetHierarchicalPath());
				GameObject.Destroy(go);
			}
		}
	}
}
}
