/*
 * Builds a KartWorld from a WorldSetup and a SplineMap. CreateWorld makes the world, links a
 * factory to it and adds a kart for each competitor. It then places the track's entities, with
 * weapon boxes only when the setup has weapons, and lastly lets the setup attach its own
 * components. Each entity's world position is worked out from its spline node, its distance along
 * that node and its lateral percentage.
 */
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Builds a race world from its setup on a spline: a kart for each competitor, the track's
/// entities (weapon boxes only where the setup has weapons), and the setup's own world parts.
/// The world keeps its factory to add karts later, such as a ghost.
/// </summary>
public class WorldFactory
{
    /// <summary>
    /// The world and spline this factory builds into; Add and PositionOf still read them after
    /// CreateWorld returns.
    /// </summary>
    private readonly KartWorld world;
    private readonly SplineMap spline;

    private WorldFactory(KartWorld world, SplineMap spline)
    {
        this.world = world;
        this.spline = spline;
    }

    public static KartWorld CreateWorld(WorldSetup setup, SplineMap spline)
    {
        var world = new KartWorld(setup, spline);
        var factory = new WorldFactory(world, spline);
        // Set before any kart is added, so the world holds its factory from the start.
        world.Factory = factory;

        // With idOffset 0, the competitors get ids 0, 1, 2 and so on in list order.
        foreach (CompetitorSetup competitor in setup.Competitors)
        {
            factory.Add(competitor, 0);
        }

        // A setup with no track or no entity list gets karts only.
        if (setup.Track != null && setup.Track.trackEntityList != null)
        {
            factory.AddTrackEntities(setup.Track.trackEntityList, setup.HasWeapons());
        }

        // Runs last, so the world already holds every kart and entity when the components are
        // attached.
        setup.AttachWorldComponents(world);
        return world;
    }

    /// <summary>
    /// Adds a kart whose id is its place in the list plus idOffset.
    /// </summary>
    public KartEntity Add(CompetitorSetup competitor, int idOffset)
    {
        // The id is the current kart count plus idOffset. For example, with 3 karts already
        // present and idOffset 100, the new kart gets id 103.
        var kart = new KartEntity(competitor, spline, world, world.Karts.Karts.Count + idOffset);
        world.Karts.Add(kart);
        return kart;
    }

    private void AddTrackEntities(TrackEntityListTemplate list, bool withWeapons)
    {
        if (withWeapons)
        {
            // Weapon boxes are the only entities skipped when weapons are off.
            foreach (TrackEntityWeaponBoxTemplate box in list.weaponBoxes)
            {
                SplinePoint point = spline.FindPoint(box.splineNodeId);
                // An entity whose node id is not found on the spline is left out with no error,
                // and the same holds for each kind below.
                if (point != null)
                {
                    Add(TrackEntityFactory.CreateWeaponBox(box.weaponBox, point, box.splinePos, box.splineLatPercentage,
                        PositionOf(point, box.splinePos, box.splineLatPercentage, box.useAlternativeNextNode), world,
                        box.useAlternativeNextNode, box.splineVertical, box.latMoveDist, box.latMoveTime, box.latMoveBounce));
                }
            }
        }

        foreach (TrackEntitySpeedBoostTemplate boost in list.speedBoosts)
        {
            SplinePoint point = spline.FindPoint(boost.splineNodeId);
            if (point != null)
            {
                // Speed boosts, surfaces and small jumps are placed with no lateral movement:
                // distance 0, time 0 and no bounce. Obstacles and weapon boxes keep the values
                // from their templates.
                Add(TrackEntityFactory.CreateSpeedBoost(boost.speedBoost, point, boost.splinePos, boost.splineLatPercentage,
                    PositionOf(point, boost.splinePos, boost.splineLatPercentage, boost.useAlternativeNextNode), world,
                    boost.useAlternativeNextNode, 0f, 0f, false));
            }
        }

        foreach (TrackEntitySurfaceTemplate surface in list.surfaces)
        {
            SplinePoint point = spline.FindPoint(surface.splineNodeId);
            if (point != null)
            {
                Add(TrackEntityFactory.CreateSurface(surface.surfaceEntity, surface.width, surface.length, point, surface.splinePos,
                    surface.splineLatPercentage, PositionOf(point, surface.splinePos, surface.splineLatPercentage, surface.useAlternativeNextNode),
                    world, surface.useAlternativeNextNode, 0f, 0f, false));
            }
        }

        foreach (TrackEntityObstacleTemplate obstacle in list.obstacles)
        {
            SplinePoint point = spline.FindPoint(obstacle.splineNodeId);
            if (point != null)
            {
                Add(TrackEntityFactory.CreateObstacle(obstacle.obstacle, obstacle.width, obstacle.length, obstacle.hitWidth, obstacle.hitLength,
                    point, obstacle.splinePos, obstacle.splineLatPercentage,
                    PositionOf(point, obstacle.splinePos, obstacle.splineLatPercentage, obstacle.useAlternativeNextNode), world,
                    obstacle.useAlternativeNextNode, obstacle.latMoveDist, obstacle.latMoveTime, obstacle.latMoveBounce));
            }
        }

        foreach (TrackEntitySmallJumpTemplate jump in list.smallJumps)
        {
            SplinePoint point = spline.FindPoint(jump.splineNodeId);
            if (point != null)
            {
                Add(TrackEntityFactory.CreateSmallJump(jump.smallJump, jump.width, jump.length, point, jump.splinePos,
                    jump.splineLatPercentage, PositionOf(point, jump.splinePos, jump.splineLatPercentage, jump.useAlternativeNextNode),
                    world, jump.useAlternativeNextNode, 0f, 0f, false));
            }
        }
    }

    private void Add(TrackEntity entity)
    {
        world.TrackEntities.Add(entity);
    }

    /// <summary>
    /// Finds the entity's world position. The curve at the node gives the centre point and the
    /// right vector at splinePos, and the centre is then moved along right by the lateral distance
    /// for latPercentage.
    /// </summary>
    private Vector3 PositionOf(SplinePoint point, float splinePos, float latPercentage, bool useAlternativeNextNode)
    {
        // The alternative branch is used only if the entity asks for it and the node has one;
        // otherwise the main next node is followed.
        bool alternate = useAlternativeNextNode && point.NodeData.HasAlternateNextNode;
        Vector3 right;
        Vector3 centre = new NodeCurve(point, alternate, splinePos).GetWorldPositionAndRightWithLookahead(0f, out right);
        return centre + right * spline.GetLateralFromTrackSectionAndPercentage(point, latPercentage, splinePos, alternate);
    }
}
