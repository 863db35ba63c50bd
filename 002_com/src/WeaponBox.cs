/*
 * A collectable box on the track that hands a weighted random weapon to a kart driving through it,
 * then stays inactive until its respawn timer runs out. Entry detection comes from TrackEntity.
 * OnKartEntered checks the timer, picks a weapon with SelectRandomWeapon and, when the kart
 * accepts it, reports the pickup to world.Weapons and starts the timer. Tick counts that timer
 * down. Weapon weights depend on race position, and the tables for positions 1 to 5 are cached per
 * box.
 */
using System.Collections.Generic;
using com.torvinex.assets;
using com.torvinex.orca.config;
using UnityEngine;

public class WeaponBox : TrackEntity
{
    /// <summary>
    /// Shared by every box: when set, each pick returns this weapon before any other rule applies.
    /// </summary>
    public static WeaponTemplate DebugWeapon;

    /// <summary>
    /// Maps race position to a list of weapons paired with running weight totals; each list is
    /// built once per position by SelectRandomWeapon.
    /// </summary>
    Dictionary<int, List<KeyValuePair<WeaponTemplate, float>>> weaponChoicesByPosition =
        new Dictionary<int, List<KeyValuePair<WeaponTemplate, float>>>();

    /// <summary>
    /// The box is a square of template.size along and across the track.
    /// </summary>
    public WeaponBox(WeaponBoxTemplate template, KartWorld world, SplinePoint point, 
                    float splinePos, float splineLatPercentage, Vector3 worldPos, bool useAlternativeNextNode, float vertical, 
                    float latMoveDist, float latMoveTime, bool latMoveBounce
        )
        : base(point, splinePos, splineLatPercentage, worldPos, template.size, template.size, useAlternativeNextNode, 0, latMoveDist, latMoveTime, latMoveBounce)
    {
        this.world = world;
        this.Template = template;
    }

    public WeaponBoxTemplate Template { get; private set; }

    /// <summary>
    /// Seconds until the box can hand out another weapon; a positive value means it is respawning.
    /// </summary>
    float reappearTimer;

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        
        if (reappearTimer > 0)
        {
            reappearTimer -= deltaTime;
        }
    }

    public override string GetStringAsset()
    {
        return null;
    }

    public override UnityAsset GetAsset()
    {
        return Template.prefab;
    }

    public override void OnKartEntered(KartEntity kart)
    {
        // A respawning box ignores karts. The timer starts only if GiveWeapon accepts the weapon,
        // so a kart that refuses it leaves the box available.
        if (reappearTimer <= 0f)
        {
            base.OnKartEntered(kart);

            var weapons = kart.Weapons;
            if (weapons != null)
            {
                var weapon = SelectRandomWeapon(kart);
                if (weapons.GiveWeapon(weapon))
                {
                    if (kart.IsPlayerControlled())
                    {
                        OrcaAnalytics.TrackRaceEvent(OrcaAnalyticEvents.Race.Collect, weapon);
                    }
                    world.Weapons.PickupWeapon(kart, this, weapon);
                    reappearTimer = Template.respawnTime;
                }
            }
        }
    }

    /// <summary>
    /// Priority order: the static debug weapon first, then the tutorial's scripted list for the
    /// player, indexed by how many weapons the kart has used, then the weighted table. Returns null
    /// when the chosen template has no weapons.
    /// </summary>
    WeaponTemplate SelectRandomWeapon(KartEntity kart)
    {
        if (DebugWeapon != null)
        {
            return DebugWeapon;
        }

        if (world.Setup.Tutorial != null && kart.IsPlayerControlled())
        {
            int numWeaponsUsed = kart.Weapons.GetNumWeaponsUsed();
            if (world.Setup.Tutorial.scriptedWeapons != null && numWeaponsUsed < world.Setup.Tutorial.scriptedWeapons.Length)
            {
            	return world.Setup.Tutorial.scriptedWeapons[numWeaponsUsed];
            }
        }

        WeaponBoxTemplate template = Template;
        // firstLapAlternate replaces the template only while the kart has used no weapons yet.
        if (Template != null && Template.firstLapAlternate != null)
        {
            if (kart.Weapons.GetNumWeaponsUsed() == 0)
            	template = Template.firstLapAlternate;
        }
        if (template != null && template.weapons != null && template.weapons.Length > 0)
        {
            int pos = kart.GetcurrentPosition();

            // Only the main template's tables for positions 1 to 5 are cached by position; the
            // firstLapAlternate and distance-based tables are built for each pick.
            bool cacheable = template == Template && pos >= 1 && pos <= 5;
            List<KeyValuePair<WeaponTemplate, float>> weaponListForPosition;
            if (!cacheable || !weaponChoicesByPosition.TryGetValue(pos, out weaponListForPosition))
            {
                List<KeyValuePair<WeaponTemplate, float>> weaponsWithWeight =
                    new List<KeyValuePair<WeaponTemplate, float>>();
                float runningTotal = 0.0f;
                foreach (WeightedWeaponTemplate weapon in template.weapons)
                {
                    float weight;
                    if (pos == 1)
                    {
                        weight = weapon.pos1Weight;
                    }
                    else if (pos == 2)
                    {
                        weight = weapon.pos2Weight;
                    }
                    else if (pos == 3)
                    {
                        weight = weapon.pos3Weight;
                    }
                    else if (pos == 4)
                    {
                        weight = weapon.pos4Weight;
                    }
                    else if (pos == 5)
                    {
                        weight = weapon.pos5Weight;
                    }
                    else
                    {
                        // Positions 6 and beyond use distance behind the leader, so pos8Weight
                        // applies only past wpnPos8Dist.
                        float dist = kart.GetDistanceFromLeader();
                        if (dist > Config.Shared.Settings.Gameplay.wpnPos8Dist)
                        {
                            weight = weapon.pos8Weight;
                        }
                        else if (dist > Config.Shared.Settings.Gameplay.wpnPos7Dist)
                        {
                            weight = weapon.pos7Weight;
                        }
                        else
                        {
                            weight = weapon.pos6Weight;
                        }
                    }

                    // Stores the running total rather than the weight, which builds a cumulative
                    // table. Example: weights 2, 0 and 3 give totals 2, 2 and 5.
                    runningTotal += weight;

                    weaponsWithWeight.Add(
                        new KeyValuePair<WeaponTemplate, float>(weapon.weapon, runningTotal));
                }
                
                if (cacheable)
                    weaponChoicesByPosition[pos] = weaponsWithWeight;
                weaponListForPosition = weaponsWithWeight;
            }

            if (weaponListForPosition != null && weaponListForPosition.Count > 0)
            {
                // The last running total is the sum of all weights, and the first entry whose
                // total is at least the roll wins. With totals 2, 2 and 5, a roll of 2.5 picks the
                // third weapon and a roll of 1 picks the first.
                float totalWeight = weaponListForPosition[weaponListForPosition.Count - 1].Value;
                float random = kart.World.Random.Range(0, totalWeight);

                foreach (KeyValuePair<WeaponTemplate, float> weapon in weaponListForPosition)
                {
                    if (random <= weapon.Value)
                    {
                        return weapon.Key;
                    }
                }
            }
        }

        return null;
    }

    public override Vector3 GetScale()
    {
        return new Vector3(Template.size, Template.size, Template.size);
    }

    public override string GetName()
    {
        return Template.id;
    }

    public override List<KeyValuePair<Vector3, Quaternion>> GetAssetPositions()
    {
        if (world == null || world.Spline == null)
        {
            return base.GetAssetPositions();
        }

        // Positions are computed along the spline from the first covered point and include
        // lateralMoveOffset, so the rendered box follows its sideways movement.
        return SplineUtils.CalculatePositions(GetFirstSplinePoint(), GetFirstPositionFromSplineNode(), SplineLatPercentage,
            Length, Template.size, false, UseAlternativeNextNode, false, GetFirstPositionFromSplineNode(), lateralMoveOffset);
    }


    /// <summary>
    /// True while the timer is still above zero.
    /// </summary>
    public bool IsRespawning()
    {
        return reappearTimer > 0;
    }
}
