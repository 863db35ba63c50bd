/*
 * Measures how long the throttle is held without a break before the race starts. On the first race
 * tick it applies the buffs and visuals of every start-line window that the hold time falls into.
 */
using com.torvinex.orca.config;
using UnityEngine;


/// <summary>
/// Checks for the start of the race and determines if a line was accelerated from to give a boost.
/// </summary>
public class KartStartLine : KartComponent
{
    private float throttleTime;
    private bool hasStarted;

    public KartStartLine() {}

    public override void TickPreRace(float deltaTime)
    {
        base.TickPreRace(deltaTime);
        if (Kart.GetHandling().GetThrottleInput() > 0)
        {
            throttleTime += deltaTime;
        }
        else
        {
            // Releasing the throttle restarts the count, so only the last unbroken hold matters.
            throttleTime = 0;
        }
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        if (!hasStarted)
        {
            hasStarted = true;
            if (Kart != null && Kart.Template != null && Kart.Template.handling != null)
            {
                foreach (StartLineBuffTemplate startLineBuffTemplate in Kart.Template.handling.startLineEffects)
                {
                    // Both bounds are inclusive and each matching window applies, so overlapping
                    // windows stack: a 0.3 s hold matches a 0.2–0.5 window and a 0.3–1 window
                    // alike.
                    if (throttleTime <= startLineBuffTemplate.throttleTimeMax && throttleTime >= startLineBuffTemplate.throttleTimeMin)
                    {
                        foreach (BuffTemplate buff in startLineBuffTemplate.buffs)
                        {
                            Kart.Buffs.ApplyBuff(buff);
                        }
                        if (startLineBuffTemplate.visuals != null)
                        {
                            Kart.TriggerViewAction(startLineBuffTemplate.visuals);
                        }
                    }
                }
            }
        }
    }
}
