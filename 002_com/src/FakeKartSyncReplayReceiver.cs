/*
 * Replays recorded kart syncs by server time: Populate stores the list, SetTime pushes syncs in
 * the elapsed window to KartSyncReceived, and GetNextSyncs previews upcoming ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FakeKartSyncReplayReceiver : IKartSyncable
{
    private List<FakeKartSyncPoint> allSyncs;

    public Action<KartSync> KartSyncReceived { get ; set; }
    public Func<KartSync> KartSyncRequested { get; set; }

    public FakeKartSyncReplayReceiver()
    {
    }

    public void Populate(List<FakeKartSyncPoint> syncs)
    {
        this.allSyncs = syncs;
    }

    public void SetTime(long timeNowMs, long lastTimeNowMs)
    {
        // Send all pending syncs
        foreach (var fakeSync in allSyncs)
        {
            // Window excludes the last time and includes now, so last 100, now 200 delivers a sync
            // at 200 but not one at 100.
            if (fakeSync.serverTimeMs > lastTimeNowMs && fakeSync.serverTimeMs <= timeNowMs)
            {
                KartSyncReceived(fakeSync.sync);
            }
        }
    }

    public List<FakeKartSyncPoint> GetNextSyncs(long compareTime)
    {
        List<FakeKartSyncPoint> output = new List<FakeKartSyncPoint>();

        foreach (var fakeSync in allSyncs)
        {
            if (fakeSync.serverTimeMs > compareTime)
            {
                output.Add(fakeSync);

                // Checked after adding, so up to 11 syncs are returned, in list order.
                if (output.Count > 10)
                {
                    break;
                }
            }
        }

        return output;
    }
}
