/*
 * Base for per-kart logic: a component is bound once to its kart through SetKart, which throws on
 * a second call, and overrides only the tick, pre-race, checkpoint and debug hooks it needs.
 */
using System;


public abstract class KartComponent : ICheckpointable
{
    public KartEntity Kart;

    public virtual void SetKart(KartEntity kart)
    {
        if (Kart != null)
        {
            throw new Exception("Already has parent Kart.");
        }
        Kart = kart;
    }

    public virtual void OnInit() { }

    public virtual void Tick(float deltaTime) { }

    public virtual void TickPreRace(float deltaTime) { }

    public virtual void SaveToCheckpoint(KartCheckpoint checkpoint) { }

    public virtual void RestoreFromCheckpoint(KartCheckpoint checkpoint) { }

    public virtual void DrawHandles() { }
}
