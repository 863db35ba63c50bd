/*
 * Provides a lazily created pool singleton and PooledVfxToggle, which shows or hides one pooled
 * prefab instance under a parent. Setting Active to true takes a particle or plain object from the
 * pool. Setting it to false hands the object back.
 */
using UnityEngine;
using com.torvinex.utils;

public class OrcaGameObjectPool : GameObjectPool
{    
	private static OrcaGameObjectPool _instance;
	
	public static new OrcaGameObjectPool Instance
	{
		get { 
			// The Unity object test also treats a destroyed pool as missing, so a new "Pooling"
			// object is built.
			if (! _instance) {
				_instance = (new GameObject("Pooling")).AddComponent<OrcaGameObjectPool>();
			}
			return _instance; 
		}
	}

	protected override void SetupPoolSettings(PrefabPool pool, GameObject prefab)
	{
		base.SetupPoolSettings(pool, prefab);
	}
}


public class PooledVfxToggle
{
	private GameObject Prefab;
	private Transform Parent;
	private bool IsParticle;

	public Quaternion LocalRotation = Quaternion.identity;
	public Vector3 LocalPosition;
	private PooledGameObject go;
	private PooledParticle particle;

	public PooledVfxToggle(GameObject prefab, GameObject parent, bool isParticle, bool prepool = true)
	{
		Prefab = prefab;
		Parent = parent == null ? null : parent.transform;
		IsParticle = isParticle;
		if(prepool)
		{
			OrcaGameObjectPool.Instance.PrePool(prefab, 1);				
		}
	}

	private bool _active = false;
	public bool Active
	{
		get { return _active; }
		set { SetActive(value); }
	}

	public void SetActive(bool active)
	{
		// Repeated sets are ignored, so one toggle never holds two pooled instances.
		if(_active == active)
			return;

		_active = active;

		if(active)
		{
			if(IsParticle)
			{
				// LocalPosition and LocalRotation are read only here, at activation; changing them
				// later does not move a live instance.
				particle = OrcaGameObjectPool.Instance.TryGetParticle(Prefab, Parent, LocalPosition, LocalRotation, true, true);
				if(particle)
				{
					// AutoRelease stays off while active so the particle is kept until the toggle
					// turns off.
					particle.AutoRelease = false;
					go = particle.GetComponent<PooledGameObject>();
				}
			}
			else
			{
				go = OrcaGameObjectPool.Instance.TryGet(Prefab, Parent, LocalPosition, LocalRotation, true, true);
			}
		}
		else
		{
			if(particle)
			{
				// A particle is stopped with AutoRelease turned back on, rather than released
				// directly like a plain object.
				particle.AutoRelease = true;
				particle.Stop();
				particle = null;
			}
			else if(go)
			{
				go.Release();
			}

			go = null;
		}
	}	
}
