/*
 * Holds at most one weapon with its ammo, decides when it may be fired and which kart it aims at,
 * and spawns it in the world. TriggerFireWeapon records the weapon, time, ground surface and
 * target into the last-fired fields before spending ammo, and FireLastWeapon spawns from those
 * fields alone. That split lets RestoreFromCheckpoint replay a fire it finds in a checkpoint.
 * Targets come from GetTarget, which picks a search by weapon type; the UI uses the same search
 * without firing.
 */
using com.torvinex.orca;
using com.torvinex.orca.config;
using UnityEngine;


/// <summary>
/// Logic related to weapons.  Has pickup, targeting and firing logic.
/// </summary>
public class KartWeapons : KartComponent
{
    private WeaponTemplate heldWeapon;
    private int heldWeaponAmmo;

    private WeaponTemplate lastFiredWeapon;
    /// <summary>
    /// Starts at the lowest long so that any fire time recorded in a checkpoint counts as newer.
    /// </summary>
    private long lastFiredWeaponTime = long.MinValue;
    private TrackEntitySurfaceType lastFiredWeaponSurface;
    private KartEntity lastWeaponTarget;

    /// <summary>
    /// Counts up only while a weapon is held and is zero otherwise; it gates firing and drives
    /// HasJustPickedUpBox.
    /// </summary>
    private float timeSincePickedUp;
    private int numWeaponsUsed;

    public KartWeapons() {}

    public override void OnInit()
    {
        base.OnInit();
    }

    public override void Tick(float deltaTime)
    {
        if (heldWeapon != null)
        {
            timeSincePickedUp += deltaTime;
        }
        else
        {
            timeSincePickedUp = 0;
        }
    }

    public void TriggerFireWeapon()
    {
        // Nothing fires until the held weapon has been held for the gameplay setting's delay.
        if (GetCurrentUsableWeapon() != null)
        {
            this.lastFiredWeapon = heldWeapon;
            this.lastFiredWeaponTime = Kart.World.ServerTimeMsAtTick;
            this.lastFiredWeaponSurface = Kart.GetActualGroundSurface();
            // The target is chosen at fire time with forUi false, so Self and AroundCaster weapons
            // target this kart.
            this.lastWeaponTarget = GetTarget(this.lastFiredWeapon, false);

            // A weapon with ammoQty 3 fires three times before the hand empties. lastFiredWeapon
            // still refers to it, so the spawn below works after heldWeapon is cleared.
            heldWeaponAmmo--;
            if (heldWeaponAmmo <= 0)
            {
                heldWeapon = null;
            }

            FireLastWeapon();
        }
    }

    public void FireLastWeapon()
    {
        // Uses only the last-fired fields, never heldWeapon, so a replay from a checkpoint spawns
        // what was fired then. Every call, replays included, adds to the used count.
        Kart.World.SpawnWeapons(new WeaponTarget(Kart), lastFiredWeapon, lastWeaponTarget, lastFiredWeaponTime, lastFiredWeaponSurface);
        Kart.FiredWeapon(lastFiredWeapon);
        numWeaponsUsed++;
    }

    private KartEntity GetForwardTarget(WeaponTemplate template)
    {
        if (template != null)
        {
            if (template.guidedTargetCount > 1)
            {
                Logger.ErrorCh("World", "Multiple guided weapon targets no longer supported");
            }

            float closestDist = float.MaxValue;
            KartEntity closestKart = null;
            foreach (KartEntity kart in Kart.World.Karts.Karts)
            {
                // A lower position number means ahead, and the gap is the positive travelled
                // distance to that kart. For example, with range 5–50 and karts ahead by 8 and 30,
                // the one 8 ahead is picked.
                if (kart.GetcurrentPosition() < Kart.GetcurrentPosition())
                {
                    float dist = kart.GetTotalTravelled() - Kart.GetTotalTravelled();
                    if (dist >= template.minRange && dist <= template.maxRange)
                    {
                        if (dist < closestDist)
                        {
                            closestKart = kart;
                            closestDist = dist;
                        }
                    }
                }
            }
            if (closestKart != null)
            {
                return closestKart;
            }
        }
        return null;
    }


    private KartEntity GetAllForwardTargets(WeaponTemplate template)
    {
        Logger.ErrorCh("World", "Multiple weapon targets no longer supported");

        // Unlike the forward search, this returns the first in-range kart in list order, not the
        // closest.
        foreach (KartEntity kart in Kart.World.Karts.Karts)
        {
            if (kart.GetcurrentPosition() < Kart.GetcurrentPosition())
            {
                float dist = kart.GetTotalTravelled() - Kart.GetTotalTravelled();
                if (dist >= template.minRange && dist <= template.maxRange)
                {
                    return kart;
                }
            }
        }
        return null;
    }

    private KartEntity GetLeaderTarget(WeaponTemplate template, bool forUi)
    {
        float closestDist = float.MaxValue;
        KartEntity leaderTarget = null;
        foreach (KartEntity curKart in Kart.World.Karts.Karts)
        {
            if (curKart.GetcurrentPosition() == 1)
            {
                // The leader is returned unless it is this kart. In that case it is returned only
                // outside the UI and for a template with more than one sub-weapon; otherwise the
                // result is null.
                if (curKart != Kart || (!forUi && template != null && template.subWeapons != null && template.subWeapons.Length > 1))
                {
                    return curKart;
                }
            }
        }
        return leaderTarget;
    }

    private KartEntity GetRearwardTarget(WeaponTemplate template)
    {
        if (template != null)
        {
            if (template.guidedTargetCount > 1)
            {
                Logger.ErrorCh("World", "Multiple guided weapon targets no longer supported");
            }

            float closestDist = float.MaxValue;
            KartEntity closestKart = null;
            foreach (KartEntity kart in Kart.World.Karts.Karts)
            {
                // Mirror of the forward search: karts behind, with the gap measured from them up
                // to this kart; the closest in range wins.
                if (kart.GetcurrentPosition() > Kart.GetcurrentPosition())
                {
                    float dist = Kart.GetTotalTravelled() - kart.GetTotalTravelled();
                    if (dist >= template.minRange && dist <= template.maxRange)
                    {
                        if (dist < closestDist)
                        {
                            closestKart = kart;
                            closestDist = dist;
                        }
                    }
                }
            }
            if (closestKart != null)
            {
                return closestKart;
            }
        }
        return null;
    }


    public bool GiveWeapon(WeaponTemplate weapon)
    {
        // Only an empty hand accepts a weapon; if a weapon is already held it is kept and false is
        // returned. Passing null to an empty hand still returns true.
        if (heldWeapon == null)
        {
            heldWeapon = weapon;
            if (heldWeapon != null)
            {
                heldWeaponAmmo = heldWeapon.ammoQty;
            }
            return true;
        }
        return false;
    }

    public override void SaveToCheckpoint(KartCheckpoint checkpoint)
    {
        // Empty strings and -1 stand for no held weapon, no fired weapon and no target.
        int lastTargetId = -1;
        if (lastWeaponTarget != null)
        {
            lastTargetId = lastWeaponTarget.KartId;
        }
        checkpoint.weaponsData = new KartCheckpoint.KartWeaponsData()
        {
            weaponId = heldWeapon == null ? string.Empty : heldWeapon.id,
            lastFiredTime = lastFiredWeaponTime,
            lastFiredWeaponId = lastFiredWeapon == null ? string.Empty : lastFiredWeapon.id,
            lastFiredSurface = lastFiredWeaponSurface,
            lastTargetKartId = lastTargetId,
        };
    }

    public override void RestoreFromCheckpoint(KartCheckpoint checkpoint)
    {
        KartCheckpoint.KartWeaponsData weaponsData = checkpoint.weaponsData;

        if (!string.IsNullOrEmpty(weaponsData.weaponId))
        {
            heldWeapon = Config.Shared.GetWeaponDatabaseById(weaponsData.weaponId);
        }
        else
        {
            heldWeapon = null;
        }

        // A fire is replayed only when the checkpoint's fire time is newer than the one known
        // here, so restoring the same checkpoint twice does not fire twice.
        if (weaponsData.lastFiredTime > lastFiredWeaponTime)
        {
            // we have records of firing this weapon
            this.lastFiredWeaponSurface = weaponsData.lastFiredSurface;
            this.lastFiredWeaponTime = weaponsData.lastFiredTime;
            this.lastFiredWeapon = Config.Shared.GetWeaponDatabaseById(weaponsData.lastFiredWeaponId);
            this.SetLastTarget(weaponsData.lastTargetKartId);

            this.FireLastWeapon();
        }
    }

    /// <summary>
    /// Leaves the target null when no kart has the id, which covers the -1 saved for no target.
    /// </summary>
    private void SetLastTarget(int id)
    {
        this.lastWeaponTarget = null;
        foreach (KartEntity kart in Kart.World.Karts.Karts)
        {
            if (kart.KartId == id)
            {
                this.lastWeaponTarget = kart;
            }
        }
    }

    public string GetCurrentWeaponName()
    {
        if (heldWeapon != null)
        {
            return heldWeapon.id;
        }
        return string.Empty;
    }

    public WeaponTemplate GetCurrentWeapon()
    {
        return heldWeapon;
    }

    public WeaponTemplate GetCurrentUsableWeapon()
    {
        // With no gameplay settings the weapon is usable at once. Otherwise, with a 0.5 s delay,
        // this returns null for the first 0.5 s after pickup.
        if (Config.Shared.Settings.Gameplay == null || this.timeSincePickedUp >= Config.Shared.Settings.Gameplay.timeUntilWeaponUsable)
        {
            return heldWeapon;
        }
        return null;
    }

    public KartEntity GetCurrentTargetForUi()
    {
        return GetTarget(heldWeapon, true);
    }

    private KartEntity GetTarget(WeaponTemplate weaponTemplate, bool forUi)
    {
        if (weaponTemplate != null)
        {
            // Forward and kart-attach weapons share the forward search; all-type weapons take the
            // first other kart in list order.
            if (weaponTemplate.weaponType == WeaponType.Forward || weaponTemplate.weaponType == WeaponType.KartAttach)
            {
                return GetForwardTarget(weaponTemplate);
            }
            else if (weaponTemplate.weaponType == WeaponType.Rearward)
            {
                return GetRearwardTarget(weaponTemplate);
            }
            else if (weaponTemplate.weaponType == WeaponType.Leader)
            {
                return GetLeaderTarget(weaponTemplate, forUi);
            }
            else if (weaponTemplate.weaponType == WeaponType.AllInRange)
            {
                return GetAllForwardTargets(weaponTemplate);
            }
            else if (weaponTemplate.weaponType == WeaponType.All)
            {
                Logger.ErrorCh("World", "Multiple weapon targets no longer supported");
                foreach (KartEntity kart in Kart.World.Karts.Karts)
                {
                    if (kart != Kart)
                    {
                        return kart;
                    }
                }
            }
            else if (weaponTemplate.weaponType == WeaponType.Self || weaponTemplate.weaponType == WeaponType.AroundCaster)
            {
                // Self and around-caster weapons target this kart when firing but show no target
                // in the UI.
                if (!forUi)
                {
                    return Kart;
                }
            }
        }
        return null;
    }

    public bool HasJustPickedUpBox()
    {
        // True from the first Tick after pickup up to 1.5 s; on the pickup tick itself the timer
        // is still zero.
        return heldWeapon != null && this.timeSincePickedUp > 0 && this.timeSincePickedUp <= 1.5f;
    }

    public float DebugGetLastFireTime()
    {
        return lastFiredWeaponTime;
    }

    public float DebugGetTimeSincePickedUp()
    {
        return this.timeSincePickedUp;
    }

    public override void DrawHandles()
    {
        base.DrawHandles();
    }

    public WeaponTemplate StealWeapon()
    {
        // Ammo is left as it is; the timer resets on the next Tick because the hand is then empty.
        WeaponTemplate weapon = heldWeapon;
        heldWeapon = null;
        return weapon;
    }

    public void ReceiveStolenWeapon(WeaponTemplate template)
    {
        if (template != null)
        {
            heldWeapon = template;
            heldWeaponAmmo = template.ammoQty;
            // Starting the timer at the usable delay makes a stolen weapon fireable immediately,
            // with the template's full ammo.
            timeSincePickedUp = Config.Shared.Settings.Gameplay.timeUntilWeaponUsable;
        }
    }

    public int GetNumWeaponsUsed()
    {
        return numWeaponsUsed;
    }

    public KartEntity LastWpnTgt
    {
        get { return lastWeaponTarget; }
        set { lastWeaponTarget = value; }
    }

}
