#if !OFFLINE
    using System;
    using System.Collections.Generic;
    using UnityEngine;


/// <summary>
/// Builds a recording of a Kart's best lap so far.  Can be used to create a ghost.
/// </summary>
public class KartGhostRecorder : KartComponent
{
    private const float RECORD_RATE = 0.05f;

    public Action<List<KartSync>, KartEntity> OnSpawnGhost;

    private float timeSinceRecord;

    private List<KartSync> bestLap;
    private List<KartSync> currentLap;

    private int prevLap;

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);

        timeSinceRecord += deltaTime;
        if (Kart.status.GetLap() > prevLap)
        {
            if (prevLap > 0)
            {
                RecordPossibleBestLap();
            }
            currentLap = null;

            prevLap = Kart.status.GetLap();

            timeSinceRecord = RECORD_RATE;

            if (bestLap != null)
            {
                SpawnGhost();
            }
        }

        if (timeSinceRecord >= RECORD_RATE)
        {
            RecordSnapshot();
        }
    }

    private void SpawnGhost()
    {
        if (OnSpawnGhost != null)
        {
            OnSpawnGhost.Invoke(bestLap, Kart);
        }
    }

    private void RecordPossibleBestLap()
    {
        if (currentLap != null)
        {
            if (bestLap == null)
            {
                bestLap = currentLap;
            }
            else if (Kart.status.GetPrevLap() <= Kart.status.GetBestLap())
            {
                bestLap = currentLap;
            }
        }
    }

    private void RecordSnapshot()
    {
        timeSinceRecord = 0;

        if (currentLap == null)
        {
            currentLap = new List<KartSync>();
        }

        KartSync sync = Kart.CreateKartSync();
        sync.KartSnapshot.timeMs = (long)(Kart.World.TimePassed * 1000);

        LocalPlayerKartController controller = Kart.GetController() as LocalPlayerKartController;
        if (controller != null)
        {
            sync.Throttle = controller.GetThrottle();
            sync.Steer = controller.GetSteer();
        }

        currentLap.Add(sync);
    }
}
#endif
