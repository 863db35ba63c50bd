/*
 * Holds the throttle, steer and fire flag that subclasses set, and applies them each tick; before
 * the race, only throttle and steer go through pre-race handling. Given a syncer, it answers sync
 * requests with a kart snapshot carrying these inputs and the world state.
 */
using System;
using UnityEngine;

public class LocalKartController : KartController
{
    /// <summary>
    /// Steer and throttle use a ±5000 scale across these controllers, and throttle starts at full.
    /// </summary>
    protected short throttle = 5000;
    protected short steer = 0;
    protected bool firedWeapon = false;

    public LocalKartController()
    {
    }

    public void Init(KartWorld world, KartEntity kart, IKartSyncable syncer)
    {
        Init(world, kart);

        if (syncer != null)
        {
            syncer.KartSyncRequested = new Func<KartSync>(OnKartSyncRequested);
        }
    }

    public override void ApplyPreRaceKart(KartEntity kart, float deltaTime)
    {
        kart.UpdatePreRaceHandling(throttle, steer, deltaTime);
    }

    public override void ApplyToKart(KartEntity kart, float deltaTime)
    {
        base.ApplyToKart(kart, deltaTime);
        ApplyHandlingToKart(kart, deltaTime);

        if (firedWeapon)
        {
            // The flag is cleared before firing, so each request triggers one shot.
            firedWeapon = false;
            kart.Weapons.TriggerFireWeapon();
        }
    }

    private KartSync OnKartSyncRequested()
    {
        KartSync sync = kart.CreateKartSync();
        sync.Throttle = this.throttle;
        sync.Steer = this.steer;
        sync.WorldState = kart.World.State;

        return sync;
    }

    private void ApplyHandlingToKart(KartEntity kart, float deltaTime)
    {
        kart.UpdateHandling(throttle, steer, deltaTime);
    }

    public short GetThrottle()
    {
        return throttle;
    }

    public short GetSteer()
    {
        return steer;
    }

    public bool GetFiredWeapon()
    {
        return firedWeapon;
    }
}
