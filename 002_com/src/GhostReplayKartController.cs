/*
 * Plays back a recorded list of KartSync snapshots. SetReplay copies the list and lines its first
 * timestamp up with the current world time. Each tick snaps the kart to the next snapshot once its
 * time is due, at most one per tick, and drives handling with the last applied snapshot's throttle
 * and steer.
 */
using System.Collections.Generic;
using System.Linq;

public class GhostReplayKartController : KartController
{
    private List<KartSync> replay;
    private float timeOffset;
    private KartSync lastKartSync;

    public void Init(KartWorld world, KartEntity kart)
    {
        base.Init(world, kart);
    }

    public void SetReplay(List<KartSync> syncs)
    {
        this.replay = syncs.ToList();
        if (this.replay != null && this.replay.Count > 0)
        {
            // First snapshot at 12000 ms with 3 s of world time gives an offset of 9000, so the
            // first snapshot is due immediately.
            timeOffset = replay[0].KartSnapshot.timeMs - (long)(kart.World.TimePassed * 1000);
        }
    }

    public override void ApplyToKart(KartEntity kart, float deltaTime)
    {
        base.ApplyToKart(kart, deltaTime);
        
        if (this.replay != null && this.replay.Count > 0)
        {
            if ((kart.World.TimePassed * 1000) + timeOffset >= replay[0].KartSnapshot.timeMs)
            {
                lastKartSync = replay[0];
                replay.RemoveAt(0);
                kart.ResetToSync(lastKartSync);
            }
        }

        kart.UpdateHandling(lastKartSync.Throttle, lastKartSync.Steer, deltaTime);
    }
}
