/*
 * Owns a kart world's live weapon entities, ticks them and removes any whose Tick reports them out
 * of life. Spawning either attaches one kart to another or builds a WeaponEntity. List changes and
 * pickups are announced through the WeaponAdded, WeaponRemoved and WeaponPickup callbacks.
 */
using com.torvinex.orca.config;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldWeapons : KartWorldComponent
{
    public readonly List<WeaponEntity> Entities = new List<WeaponEntity>();
    public Action<WeaponEntity> WeaponAdded;
    public Action<KartEntity, WeaponBox, WeaponTemplate> WeaponPickup;
    public Action<WeaponEntity> WeaponRemoved;

    public WorldWeapons()
    {

    }

    public override void Tick(float deltaTime)
    {
        for(int i = Entities.Count-1; i >= 0; i--)  // iterate backwards in case somebody destroys a weapon.
        {
            var weapon = Entities[i];
            var outOfLife = weapon.Tick(deltaTime, World);
            if(outOfLife)
            {
                // Removing index i only shifts elements that were already visited, so the backward
                // loop still reaches every remaining weapon.
                RemoveWeapon(weapon);
            }
        }
    }

    private void RemoveWeapon(WeaponEntity weapon)
    {
        if(Entities.Contains(weapon))
        {
            Entities.Remove(weapon);
            if(WeaponRemoved != null)
            {
                WeaponRemoved.Invoke(weapon);
            }
        }
    }

    public void SpawnWeapon(WeaponTarget source,
                            WeaponTemplate template,
                            WeaponTarget target,
                            long timePassed,
                            TrackEntitySurfaceType surface,
                            float lateralOffset)
    {
        // Attach weapons create no entity: the source kart is attached to the target kart at
        // areaOffset, and only when both sides resolve to karts.
        if(template.weaponType == WeaponType.KartAttach)
        {
            if(source != null && source.GetKart() != null && target != null && target.GetKart() != null)
            {
                source.GetKart().GetHandling().AttachToKart(target.GetKart(), template.areaOffset);
                if(template.visualsOnApply != null && target.GetKart() != null && target.GetKart().DoViewAction != null)
                {
                    target.GetKart().DoViewAction.Invoke(template.visualsOnApply);
                }
            }
        }
        else
        {
            // The lateral position comes from the target, else from the source, else 0.
            var lateral = target != null ? target.GetTrackLateralPosition() : (source != null ? source.GetTrackLateralPosition() : 0);
            var weapon = new WeaponEntity();
            // Example: a tick at 10500 ms and a timePassed of 10200 give 0.3 seconds already
            // elapsed.
            float timePassedSeconds = (World.ServerTimeMsAtTick - timePassed) * 0.001f;
            weapon.Init(source, target, template, timePassedSeconds, surface, lateralOffset, lateral);
            AddWeapon(weapon);
        }
    }

    private void AddWeapon(WeaponEntity weapon)
    {
        // This guard and the one in RemoveWeapon make each add or remove happen at most once, with
        // one matching callback.
        if(!Entities.Contains(weapon))
        {
            Entities.Add(weapon);
            if(WeaponAdded != null)
            {
                WeaponAdded.Invoke(weapon);
            }
        }
    }

    public void PickupWeapon(KartEntity kart, WeaponBox weaponBox, WeaponTemplate weapon)
    {
        // This only raises the callback; the weapon list is left unchanged.
        if(WeaponPickup != null)
        {
            this.WeaponPickup.Invoke(kart, weaponBox, weapon);
        }
    }
}
