/// <summary>
/// A part of a KartWorld (karts, track entities, weapons, music, race director), added with
/// KartWorld.Add and ticked with the race.
/// </summary>
public abstract class KartWorldComponent
{
    public KartWorld World { get; internal set; }

    public WorldSetup Setup
    {
        get { return World != null ? World.Setup : null; }
    }

    public virtual void Tick(float deltaTime)
    {
    }
}
