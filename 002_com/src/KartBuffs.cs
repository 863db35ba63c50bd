/*
 * Keeps the list of buffs active on one kart, counts their time down each Tick and folds their
 * template values into the numbers and flags that handling and other systems read. ApplyBuff is
 * the single way buffs enter the list: a template that is already active has its time extended,
 * otherwise a new entry is appended and the handling is told. When a buff runs out in Tick its
 * chained buffs are applied, and SmashedObstacle applies on-smash buffs, both through ApplyBuff.
 * Checkpoints save and restore the list as fresh copies of each entry.
 */
using System;
using System.Collections.Generic;
using com.torvinex.orca.config;


/// <summary>
/// An active buff.
/// </summary>
[Serializable]
public class ActiveBuff
{
    public string buffId;
    public BuffTemplate buff;
    /// <summary>
    /// Seconds left; Tick removes the entry once this drops below zero.
    /// </summary>
    public float time;
}

/// <summary>
/// Handles what buffs are active on the Kart and their effect on Throttle and Speed.
/// </summary>
public class KartBuffs : KartComponent
{
    /// <summary>
    /// Holds at most one entry per template, because ApplyBuff extends an existing entry instead of
    /// adding a second.
    /// </summary>
    private List<ActiveBuff> activeBuffs = new List<ActiveBuff>();



    public override void Tick(float deltaTime)
    {
        // Walking backwards lets entries be removed mid-loop without skipping any. Chained buffs
        // appended by ApplyBuff land past index i, so they are not ticked until the next call.
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            ActiveBuff buff = activeBuffs[i];
            buff.time -= deltaTime;

            // An entry at exactly zero survives one more tick. For example, time 1 with deltaTime
            // 0.5 goes to 0.5, then to 0 and stays, and the next tick takes it below zero.
            if (buff.time < 0)
            {
                // The entry is removed before its chained buffs are applied, so a chain that names
                // the same template adds a fresh entry rather than extending this expired one.
                activeBuffs.Remove(buff);

                if (buff.buff.chainedBuffs != null)
                {
                    foreach (BuffTemplate chainedBuff in buff.buff.chainedBuffs)
                    {
                        ApplyBuff(chainedBuff);
                    }
                }
            }
        }
    }

    public float GetThrottleMultiplier()
    {
        // Buffs stack multiplicatively: two active buffs with 1.5 and 0.8 give 1.2, and with none
        // active the neutral 1 is returned.
        float mult = 1;
        for (int i = 0, len = activeBuffs.Count; i < len; i++)
        {
            mult *= activeBuffs[i].buff.throttleMultiplier;
        }
        return mult;
    }

    public float GetSpeedAdd()
    {
        float mult = 1;
        for (int i = 0, len = activeBuffs.Count; i < len; i++)
        {
            mult *= activeBuffs[i].buff.instantSpeedAdd;
        }
        return mult;
    }

    public float GetAccelMultiplier()
    {
        float mult = 1;
        foreach (ActiveBuff buff in activeBuffs)
        {
            mult *= buff.buff.accelerationMultiplier;
        }
        return mult;
    }

    public float GetDecelMultiplier()
    {
        float mult = 1;
        foreach (ActiveBuff buff in activeBuffs)
        {
            mult *= buff.buff.decelerationMultiplier;
        }
        return mult;
    }

    public float GetSteerMultiplier()
    {
        float steerMult = 1;
        foreach (ActiveBuff buff in activeBuffs)
        {
            steerMult *= buff.buff.steeringMultiplier;
        }
        return steerMult;
    }

    /// <summary>
    /// The checkpoint gets a new list holding copies of the ActiveBuff objects, so later ticks
    /// that lower their time do not change what the checkpoint holds.
    /// </summary>
    public override void SaveToCheckpoint(KartCheckpoint checkpoint)
    {
        checkpoint.buffData = new KartCheckpoint.KartBuffsData()
        {
            buffs = new List<ActiveBuff>()
        };
        checkpoint.buffData.buffs.AddRange(activeBuffs.ConvertAll(b => new ActiveBuff() { buffId = b.buffId, buff = b.buff, time = b.time }));
    }

    public override void RestoreFromCheckpoint(KartCheckpoint checkpoint)
    {
        KartCheckpoint.KartBuffsData data = checkpoint.buffData;
        activeBuffs = new List<ActiveBuff>();
        foreach (ActiveBuff buff in data.buffs)
        {
            // The list is copied again on restore, so ticking the restored list leaves the
            // checkpoint's entries untouched and the same checkpoint can be restored more than
            // once.
            activeBuffs.Add(new ActiveBuff() { buffId = buff.buffId, buff = buff.buff, time = buff.time });
        }
    }

    public void ApplyBuff(BuffTemplate buff)
    {
        foreach (ActiveBuff curActiveBuff in activeBuffs)
        {
            if (curActiveBuff.buff == buff)
            {
                // Re-applying an active template adds its full duration to what is left: 0.5 s
                // remaining plus a buffTime of 3 gives 3.5 s. The handling is not notified again
                // in this case.
                curActiveBuff.time += buff.buffTime;
                return;
            }
        }

        ActiveBuff newActiveBuff = new ActiveBuff();
        newActiveBuff.buffId = buff.id;
        newActiveBuff.buff = buff;
        newActiveBuff.time = buff.buffTime;
        activeBuffs.Add(newActiveBuff);

        // Guarded so buffs can be applied before the component is attached to a kart or before the
        // kart has a handling.
        if (Kart != null && Kart.GetHandling() != null)
        {
            Kart.GetHandling().OnApplyBuff(buff);
        }
    }

    public bool GetExhaustBottleActive()
    {
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            if (activeBuffs[i].buff.bottleExhause)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetBigExhaustBottleActive()
    {
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            if (activeBuffs[i].buff.bigBottleExhaust)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetShieldActive()
    {
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            if (activeBuffs[i].buff.isShield)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetShieldVisualActive()
    {
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            // Works like GetShieldActive, except that shield buffs whose id contains "buff_invinc"
            // are left out.
            if (activeBuffs[i].buff.isShield && !activeBuffs[i].buffId.Contains("buff_invinc"))
            {
                return true;
            }
        }
        return false;
    }

    public bool GetObscuresScreen()
    {
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            if (activeBuffs[i].buff.obscureScreen)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetLockToSpline()
    {
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            if (activeBuffs[i].buff.lockToSpline)
            {
                return true;
            }
        }
        return false;
    }

    public TrackEntitySurfaceType GetSurfaceType()
    {
        // Scanning from the end means the most recently added buff that forces a surface wins; NA
        // means no buff overrides the surface.
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            ActiveBuff buff = activeBuffs[i];
            if (buff.buff.forceSurfaceType != TrackEntitySurfaceType.NA)
            {
                return buff.buff.forceSurfaceType;
            }
        }

        return TrackEntitySurfaceType.NA;
    }

    public bool SmashesObstacles()
    {
        for (int i = activeBuffs.Count - 1; i >= 0; i--)
        {
            if (activeBuffs[i].buff.smashesObstacles)
            {
                return true;
            }
        }
        return false;
    }

    public void SmashedObstacle()
    {
        // Each active buff with an on-smash buff applies it; the loop walks a snapshot so new
        // buffs can be appended to the list meanwhile.
        foreach (ActiveBuff buff in activeBuffs.ToArray())
        {
            if (buff.buff.buffOnSmashedObstacle != null)
            {
                ApplyBuff(buff.buff.buffOnSmashedObstacle);
            }
        }
    }
}
