/*
 * Keeps a kart world's track entities and advances each one, in insertion order, on every world
 * tick.
 */
using com.torvinex.orca.config;
using System.Collections.Generic;

public class WorldTrackEntities : KartWorldComponent
{
    public readonly List<TrackEntity> Entities = new List<TrackEntity>();

    public WorldTrackEntities()
    {
    }

    public override void Tick(float deltaTime)
    {
        foreach(var entity in Entities)
        {
            entity.Tick(deltaTime);
        }
    }

    public void Add(TrackEntity entity)
    {
        this.Entities.Add(entity);
    }
}
