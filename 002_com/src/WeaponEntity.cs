/*
 * Simulates one fired weapon from launch to its final hit. Init resolves the template, which a
 * surface may swap, and works out the target, the countdown and the rotation. After that, Tick is
 * called each frame and routes to TickProjectile or TickMine, or to TickAoe once StartAreaEffect
 * has switched isDoingAoe on. countDown serves as flight time for projectiles and arming time for
 * mines. logicPosition is the weapon's current point, moved by scuttling, by following the caster
 * or by jumping to the target on impact. Tick returns true once a direct hit has been dealt or an
 * area effect has run out.
 */
using System.Collections.Generic;
using com.torvinex.assets;
using com.torvinex.orca.config;
using UnityEngine;

public class WeaponEntity
{
    public WeaponTarget source;
    public WeaponTarget target;

    public WeaponTemplate weaponTemplate { get; private set; }

    private float countDown;

    private Vector3 startPosition;
    private Vector3 logicPosition;
    private Quaternion logicRotation;
    private float areaCountdown;
    private bool isDoingAoe;
    /// <summary>
    /// Karts already hit by the area effect, mapped to seconds since that hit; the map is created
    /// on the first hit.
    /// </summary>
    private Dictionary<KartEntity, float> kartsHit;

    private Vector3 scuttleLeft;
    private Vector3 scuttleRight;
    private float scuttleSpeed;
    /// <summary>
    /// Sideways distance applied from the target's track position; set once in Init.
    /// </summary>
    private float lateralOffset;

    /// <summary>
    /// Order matters: the template swap comes first because every later step reads weaponTemplate,
    /// and the target must be set before IsMisfire is checked for the countdown.
    /// </summary>
    public void Init(WeaponTarget from, WeaponTarget dest, WeaponTemplate template, float timeAlreadyPassed, TrackEntitySurfaceType surface, float lateralOff, float trackLateralPosition)
    {
        weaponTemplate = template;

        if (template.alternateWeaponBySurface != null)
        {
            // The first entry matching the surface wins; with no match, the given template is
            // kept.
            foreach (WeaponBySurface surfaceWeapon in template.alternateWeaponBySurface)
            {
                if (surfaceWeapon.surfaceType == surface)
                {
                    weaponTemplate = surfaceWeapon.weapon;
                    break;
                }

            }
        }
        
        // Example: lateralOff 0.5, lateralOffsetRange 4 and lateralOffset 1 give 0.5 * 4 + 1 = 3.
        lateralOffset = lateralOff * weaponTemplate.lateralOffsetRange + weaponTemplate.lateralOffset;
        
        source = from;
        if (weaponTemplate.trackWeaponBehaviour == TrackWeaponBehaviour.ScuttleLeftRight && source.GetKart() != null)
        {
            // The scuttle end points are the source kart's track edges at firing time and stay
            // fixed afterwards.
            scuttleLeft = source.GetKart().GetTrackEdgeLeft();
            scuttleRight = source.GetKart().GetTrackEdgeRight();
            scuttleSpeed = weaponTemplate.scuttleSpeed;
        }

        if (OrcaConfigUtils.IsUnguided(weaponTemplate))
        {
            // Unguided weapons aim a fixed distance ahead of the source. With multOffsetBySource,
            // the distance is scaled by the source kart's top speed, so maxRange 2 and top speed
            // 30 give 60.
            float distance = weaponTemplate.maxRange;
            if (weaponTemplate.multOffsetBySource && source.GetKart() != null)
            {
                distance *= source.GetKart().GetMaxSpeed();
            }
            
            // followSpline aims along the kart's current curve at the source's lateral position,
            // so the target bends with the track. Otherwise the target lies on a straight line
            // along the source's forward, with zero spline distance and lateral.
            if (weaponTemplate.followSpline && source.GetKart() != null)
            {
                Vector3 right;
                Vector3 targetPosition = source.GetKart().GetTrackRunner().GetCurrentCurve().
                    GetWorldPositionAndRightWithLookahead(distance, out right);
                targetPosition += source.GetSplineLateral() * right;
                Quaternion rotation = Quaternion.LookRotation(targetPosition - source.GetPosition(),
                    source.GetUp());

                target = new WeaponTarget(targetPosition, rotation, source.GetDistanceAroundSpline() + distance, source.GetSplineLateral());
            }
            else
            {
                Vector3 forwardPosition = source.GetPosition() + source.GetForward() * distance;
                Quaternion forwardRotation = Quaternion.LookRotation(forwardPosition - source.GetPosition(),
                    source.GetUp());

                target = new WeaponTarget(forwardPosition, forwardRotation, 0f, 0f);
            }
        }
        else
        {
            target = dest;
        }

        logicPosition = source.GetPosition();
        startPosition = logicPosition;

        if (weaponTemplate != null)
        {
            // Example: time 2 on a misfire becomes 6, and with 0.25 seconds already passed the
            // countdown starts at 5.75.
            countDown = weaponTemplate.time;

            if (IsMisfire())
            {
                countDown *= 3f;
            }

            countDown -= timeAlreadyPassed;
            if (OrcaConfigUtils.IsMine(weaponTemplate))
            {
                //Set up the rotation for the mine to keep mines consistent across the network
                if (source.GetKart() != null)
                {
                    logicRotation = Quaternion.LookRotation(source.GetKart().GetTrackRunner().GetForward(false),
                        source.GetOrientation() * Vector3.up);
                }
                else
                {
                    logicRotation = Quaternion.LookRotation(source.GetOrientation() * new Vector3(0f, 0f, -1f),
                        source.GetOrientation() * Vector3.up);
                }
            }

            else
            {
                logicRotation = source.GetOrientation();
            }
        }
    }

    public float GetLateralPosition()
    {
        // Falls back from the target to the source, then to 0 when neither is set.
        return target != null ? target.GetTrackLateralPosition() : (source != null ? source.GetTrackLateralPosition() : 0f);
    }

    public bool Tick(float timeDelta, KartWorld world)
    {
        if (weaponTemplate != null)
        {
            // Area weapons around the caster re-centre on the caster every tick, before the
            // branch, so the area moves with them.
            if (weaponTemplate.weaponType == WeaponType.AroundCaster && source != null)
            {
                logicPosition = source.GetPosition();
            }
            
            // Checked first because StartAreaEffect can start from either a projectile or a mine
            // tick; after that, only the area logic runs.
            if (isDoingAoe)
            {
                return TickAoe(timeDelta, world);
            }
            else
            {
                if (OrcaConfigUtils.IsMine(weaponTemplate))
                {
                    return TickMine(timeDelta, world);
                }
                else
                {
                    return TickProjectile(timeDelta, world);
                }
            }
        
        }
        
        return false;
    }

    /// <summary>
    /// Counts down flight time. On arrival it spawns any impact weapon; a direct hit then lands on
    /// the target kart, or on null when there is no kart, and returns true. An area hit switches to
    /// area mode and returns false so the area keeps running.
    /// </summary>
    private bool TickProjectile(float timeDelta, KartWorld world)
    {
        countDown -= timeDelta;

        if (countDown <= 0f)
        {
            SpawnImpactWeapons(world);
            
            if (weaponTemplate.impactType == WeaponHitType.Direct)
            {
                if (target != null && target.GetKart() != null)
                {
                    world.DoWeaponHit(this, target.GetKart());
                }
                else
                {
                    world.DoWeaponHit(this, null);
                }
                
                return true;
            }

            if (weaponTemplate.impactType == WeaponHitType.Area)
            {
                StartAreaEffect();
            }
        }

        return false;
    }
    
    private bool TickMine(float timeDelta, KartWorld world)
    {
        if (weaponTemplate.trackWeaponBehaviour == TrackWeaponBehaviour.ScuttleLeftRight)
        {
            DoScuttle(timeDelta);
        }

        // While countDown is positive the mine is arming and cannot be triggered;
        // TrackWithCountdown mines go off as an area effect when it reaches zero.
        if (countDown > 0f)
        {
            countDown -= timeDelta;

            if (weaponTemplate.weaponType == WeaponType.TrackWithCountdown && countDown <= 0f)
            {
                StartAreaEffect();
            }
        }
        else
        {
            List<KartEntity> karts = world.Karts.Karts;
            foreach (var kart in karts)
            {
                // Squared distances avoid a square root; the first kart in list order inside size
                // triggers the mine.
                if ((kart.WorldPosition - logicPosition).sqrMagnitude < weaponTemplate.size * weaponTemplate.size)
                {
                    SpawnImpactWeapons(world);
                    
                    if (weaponTemplate.impactType == WeaponHitType.Direct)
                    {
                        world.DoWeaponHit(this, kart);
                        return true;
                    }

                    if (weaponTemplate.impactType == WeaponHitType.Area)
                    {
                        StartAreaEffect();
                        return false;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Hits each kart inside areaRadius once, skipping the caster for AroundCaster weapons. Hit
    /// karts stay in kartsHit with a growing timer and become hittable again after more than 10
    /// seconds; at most one kart is released per tick. The effect ends, returning true, once
    /// areaCountdown drops to zero. For example, areaTime 3 with 0.5-second ticks lasts 6 ticks.
    /// </summary>
    private bool TickAoe(float timeDelta, KartWorld world)
    {
        KartEntity ignoreKart = null;
        if (weaponTemplate.weaponType == WeaponType.AroundCaster && source != null)
        {
            ignoreKart = source.GetKart();
        }
        
        foreach (var kart in world.Karts.Karts)
        {
            //otherwise, inaccurate aiming can end up harming the player, making gold items seemingly pointless.
            if (kart == ignoreKart)
            {
                continue;
            }
            
            if (kartsHit == null || !kartsHit.ContainsKey(kart))
            {
                float sqrDist = weaponTemplate.areaRadius * weaponTemplate.areaRadius;

                if ((kart.WorldPosition - logicPosition).sqrMagnitude < sqrDist)
                {
                    if (kartsHit == null)
                    {
                        kartsHit = new Dictionary<KartEntity, float>();
                    }

                    kartsHit[kart] = 0f;
                    world.DoWeaponHit(this, kart);
                }
            }
        }

        if (kartsHit != null)
        {
            KartEntity toRemove = null;
            foreach (KartEntity kart in world.Karts.Karts)
            {
                if (kartsHit.ContainsKey(kart))
                {
                    kartsHit[kart] += timeDelta;

                    if (kartsHit[kart] > 10f)
                    {
                        toRemove = kart;
                        break;
                    }
                }
            }

            if (toRemove != null)
            {
                kartsHit.Remove(toRemove);
            }
        }
        
        areaCountdown -= timeDelta;

        if (areaCountdown <= 0f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The sign of scuttleSpeed is the direction: positive heads to the right edge, negative to the
    /// left, and each step moves |scuttleSpeed| * timeDelta. Arriving within a squared distance of
    /// 0.1 of an edge flips the sign. With speed 0 the left branch runs with a zero step, so the
    /// weapon stays still.
    /// </summary>
    private void DoScuttle(float timeDelta)
    {
        if (scuttleSpeed > 0.0f)
        {
            logicPosition = Vector3.MoveTowards(logicPosition, scuttleRight, timeDelta * scuttleSpeed);

            Vector3 diff = logicPosition - scuttleRight;
            if (diff.sqrMagnitude < 0.1f)
            {
                scuttleSpeed *= -1f;
            }
        }
        else
        {
            logicPosition = Vector3.MoveTowards(logicPosition, scuttleLeft, timeDelta * scuttleSpeed * -1);
            if ((logicPosition - scuttleLeft).sqrMagnitude < 0.1f)
            {
                scuttleSpeed *= -1f;
            }
        }
    }

    /// <summary>
    /// Guided and unguided weapons first move logicPosition to the target point. The spawned weapon
    /// starts there with this weapon's rotation, the target's spline distance and lateral, no
    /// destination and the same lateralOffset. Nothing spawns without a target.
    /// </summary>
    void SpawnImpactWeapons(KartWorld world)
    {
        if (weaponTemplate.spawnWeaponOnImpact != null)
        {
            if (OrcaConfigUtils.IsGuided(weaponTemplate) || OrcaConfigUtils.IsUnguided(weaponTemplate))
        	{
        		logicPosition = GetTargetPosition();
        	}
        	
            if (world != null && target != null)
            {
                world.SpawnWeapon(new WeaponTarget(GetTargetPosition(),  logicRotation,
                        target.GetDistanceAroundSpline(), target.GetSplineLateral()), weaponTemplate.spawnWeaponOnImpact, null,
                        world.ServerTimeMsAtTick, TrackEntitySurfaceType.NA, lateralOffset);
            }
        }
    }

    /// <summary>
    /// Switching isDoingAoe on sends every later Tick to TickAoe; guided and unguided weapons
    /// centre the area on the target point.
    /// </summary>
    void StartAreaEffect()
    {
        isDoingAoe = true;
        areaCountdown = weaponTemplate.areaTime;
        
        if (OrcaConfigUtils.IsGuided(weaponTemplate) || OrcaConfigUtils.IsUnguided(weaponTemplate))
        {
            logicPosition = GetTargetPosition();
        }
    }

    public UnityAsset GetAsset()
    {
        if (IsMisfire() && weaponTemplate.misfirePrefab != null)
        {
            return weaponTemplate.misfirePrefab;
        }
        return weaponTemplate.prefab;
    }

    /// <summary>
    /// A guided weapon without a target kart misfires: Init triples its countdown, and GetAsset may
    /// show misfirePrefab.
    /// </summary>
    public bool IsMisfire()
    {
        return OrcaConfigUtils.IsGuided(weaponTemplate) && (target == null || target.GetKart() == null);
    }
    
    public bool HasMisfireAsset()
    {
        return weaponTemplate.misfirePrefab != null;
    }

    public Vector3 GetTrackPosition()
    {
        return logicPosition;
    }

    public Vector3 GetStartPosition()
    {
        return startPosition;
    }

    /// <summary>
    /// With a target, the chosen offset is whichever of areaOffset and spawnedWeaponOnImpactOffset
    /// has the larger magnitude, with its sign kept (2 and -5 give -5), optionally scaled by the
    /// source or target top speed. Without a target, Forward and Leader weapons aim 100 units ahead
    /// of the start point, Rearward weapons 100 behind, and all others stay at logicPosition.
    /// </summary>
    public Vector3 GetTargetPosition()
    {
        if (target != null)
        {
            Vector3 pos = target.GetPosition();

            float chosenOffset = weaponTemplate.areaOffset;
            if (Mathf.Abs(weaponTemplate.spawnedWeaponOnImpactOffset) > Mathf.Abs(chosenOffset))
            {
                chosenOffset = weaponTemplate.spawnedWeaponOnImpactOffset;
            }

            if (weaponTemplate.multOffsetBySource && source != null && source.GetKart() != null)
            {
                chosenOffset *= source.GetKart().GetMaxSpeed();
            }

            if (weaponTemplate.multOffsetByTarget && target != null && target.GetKart() != null)
            {
                chosenOffset *= target.GetKart().GetMaxSpeed();
            }

            if (target.GetKart() != null)
            {
                // A positive offset is a lookahead along the target kart's current curve that
                // replaces its stored position, placed at the kart's lateral unless
                // lateralFromCentre is set. A negative offset steps straight back along the
                // runner's forward.
                if (chosenOffset > 0.0f)
                {
                    Vector3 right;

                    pos = target.GetKart().GetTrackRunner().GetCurrentCurve().GetWorldPositionAndRightWithLookahead(chosenOffset, out right);
                            
                    if (!weaponTemplate.lateralFromCentre)
			    	{
						pos += right * target.GetKart().GetTrackRunner().GetLateralPosition();
				    }
					
				    if (lateralOffset != 0f)
				    {
				    	pos += lateralOffset * target.GetKart().GetTrackRunner().GetRight();
					}
                }
                else if (chosenOffset < 0.0f)
                {
                    pos += target.GetKart().GetTrackRunner().GetForward(false) * chosenOffset;
                    
					if (lateralOffset != 0f)
				    {
				    	pos += lateralOffset * target.GetKart().GetTrackRunner().GetRight();
					}
                }
                else
                {
                    // Weapon target the position they were at last known even if off track
                }
            }
            else
            {
                // Without a kart, the offsets use the target's own forward and right vectors.
                if (chosenOffset != 0)
                {
                    pos += target.GetForward() * chosenOffset;
                }
                
				if (lateralOffset != 0f)
				{
					pos += lateralOffset * target.GetRight();
				}
            }

            return pos;
        }
        else if (weaponTemplate.weaponType == WeaponType.Forward || weaponTemplate.weaponType == WeaponType.Leader)
        {
            return startPosition + source.GetOrientation() * Vector3.forward * 100.0f;
        }
        else if (weaponTemplate.weaponType == WeaponType.Rearward)
        {
            return startPosition + source.GetOrientation() * Vector3.forward * -100.0f;
        }

        return logicPosition;
    }

    public float GetProgress()
    {
        // Fraction of flight time used: time 2 with 0.5 left gives 0.75.
        return 1f - (countDown / weaponTemplate.time);
    }

    public WeaponType GetWeaponType()
    {
        return weaponTemplate.weaponType;
    }

    public Vector3 GetUpDirection()
    {
        if (target != null)
        {
            return target.GetUp();
        }

        return Vector3.up;
    }

    /// <summary>
    /// Falls back from the target to the source, then to the zero vector.
    /// </summary>
    public Vector3 GetRightDirection()
    {
        if (target != null)
        {
            return target.GetRight();
        }

        if (source != null)
        {
            return source.GetRight();
        }

        return Vector3.zero;
    }

    public Quaternion GetTrackRotation()
    {
        return logicRotation;
    }

    public KartEntity GetOwner()
    {
        return source == null ? null : source.GetKart();
    }

    public bool IsDoingAoe()
    {
        return isDoingAoe;
    }

    public void DrawDebug()
    {
    }
}
