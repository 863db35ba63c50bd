/*
 * Detects contact with other karts each Tick from track-relative positions and reports new
 * contacts to the kart. The push direction is kept in force for GetCurrentCollisionForce until no
 * kart is touching.
 */
using System;
using com.torvinex.orca;
using com.torvinex.orca.config;
using UnityEngine;


/// <summary>
/// Handles collision between Karts.  Applies some friction, which ultimately controls Kart speed.
/// </summary>
public class KartOnKartCollider : KartComponent
{

    private KartEntity collidedKart;
    private float collisionCountdown;

    private Vector3 force;
    public KartOnKartCollider() {}

    public override void SetKart(KartEntity kart)
    {
        if (Kart != null)
        {
            throw new Exception("Already has parent Kart.");
        }
        Kart = kart;
    }

    public override void Tick(float deltaTime)
    {
        if (collisionCountdown > 0)
        {
            collisionCountdown -= deltaTime;
        }

        bool collided = false;
        foreach (KartEntity kart in Kart.World.Karts.Karts)
        {
            // Contact means the same track node, less than 1.6 apart in lap distance and less than
            // 1.2 apart laterally. Because of the break, only the first matching kart in list
            // order is handled.
            if (kart != Kart && kart.GetTrackRunner().GetCurrentNode() == Kart.GetTrackRunner().GetCurrentNode())
            {
                if (Mathf.Abs(kart.GetTravelledOnLap() - Kart.GetTravelledOnLap()) < 1.6f)
                {
                    if (Mathf.Abs(kart.GetLateralPosition() - Kart.GetLateralPosition()) < 1.2f)
                    {
                        force = (Kart.WorldPosition - kart.WorldPosition).normalized;
                        if (kart != collidedKart)
                        {
                            collidedKart = kart;
                            // Reported once per new partner. The flag is true only if the
                            // one-second countdown from the last reported contact has run out, and
                            // every new partner restarts it.
                            Kart.CollidedWith(kart, collisionCountdown <= 0);
                            collisionCountdown = 1;
                        }
                        collided = true;
                        break;
                    }
                }
            }
        }
        if (!collided)
        {
            collidedKart = null;
            force = Vector3.zero;
        }
    }

    public Vector3 GetCurrentCollisionForce()
    {
        return force;
    }
}
