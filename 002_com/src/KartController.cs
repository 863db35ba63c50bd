/*
 * Base for all kart controllers: Init stores the world and kart for subclasses, and the tick and
 * debug hooks default to doing nothing.
 */
using UnityEngine;

public abstract class KartController
{
    protected KartWorld world;
    protected KartEntity kart;

    public virtual void Init(KartWorld world, KartEntity kart)
    {
        this.world = world;
        this.kart = kart;
    }

    public virtual void ApplyPreRaceKart(KartEntity kart, float deltaTime)
    {
    }

    public virtual void ApplyToKart(KartEntity kart, float deltaTime)
    {
    }

    public virtual string GetDebugString()
    {
        return string.Empty;
    }

    public virtual void DrawDebug(KartEntity kart)
    {
    }
}
