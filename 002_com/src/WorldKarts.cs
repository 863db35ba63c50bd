using System;
using System.Collections.Generic;

/// <summary>
/// The karts of a world, ticked in the order they were added.
/// </summary>
public class WorldKarts : KartWorldComponent
{
    public readonly List<KartEntity> Karts = new List<KartEntity>();

    public void Add(KartEntity kart)
    {
        Karts.Add(kart);
    }

    public void Remove(KartEntity kart)
    {
        Karts.Remove(kart);
    }

    /// <summary>
    /// Calls action for each kart until it returns false.
    /// </summary>
    public void ForEachKart(Func<KartEntity, bool> action)
    {
        foreach (KartEntity kart in Karts.ToArray())
        {
            if (!action(kart))
            {
                return;
            }
        }
    }

    public override void Tick(float deltaTime)
    {
        foreach (KartEntity kart in Karts.ToArray())
        {
            kart.Tick(deltaTime);
        }
    }

    public void TickPreRace(float deltaTime)
    {
        foreach (KartEntity kart in Karts.ToArray())
        {
            kart.TickPreRace(deltaTime);
        }
    }
}
