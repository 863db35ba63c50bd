/*
 * Tracks lap, lap times and total race time for one kart, taking the lap count from the track
 * runner each Tick. Position and gaps are only stored here and are set from outside. Timers stop
 * once the lap passes the race's lap count, while the lap keeps following the runner.
 */
using JsonFx.Json;
using UnityEngine;


/// <summary>
/// Responsible for logic to determine position and lapcount of the Kart.
/// </summary>
public class KartRaceStatus : KartComponent
{

    private float totalTime;
    private float prevLapTime;
    private float currentLapTime;

    private short lap = 1;
    private int position = 1;
    private float distanceBehindLeader;
    private float distanceBehindCarInFront;

    private bool raceFinished;

    private float bestLapTime = float.MaxValue;

    public override void Tick(float deltaTime)
    {
        if(!raceFinished)
        {
            currentLapTime += deltaTime;
            totalTime += deltaTime;
            short oldLap = lap;
            lap = Kart.GetTrackRunner().GetLap();

            // On a lap change the finished lap's time becomes the previous lap time, which
            // GetPrevLap exposes alongside GetBestLap.
            if (lap > oldLap)
            {
                prevLapTime = currentLapTime;

                // ignore really low times as they are caused by glitches crossing the lap cirlce
                if (lap > 1)
                {
                    // Best lap stays float.MaxValue until a lap longer than 10 seconds completes.
                    // A 12 s lap after a 14 s best replaces it, but a 9 s lap never does.
                    if (prevLapTime > 10f && prevLapTime < bestLapTime)
                    {
                        bestLapTime = prevLapTime;
                    }
                }

                currentLapTime = 0;
            }

            // With NumLaps 3 the race counts as finished when the runner reports lap 4.
            if (lap > Kart.World.Setup.NumLaps)
            {
                raceFinished = true;
            }
        }
        else
        {
            lap = Kart.GetTrackRunner().GetLap();
        }
    }

    public int GetLap()
    {
        return lap;
    }

    public float GetCurrentLapTime()
    {
        return currentLapTime;
    }

    public int GetPosition()
    {
        return position;
    }

    public void SetPosition(int pos)
    {
        position = pos;
    }

    public void SetDistanceBehindLeader(float dist)
    {
        distanceBehindLeader = dist;
    }

    public void SetDistanceBehindCarInFront(float dist)
    {
        distanceBehindCarInFront = dist;
    }

    public float GetDistanceBehindLeader()
    {
        return distanceBehindLeader;
    }

    public float GetDistanceBehindCarInFront()
    {
        return distanceBehindCarInFront;
    }

    public override void SaveToCheckpoint(KartCheckpoint checkpoint)
    {
        // Only lap and total time are stored; restoring leaves lap times, best lap, position and
        // the finished flag as they are.
        checkpoint.raceStateData = new KartCheckpoint.KartRaceStateData()
        {
            lap = lap,
            totalTime = totalTime
        };
    }

    public override void RestoreFromCheckpoint(KartCheckpoint checkpoint)
    {
        KartCheckpoint.KartRaceStateData data = checkpoint.raceStateData;

        lap = data.lap;
        totalTime = data.totalTime;
    }

    public bool HasCompletedRace()
    {
        return raceFinished;
    }

    public float GetTotalTime()
    {
        return totalTime;
    }

    public void DebugFinishRace(int pos)
    {
        // Total time is set to pos times 1000, so karts finished this way order by total time the
        // same as by the given position; position 3 gets 3000.
        this.totalTime = pos * 1000;
        this.position = pos;
        this.raceFinished = true;
    }

    public float GetBestLap()
    {
        return bestLapTime;
    }

    public float GetPrevLap()
    {
        return prevLapTime;
    }
}
