/*
 * Plays all child particle systems when the pool wakes it. Each frame with AutoRelease set, it
 * releases itself once none of the systems is alive. Stop halts emission and re-arms AutoRelease,
 * so the release follows once the remaining particles die out.
 */
using UnityEngine;

namespace com.torvinex.utils
{
public class PooledParticle: MonoBehaviour, IPoolableGameObject
{
	public bool AutoRelease = true; // If this particle should be released when everything stops playing
	
	public static bool StopAllForDebug;
	
	private ParticleSystem[] particles;

	protected virtual void Awake()
	{
		// Cached once here, so particle systems added later are not tracked.
		particles = GetComponentsInChildren<ParticleSystem>();
	}
	
	public virtual void Stop()
	{
		AutoRelease = true;
		if (particles != null)
		{
			for (var i = particles.Length - 1; i >= 0; i--)
			{
				var p = particles[i];
				if (p && p.isPlaying)
				{
					p.Stop();
				}
			}
		}
		else
		{
			// With no cached array there is nothing to wait on, so the object is released at once.
			Destroy();
		}
	}
	
	//IPoolableGameObject
	public virtual void OnPoolAwake()
	{
		if (particles != null)
		{
			for (var i = particles.Length - 1; i >= 0; i--)
			{
				var p = particles[i];
				if (p && !p.isPlaying)
				{
					p.Play();
				}
			}
		}
	}
	
	public virtual void OnPoolSleep()
	{
		// Re-armed on sleep so a reused instance auto-releases even if a caller had cleared the
		// flag.
		AutoRelease = true;
	}
	
	
	protected virtual void LateUpdate()
	{
		if (!AutoRelease)
		{
			return;
		}
		var allDone = true;
		// A null array gives a start index of -1, so the loop is skipped, allDone stays true and
		// the object is released on its first LateUpdate.
		for (var i = particles == null ? -1 : particles.Length - 1; i >= 0; i--)
		{
			var p = particles[i];
			// IsAlive(false) checks only this system; child systems are separate entries in the
			// array and are checked on their own.
			if (p.IsAlive(false))
			{
				allDone = false;
				break;
			}
		}
		if (allDone)
		{
			Destroy();
		}
	}

	public virtual void Destroy()
	{
		var pooled = GetComponent<PooledGameObject>();
		if (pooled)
		{
			pooled.Release();
		}
		else
		{
			GameObject.Destroy(gameObject);
		}
	}
}
}
