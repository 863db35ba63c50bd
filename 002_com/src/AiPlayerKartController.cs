/*
 * Produces throttle, steer and fire inputs for a computer-driven kart; the LocalKartController
 * base then applies them. Each CalculateInputsForKart call rebuilds a list of nearby karts, track
 * entities and track-type weapons, sorted by distance. The nearest few become a weighted lateral
 * offset, and a look-ahead correction along the spline is added to it. The result is clamped to
 * the road and turned into a smoothed steer value. Throttle comes from the owner's speed, or in
 * tutorial and close-AI setups from a progress curve compared against the player kart.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class AiPlayerKartController : LocalKartController
{
    /// <summary>
    /// Scratch list of node ids ahead of the kart, cleared and refilled on every pass; its capacity
    /// is sized in Init from findObstaclesNNodesAhead.
    /// </summary>
    private List<int> NodeIDs;

    /// <summary>
    /// Throttle scale used whenever no speed curve applies; Init sets it from the owner's Speed.
    /// </summary>
    private float Ability = 1.0f;

    /// <summary>
    /// CurrentThrottleT is copied from DesiredThrottleT at the start of each throttle update and
    /// multiplies the throttle.
    /// </summary>
    private float CurrentThrottleT = 1.0f;
    private float DesiredThrottleT = 1.0f;

    /// <summary>
    /// Id of the last node for which an alternate-route decision was made; -1 lets the first call
    /// evaluate whatever node the kart is on.
    /// </summary>
    private short CurrentNodeID = -1;

    private com.torvinex.orca.config.AiAbilityTemplate AiAbility;

    /// <summary>
    /// Per-tick buffer that GatherAllObstacles clears, refills and sorts by ascending Distance.
    /// </summary>
    private List<TrackObstacle> Obstacles = new List<TrackObstacle>();

    /// <summary>
    /// Must run before the first tick: it reads the owner's Speed and AiAbility template and flags
    /// the kart's track runner as AI.
    /// </summary>
    public override void Init(KartWorld world, KartEntity kart)
    {
        base.Init(world, kart);
        Ability = kart.Owner.Speed;
        AiAbility = kart.Owner.AiAbility;
        NodeIDs = new List<int>(AiAbility.findObstaclesNNodesAhead);
        kart.GetTrackRunner().IsAI = true;
    }

    /// <summary>
    /// Inputs are computed before the base applies them, so the handling update in the same tick
    /// uses this tick's values.
    /// </summary>
    public override void ApplyToKart(KartEntity kart, float deltaTime)
    {
        CalculateInputsForKart(kart);
        base.ApplyToKart(kart, deltaTime);
    }

    public void CalculateInputsForKart(KartEntity myKart)
    {
        // Until the world accepts inputs, throttle, steer and the fire flag keep whatever values
        // they already hold.
        if (!world.AcceptingInputs())
            return;

        // The obstacle target is computed first because UpdateSteering builds on it; throttle and
        // weapon firing do not depend on it.
        var lateralDesired = CalculateLateralMovementForObstacles(myKart);

        UpdateSteering(myKart, lateralDesired);
        UpdateHandingForWeapons(myKart);
    }

    public float CalculateLateralMovementForObstacles(KartEntity myKart)
    {
        // Starting from the current lateral position means that, with no obstacles, the target
        // asks for no sideways move.
        var lateralDesired = myKart.GetTrackRunner().GetLateralPosition();

        GatherAllObstacles(myKart);

        if (HasObstacles())
        {
            lateralDesired += CalculateMovementForObstacles(myKart);
        }

        return lateralDesired;
    }

    private bool HasObstacles()
    {
        return Obstacles.Count > 0;
    }

    private void GatherAllObstacles(KartEntity myKart)
    {
        // Gathering order does not matter, because the list is sorted by Distance afterwards.
        Obstacles.Clear();

        GatherKarts(myKart);
        GatherTrackEntities(myKart);
        GatherWeaponEntities(myKart);

        SortAllObstacles();
    }

    private void SortAllObstacles()
    {
        // Ascending order matters because CalculateMovementForObstacles only reads the first
        // obstaclesToConsider entries, so those are the nearest ones.
        Obstacles.Sort((TrackObstacle a, TrackObstacle b) => { return a.Distance.CompareTo(b.Distance); });
    }

    private void GatherKarts(KartEntity myKart)
    {
        var speedNormalized = myKart.GetHandling().GetNormalizedSpeed();
        // Look-ahead grows with speed: avoidLookAhead 20, base 5 and normalized speed 0.5 give 15.
        // Look-behind is a fixed setting.
        var lookAheadDistance = Config.Shared.Settings.AI.avoidLookAhead * speedNormalized + Config.Shared.Settings.AI.avoidLookAheadBase;
        var lookBehindDistance = Config.Shared.Settings.AI.avoidLookBehind;

        var karts = world.Karts.Karts;
        var numKarts = karts.Count;
        var myTrackRunner = myKart.GetTrackRunner();
        short currentNodeID = myTrackRunner.GetCurrentNode().Id;
        short nextNodeID = myTrackRunner.GetNextNode().Id;

        for (var i = 0; i < numKarts; i++)
        {
            var kart = karts[i];
            if (kart == myKart)
                continue;

            var trackRunner = kart.GetTrackRunner();
            short theirCurrentNodeID = trackRunner.GetCurrentNode().Id;
            short theirNextNodeID = trackRunner.GetNextNode().Id;
            var distance = float.MaxValue;

            // A spline gap is measured only when the other kart shares this kart's node, sits on
            // its next node, or is one node behind. In every other case distance stays
            // float.MaxValue and fails the range test below. Example on the same node: their
            // offset 30 and this kart's 22 give 8.
            if (theirCurrentNodeID == currentNodeID)
            {
                distance = Mathf.Abs(trackRunner.GetTravelledOnSplineNode() - myTrackRunner.GetTravelledOnSplineNode());
            }
            else if (theirCurrentNodeID == nextNodeID)
            {
                // The other kart is one node ahead, so this kart's curve length bridges the
                // offsets: their 3 plus length 40 minus this kart's 38 gives 5.
                distance = Mathf.Abs((trackRunner.GetTravelledOnSplineNode() + myTrackRunner.GetCurrentCurve().GetLength()) - myTrackRunner.GetTravelledOnSplineNode());
            }
            else if (theirNextNodeID == currentNodeID)
            {
                distance = Mathf.Abs(trackRunner.GetTravelledOnSplineNode() - (myTrackRunner.GetTravelledOnSplineNode() + trackRunner.GetCurrentCurve().GetLength()));
            }

            // The gap is absolute, so a kart passes when it lies within either range, whether it
            // is ahead or behind.
            if (distance <= lookBehindDistance || distance <= lookAheadDistance)
            {
                // What is stored is the closeness to the nearer range boundary, not the gap
                // itself. With look-behind 5, look-ahead 15 and gap 8 it is min(3, 7) = 3, and the
                // sort ranks karts by this value.
                float distanceClosestToDesiredLook = Mathf.Min(Mathf.Abs(distance - lookBehindDistance), Mathf.Abs(distance - lookAheadDistance));
                Obstacles.Add(new TrackObstacle(kart, distanceClosestToDesiredLook));
                continue;
            }
        }
    }
    /// <summary>
    /// Only weapons whose template type is Track are considered, using straight-line distance from
    /// the kart.
    /// </summary>
    private void GatherWeaponEntities(KartEntity myKart)
    {
        var speedNormalized = myKart.GetHandling().GetNormalizedSpeed();
        var lookAheadDistance = Config.Shared.Settings.AI.avoidLookAhead * speedNormalized + Config.Shared.Settings.AI.avoidLookAheadBase;
        // Squared distances are compared so the square root is taken only for accepted weapons.
        var lookAheadDistanceSqrd = lookAheadDistance * lookAheadDistance;
        var myTrackRunner = myKart.GetTrackRunner();
        var myNode = myTrackRunner.GetCurrentNode();

        var position = myKart.WorldPosition;
        var forward = myKart.WorldForward.normalized;

        var weapons = world.Weapons.Entities;
        var numWeapons = weapons.Count;
        for (int i = 0; i < numWeapons; i++)
        {
            var entity = weapons[i];
            if (entity.weaponTemplate.weaponType != com.torvinex.orca.config.WeaponType.Track)
                continue;

            var entityPosition = entity.GetTrackPosition();

            var vec = entityPosition - position;
            var distanceSqrd = vec.sqrMagnitude;
            // The dot product of unit vectors is the cosine of the angle from the kart's heading,
            // and kartBlindSpot is its cutoff. For example, 0 keeps anything in the front half. A
            // weapon exactly at the kart's position gives a zero vector and a dot of 0.
            var dot = Vector3.Dot(vec.normalized, forward);

            if (lookAheadDistanceSqrd > distanceSqrd && dot > AiAbility.kartBlindSpot)
            {
                var distance = Mathf.Sqrt(distanceSqrd);
                Obstacles.Add(new TrackObstacle(entity, distance));
            }
        }
    }

    private void GatherTrackEntities(KartEntity myKart)
    {
        var speedNormalized = myKart.GetHandling().GetNormalizedSpeed();
        var lookAheadDistance = Config.Shared.Settings.AI.avoidLookAhead * speedNormalized + Config.Shared.Settings.AI.avoidLookAheadBase;
        var entities = world.TrackEntities.Entities;
        var numEntities = entities.Count;

        var myTrackRunner = myKart.GetTrackRunner();
        var myNode = myTrackRunner.GetCurrentNode();

        // The window holds findObstaclesNNodesAhead ids, starting with the current node and
        // following GetNextNode; a count of 0 leaves it empty, and no track entity is then
        // gathered.
        NodeIDs.Clear();

        for (int i = 0; i < AiAbility.findObstaclesNNodesAhead; i++)
        {
            NodeIDs.Add(myNode.Id);
            myNode = myNode.GetNextNode();
        }

        for (var i = 0; i < numEntities; i++)
        {
            var entity = entities[i];
            var entityNodeId = entity.GetFirstSplinePoint().Id;

            if (NodeIDs.Contains(entityNodeId))
            {
                // The spline gap is the entity's first spline position minus the kart's offset on
                // its node; entities at or behind the kart, or beyond the look-ahead, are skipped.
                float distanceBetweenEntityAndKart = entity.GetFirstPositionFromSplineNode() - myTrackRunner.GetTravelledOnSplineNode();
                if (distanceBetweenEntityAndKart <= 0 || distanceBetweenEntityAndKart > lookAheadDistance)
                    continue;

                var position = myKart.WorldPosition;
                var entityPosition = entity.WorldPosition;
                var vec = entityPosition - position;
                var dot = Vector3.Dot(vec.normalized, myKart.WorldForward.normalized);

                if (dot > AiAbility.kartBlindSpot)
                {
                    // The stored distance combines lateral and spline gaps as a hypotenuse:
                    // lateral 3 and ahead 4 give 5.
                    var lat = Mathf.Abs(entity.LateralSplinePosition - myTrackRunner.GetLateralPosition());
                    Vector2 d = new Vector2(lat, distanceBetweenEntityAndKart);
                    var mag = d.magnitude;
                    Obstacles.Add(new TrackObstacle(entity, mag));
                }
            }
        }
    }

    /// <summary>
    /// Sums each considered obstacle's lateral correction scaled by a weight, so nearer obstacles
    /// pull harder.
    /// </summary>
    private float CalculateMovementForObstacles(KartEntity myKart)
    {
        // obstaclesToConsider caps how many of the sorted obstacles are used; if it is 0, the
        // offset is 0.
        var numObsToLook = Mathf.Min(Obstacles.Count, AiAbility.obstaclesToConsider);
        if (numObsToLook == 0)
            return 0;

        var finalLateralOffset = 0f;
        var totalDistance = 0f;
        for (int i = 0; i < numObsToLook; i++)
        {
            totalDistance += Obstacles[i].Distance;
        }

        for (int i = 0; i < numObsToLook; i++)
        {
            var obstacle = Obstacles[i];
            var distance = obstacle.Distance;
            var kart = obstacle.Kart;
            var entity = obstacle.Entity;
            var weapon = obstacle.Weapon;

            // An obstacle whose object matches none of the three accessors contributes 0, although
            // its distance still counts in totalDistance.
            var lateral = 0f;
            if (kart != null)
            {
                lateral = CalculateMovementForKartObstacle(myKart, kart, distance);
            }
            else if (entity != null)
            {
                lateral = CalculateMovementForTrackObstacle(myKart, entity, distance);
            }
            else if (weapon != null)
            {
                lateral = CalculateMovementForWeapon(myKart, weapon, distance);
            }

            // Weight falls with distance share: distances 2 and 6 (total 8) give weights 0.75 and
            // 0.25; a single obstacle gets the full weight 1.
            var weight = numObsToLook == 1 ? 1f : 1f - (distance / totalDistance);
            finalLateralOffset += (weight * lateral);
        }

        return finalLateralOffset;
    }

    /// <summary>
    /// Treats the kart and the obstacle as lateral intervals, with the widths acting as half-widths
    /// around each centre. It returns the shift needed to clear the overlap: positive moves right,
    /// negative moves left, and 0 means neither kart edge lies inside the obstacle. Example: kart
    /// at 0 with width 1 spans [-1, 1], and an obstacle at 1.5 with width 1 spans [0.5, 2.5]. Only
    /// the right edge overlaps, so the result is -(1 - 0.5) = -0.5. An obstacle narrower than the
    /// kart that lies wholly between its edges returns 0.
    /// </summary>
    private float CalcualteAvoidance(KartEntity myKart, float obstacleCenter, float obstacleWidth)
    {
        float kartWidth = Config.Shared.Settings.AI.avoidKartWidth;

        var trackRunner = myKart.GetTrackRunner();

        // Detect collision between the two lines using the centers
        float kartLatPos = trackRunner.GetLateralPosition();

        // Calculate the left and right boundaries of each line
        float kartLeft = kartLatPos - kartWidth;
        float kartRight = kartLatPos + kartWidth;

        float obstacleLeft = obstacleCenter - obstacleWidth;
        float obstacleRight = obstacleCenter + obstacleWidth;

        // Check if the kart is blocking the obstacle
        bool kartRightIsBlocker = (kartRight >= obstacleLeft && kartRight <= obstacleRight);
        bool kartLeftIsBlocker = (kartLeft <= obstacleRight && kartLeft >= obstacleLeft);

        // The left edge is tested first, so when both kart edges fall inside a wider obstacle the
        // kart is pushed right.
        if (kartLeftIsBlocker)
        {
            // How much do we need to move right
            float roadRight = (obstacleRight - kartLeft);
            return roadRight;
        }
        else if (kartRightIsBlocker)
        {
            // How much do we need to move left
            float roadLeft = (kartRight - obstacleLeft);
            return -roadLeft;
        }

        return 0;   //Not a blocker
    }

    /// <summary>
    /// The correction is scaled by |dot|, how directly the other kart lies along this kart's
    /// heading. That weight is raised to at least the normalized speed and capped at 1: dot 0.3 at
    /// speed 0.6 gives 0.6. Both karts use avoidKartWidth as their half-width.
    /// </summary>
    private float CalculateMovementForKartObstacle(KartEntity myKart, KartEntity theirKart, float distance)
    {
        var position = myKart.WorldPosition;
        var theirPosition = theirKart.WorldPosition;
        var vec = theirPosition - position;
        var dot = Vector3.Dot(vec.normalized, myKart.WorldForward.normalized);

        var distanceWeight = Mathf.Abs(dot);
        var speedNormalized = myKart.GetHandling().GetNormalizedSpeed();
        distanceWeight = Mathf.Min(1, Mathf.Max(speedNormalized, distanceWeight));

        float kartWidth = Config.Shared.Settings.AI.avoidKartWidth;
        float obstacleWidth = kartWidth;

        var trackRunner = theirKart.GetTrackRunner();
        float obstacleCenter = trackRunner.GetLateralPosition();

        float lateral = CalcualteAvoidance(myKart, obstacleCenter, obstacleWidth);

        return lateral * distanceWeight;
    }

    /// <summary>
    /// Only entities of type Obstacle are avoided.
    /// </summary>
    private bool ShouldAvoidEntity(KartEntity myKart, TrackEntity entity)
    {
        var o = entity as Obstacle;
        return o != null;
    }

    /// <summary>
    /// Entities worth steering onto are any SpeedBoost, a Surface whose type the kart's handling
    /// prefers, and a WeaponBox while the kart holds no weapon.
    /// </summary>
    private bool ShouldTargetEntity(KartEntity myKart, TrackEntity entity)
    {
        var s = entity as SpeedBoost;
        var su = entity as Surface;
        var w = entity as WeaponBox;

        bool isSurface = su != null && myKart.GetHandling().IsPreferredSurface(su.GetSurfaceType());
        bool isWeaponBox = w != null && myKart.Weapons.GetCurrentWeapon() == null;

        return s != null || isSurface || isWeaponBox;
    }

    /// <summary>
    /// The weapon's template size serves as its half-width in the overlap test.
    /// </summary>
    private float CalculateMovementForWeapon(KartEntity myKart, WeaponEntity entity, float distance)
    {
        float lateral = entity.GetLateralPosition();
        float obstacleWidth = entity.weaponTemplate.size;

        return CalcualteAvoidance(myKart, lateral, obstacleWidth);
    }

    /// <summary>
    /// Avoidance is checked before targeting; an entity that is neither avoided nor targeted adds
    /// 0.
    /// </summary>
    private float CalculateMovementForTrackObstacle(KartEntity myKart, TrackEntity entity, float distance)
    {
        if (ShouldAvoidEntity(myKart, entity))
        {
            return CalculateAvoidanceForTrackObstacle(myKart, entity);
        }
        else if (ShouldTargetEntity(myKart, entity))
        {
            return CalculateTargetForTrackObstacle(myKart, entity);
        }

        return 0;
    }

    private float CalculateAvoidanceForTrackObstacle(KartEntity myKart, TrackEntity entity)
    {
        float obstacleCenter = entity.LateralSplinePosition;
        var obstacleWidth = entity.Width;

        return CalcualteAvoidance(myKart, obstacleCenter, obstacleWidth);
    }

    /// <summary>
    /// Returns the signed gap from the kart to the entity's lateral position, so the offset steers
    /// straight onto it.
    /// </summary>
    private float CalculateTargetForTrackObstacle(KartEntity myKart, TrackEntity entity)
    {
        float kartLateral = myKart.GetLateralPosition();
        float lateral = entity.LateralSplinePosition;

        var diff = lateral - kartLateral;

        return diff;
    }

    private float ClampToRoad(KartEntity myKart, float desiredLateral)
    {
        var trackRunner = myKart.GetTrackRunner();
        var node = trackRunner.GetCurrentNode();
        var extraClampDegree = Config.Shared.Settings.AI.ClampToRoadDegree;
        // Edges are scaled by ClampToRoadDegree: edges -6 and 6 with degree 0.8 clamp the target
        // to [-4.8, 4.8].
        return Mathf.Clamp(desiredLateral, node.LeftRoadEdge * extraClampDegree, node.RightRoadEdge * extraClampDegree);
    }

    /// <summary>
    /// Runs its decision once per node, returning early while the kart is still on CurrentNodeID;
    /// only nodes with an alternate next node can switch the route.
    /// </summary>
    private void CheckForAlternateRoute(KartEntity myKart)
    {
        var trackRunner = myKart.GetTrackRunner();
        var node = trackRunner.GetCurrentNode();

        if (node.Id == CurrentNodeID) return;

        bool useAlt = false;

        var nodeData = node.NodeData;
        if (nodeData.HasAlternateNextNode)
        {
            bool preferJumps = myKart.GetHandling().IsPreferredSurface(com.torvinex.orca.config.TrackEntitySurfaceType.Jump);
            bool nodeContainsSmallJumps = nodeData.NextNode.AiData.containsFallOffSmallJumps;
            bool altNodeContainsSmallJumps = nodeData.AlternateNextNode.AiData.containsFallOffSmallJumps;

            // When both branches have small jumps and the kart prefers jumps, or neither has them
            // and it does not, the choice is a coin flip. Otherwise the alternate is taken only if
            // it matches the preference, meaning the alternate has jumps and the kart prefers
            // them, or the main branch has jumps and the kart does not. Even then it is taken only
            // with probability altRouteDecisionAccuracy.
            if (altNodeContainsSmallJumps && nodeContainsSmallJumps != false &&
                preferJumps != false)
            {
                useAlt = myKart.World.Random.Chance(0.5f);
            }
            else if ((!altNodeContainsSmallJumps && !nodeContainsSmallJumps && !preferJumps))
            {
                useAlt = myKart.World.Random.Chance(0.5f);
            }
            else
            {
                useAlt = (altNodeContainsSmallJumps && preferJumps != false || nodeContainsSmallJumps && !preferJumps)
                    && myKart.World.Random.Chance(AiAbility.altRouteDecisionAccuracy);
            }
        }

        if (useAlt)
            trackRunner.MoveToAlternate();

        // The node is recorded even when it has no alternate, so the check is not repeated on
        // later ticks on the same node.
        CurrentNodeID = node.Id;
    }

    /// <summary>
    /// Diagnostic copies of the lateral target, written by UpdateSteering before and after the
    /// look-ahead correction and clamping.
    /// </summary>
    private float debugSteerLatDesiredBeforeLookAhead = 0f;
    private float debugSteerLatDesiredAfterLookAhead = 0f;

    private void UpdateSteering(KartEntity myKart, float lateralDesired)
    {
        var trackRunner = myKart.GetTrackRunner();

        debugSteerLatDesiredBeforeLookAhead = lateralDesired;

        float extraSteeringChange = 0f;
        // The weights pair by index with the four points from GetLookAheadPositions, so the two
        // counts must stay equal.
        var forwardFlow = new float[] { 
            Config.Shared.Settings.AI.steeringLookAheadWeight1,
            Config.Shared.Settings.AI.steeringLookAheadWeight2,
            Config.Shared.Settings.AI.steeringLookAheadWeight3,
            Config.Shared.Settings.AI.steeringLookAheadWeight4
        };
        var lookAheadPositions = GetLookAheadPositions(myKart);
        // Projecting each offset onto the runner's right vector keeps only its sideways part; each
        // point then adds that part times its weight to the target.
        for (int index = 0, ind = lookAheadPositions.Count; index < ind; index++)
        {
            // get the kart centre at the offset distance then get the difference in lat
            var diff = lookAheadPositions[index] - trackRunner.GetPositionForSteering(0, 0);
            // diff here isn't strong as it contains a Y component.
            float latInWorldSpace = Vector3.Dot(trackRunner.GetRight(), diff);
            float decayedDiff = latInWorldSpace * forwardFlow[index]; ;
            extraSteeringChange += decayedDiff;
        }

        lateralDesired += extraSteeringChange;
        // Clamping comes after the look-ahead term, so even the combined target stays inside the
        // scaled road edges.
        lateralDesired = ClampToRoad(myKart, lateralDesired);

        // Near an edge, the target is overridden to lateral 0 regardless of obstacles or
        // look-ahead.
        if (IsNearEdge(myKart))
        {
            lateralDesired = 0;
        }

        debugSteerLatDesiredAfterLookAhead = lateralDesired;
        var lat = lateralDesired - trackRunner.GetLateralPosition();

        var absLat = Mathf.Abs(lat);

        // The route check runs after lat is computed, so a switch made here affects the target
        // from the next tick on.
        CheckForAlternateRoute(myKart);

        float steering = 0;
        // Inside lateralSteeringThreshold of the desired lane the target steering is zero, so steer
        // eases back to straight.
        if (absLat > AiAbility.lateralSteeringThreshold)
        {
            // Steer has the opposite sign to lat and is clamped to ±5000: SteeringAmount 0.2 and
            // lat 2 give -2000.
            var steerAux = lat * -(Config.Shared.Settings.AI.SteeringAmount * 5000);
            steering = Mathf.Clamp(steerAux, -5000, 5000);
        }

        // Steer eases toward the target by steeringResponsiveness per tick: from 0 toward -2000 at
        // 0.25 it becomes -500.
        steer = (short)Mathf.RoundToInt(Mathf.Lerp(steer, steering, AiAbility.steeringResponsiveness));
    }

    /// <summary>
    /// The kart counts as near an edge when its lateral position is at or beyond either road edge
    /// scaled by steeringNearEdgePercentOfTrack.
    /// </summary>
    private bool IsNearEdge(KartEntity myKart)
    {
        var trackRunner = myKart.GetTrackRunner();
        var point = trackRunner.GetCurrentNode();
        return (trackRunner.GetLateralPosition() >= point.RightRoadEdge * Config.Shared.Settings.AI.steeringNearEdgePercentOfTrack) ||
                (trackRunner.GetLateralPosition() <= point.LeftRoadEdge * Config.Shared.Settings.AI.steeringNearEdgePercentOfTrack);
    }

    /// <summary>
    /// Builds a new list of four points on the current curve at steeringLookAhead plus i times
    /// steeringLookAheadMultiplier: 10 and 5 give 10, 15, 20 and 25.
    /// </summary>
    private List<Vector3> GetLookAheadPositions(KartEntity myKart)
    {
        var count = 4;
        List<Vector3> positions = new List<Vector3>();
        for (int i = 0; i < count; i++)
        {
            positions.Add(GetLookAheadPos(myKart, i * Config.Shared.Settings.AI.steeringLookAheadMultiplier));
        }
        return positions;
    }

    private Vector3 GetLookAheadPos(KartEntity myKart, float additional = 0)
    {
        var currentNode = myKart.GetTrackRunner().GetCurrentCurve();
        var lookAhead = Config.Shared.Settings.AI.steeringLookAhead;
        return currentNode.GetWorldPositionWithLookahead(lookAhead + additional);
    }

    private void UpdateHandingForWeapons(KartEntity myKart)
    {
        CurrentThrottleT = DesiredThrottleT;

        var speed = CalcSpeed();
        // Throttle is 5000 times the speed factor times CurrentThrottleT, rounded: an Ability of
        // 0.8 gives 4000.
        throttle = (short)Mathf.RoundToInt(5000 * speed * CurrentThrottleT);

        if (myKart.Weapons != null)
        {
            // A fresh roll every tick; firing happens when the roll is below weaponFireChance.
            if (myKart.World.Random.Range(0f, 1f) < AiAbility.weaponFireChance)
            {
                firedWeapon = true;
            }
        }

        // The device setting overrides any successful roll; LocalKartController clears the flag
        // after it fires.
        if (!DeviceSettings.AiUsesWeapons)
            firedWeapon = false;
    }

    private bool hasChecked = false;
    private AnimationCurve speedCurve;
    /// <summary>
    /// The speed curve is chosen on the first call and cached through hasChecked. Close-AI mode
    /// gets a flat zero curve, and a tutorial with an entry for the kart's start position gets that
    /// entry. Otherwise the curve stays null and Ability is returned.
    /// </summary>
    private float CalcSpeed()
    {
        if (!hasChecked)
        {
            if (DeviceSettings.CloseAi)
            {
                speedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
            }
            else if (world.Setup.Tutorial != null &&
                    world.Setup.Tutorial.aiDistances != null &&
                    world.Setup.Tutorial.aiDistances.Length > kart.Owner.StartPosition)
            {
                speedCurve = world.Setup.Tutorial.aiDistances[kart.Owner.StartPosition].ToCurve();
            }
            hasChecked = true;
        }

        // The curve maps race progress, as a fraction of the spline length times the lap count, to
        // a target lead over the player kart. With no player kart, Ability is used.
        if (speedCurve != null)
        {
            // Get total distance
            var totalDistance = world.Spline.GetTotalSplineLength() * world.Setup.NumLaps;
            var currentDistance = kart.GetTotalTravelled();
            var curveDistance = speedCurve.Evaluate(currentDistance / totalDistance);

            var playerKart = world.GetPlayerKart();
            if (playerKart != null)
            {
                var actualDistance = kart.GetTotalTravelled() - playerKart.GetTotalTravelled();

                float multiplier = Config.Shared.Settings.Tutorial.aiDistanceSlowMultiplier;
                // Trailing the target lead selects the fast multiplier, and otherwise the slow one
                // applies.
                if (actualDistance < curveDistance)
                {
                    multiplier = Config.Shared.Settings.Tutorial.aiDistanceFastMultiplier;
                }

                var playerSpeed = playerKart.GetSpeedInMetresPerSec();
                var kartSpeed = kart.GetMaxSpeed();

                // The speed matches the player's relative to this kart's maximum, then gets
                // multiplied and capped: 15 m/s over 30 with multiplier 1.2 gives 0.6.
                var normalizedSpeed = playerSpeed / kartSpeed;
                var calc = normalizedSpeed * multiplier;
                return Mathf.Min(calc, Config.Shared.Settings.Tutorial.aiDistanceFastCap);
            }
        }

        return Ability;
    }

    /// <summary>
    /// Holds one gathered object and its sort distance; each accessor returns null unless the
    /// stored object is of that accessor's type.
    /// </summary>
    private struct TrackObstacle
    {
        public TrackObstacle(System.Object entity, float distance)
        {
            _Obstacle = entity;
            _Distance = distance;
        }

        public global::KartEntity Kart { get { return _Obstacle as global::KartEntity; } }
        public global::TrackEntity Entity { get { return _Obstacle as global::TrackEntity; } }
        public global::WeaponEntity Weapon { get { return _Obstacle as global::WeaponEntity; } }
        public float Distance { get { return _Distance; } }

        private object _Obstacle;
        private float _Distance;
    }
}
