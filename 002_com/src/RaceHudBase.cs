/*
 * Shared base for race HUD panels: Init stores the kart and world, subclasses override SetState
 * and DoUpdate, and the protected On helpers raise the continue, quit and skip events to any
 * subscribers.
 */
using UnityEngine;

public abstract class RaceHudBase : MonoBehaviour
{
    protected KartEntity kart;
	protected KartWorld world;
	
	public event System.Action EventOnContinue;
	public event System.Action EventOnQuit;
	public event System.Action EventOnSkip;

	public virtual void Init( KartEntity kart, KartWorld world )
	{
		this.kart = kart;
		this.world = world;
	}
	
	public virtual void SetState (RaceHud.State newState)
	{
		
	}
	
	public virtual void DoUpdate()
	{
	}
	
	protected virtual void OnContinue()
	{
		if( EventOnContinue != null )
		{
			EventOnContinue();
		}
	}
	
	protected virtual void OnQuit()
	{
		if( EventOnQuit != null )
		{
			EventOnQuit();
		}
	}

	protected void OnSkip()
	{
		if( EventOnSkip != null )
		{
			EventOnSkip();
		}
	}

	protected bool CanSkip()
	{
		// True only for a Debug world setup; a missing world or setup gives false.
		return world != null && world.Setup != null && world.Setup.Type == WorldSetup.SetupType.Debug;
	}
}
