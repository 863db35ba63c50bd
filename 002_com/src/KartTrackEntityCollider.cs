/*
 * Keeps the indices of the track entities the kart is touching. Each Tick it first sends leave
 * events, then enter events, then lets every touched entity act on the kart. Entities are
 * identified by their position in the world's entity list.
 */
using System;
using System.Collections.Generic;
using System.Text;


/// <summary>
/// Tracks which track entities this Kart is touching and notifies them on enter, stay and leave.
/// </summary>
public class KartTrackEntityCollider
{
    private KartEntity Kart;

    /// <summary>
    /// Indices into World.TrackEntities.Entities, each held at most once thanks to the Contains
    /// check on enter.
    /// </summary>
    private List<int> entitiesCollided = new List<int>();

    public KartTrackEntityCollider() {}

    public void SetKart(KartEntity kart)
    {
        if (Kart != null)
        {
            throw new Exception("Already has parent Kart.");
        }
        Kart = kart;
    }

    public void Tick(float deltaTime)
    {
        List<TrackEntity> entities = Kart.World.TrackEntities.Entities;
        
        //first take care of left/exit
        for (int i = entitiesCollided.Count - 1; i >= 0; i--)
        {
            int collidedIndex = entitiesCollided[i];
            TrackEntity entity = entities[collidedIndex];

            if (entity.IsKartLeft(this.Kart))
            {
                entity.OnKartLeft(Kart);
                // Removes by value, which is the same as removing index i because the indices are
                // unique.
                entitiesCollided.Remove(collidedIndex);
            }
        }

        if (Kart != null && Kart.World != null)
        {
            for (int i = 0, len = entities.Count; i < len; i++)
            {
                TrackEntity entity = entities[i];
                if (!entitiesCollided.Contains(i) && entity.IsKartEntered(this.Kart))
                {
                    entitiesCollided.Add(i);
                    entity.OnKartEntered(Kart);
                }
            }
        }

        // Runs after the enter pass, so an entity entered this tick already applies to the kart in
        // the same tick.
        for (int i = 0, len = entitiesCollided.Count; i < len; i++)
        {
            entities[entitiesCollided[i]].ApplyToTouchingKart(Kart, deltaTime);
        }
    }

    public string GetDebugHandleString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (int index in entitiesCollided)
        {
            sb.Append(Kart.World.TrackEntities.Entities[index]);
        }
        return sb.ToString();
    }
}
