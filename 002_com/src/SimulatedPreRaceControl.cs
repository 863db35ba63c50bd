/*
 * Produces fake pre-race inputs: the throttle turns on after a random delay, and steering drifts
 * toward random targets.
 */
using UnityEngine;


/// <summary>
/// A control that simulates a human pressing gas and steering randomly.
/// </summary>
public class SimulatedPreRaceControl
{
    private float preRaceThrottleTime;
    private float preRaceSteer;
    private float preRaceSteerDesired;
    /// <summary>
    /// Starting at float.MaxValue makes the first Update pick a steer target at once; later targets
    /// come every 2 seconds.
    /// </summary>
    private float preRaceSteerNext = float.MaxValue;

    private KartWorld world;

    public SimulatedPreRaceControl(KartWorld world)
    {
        this.world = world;
        preRaceThrottleTime = world.Random.Range(0f, 0.5f);
    }

    /// <summary>
    /// Update.
    /// </summary>
    public void Update(float deltaTime)
    {
        preRaceThrottleTime -= deltaTime;
        preRaceSteerNext += deltaTime;

        // Steering stays put until the throttle delay has passed, then moves toward the target at
        // a speed taken from gameplay settings.
        if (preRaceThrottleTime <= 0)
        {
            //steer randomly

            preRaceSteer = Mathf.MoveTowards(preRaceSteer, preRaceSteerDesired, Config.Shared.Settings.Gameplay.othersRaceCountdownRandomDirSpeed*deltaTime);
        }

        if (preRaceSteerNext > 2f)
        {
            preRaceSteerDesired = world.Random.Range(-5000, 5000);
            preRaceSteerNext = 0; }
    }

    public int GetThrottle()
    {
        // Throttle is all or nothing: 0 during the random 0–0.5 s delay, and 5000 after it.
        return preRaceThrottleTime <= 0 ? 5000 : 0;
    }

    public int GetSteer()
    {
        return (int)preRaceSteer;
    }
}
