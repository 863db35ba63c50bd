/*
 * Static helpers that build each kind of track entity from its template and placement data by
 * calling its constructor. The factory methods take the size parameters before the spline
 * arguments. The constructors take the world first and the sizes later, so any new parameter must
 * be threaded through both orders. Only CreateWeaponBox accepts a vertical value, and only
 * CreateObstacle takes separate hit dimensions.
 */
using com.torvinex.orca.config;
using UnityEngine;

public class TrackEntityFactory
{
    /// <summary>
    /// WeaponBox sizes itself from its template, so no width or length is passed here.
    /// </summary>
    public static WeaponBox CreateWeaponBox(WeaponBoxTemplate template, SplinePoint point, float splinePos,
        float splineLatPercentage, Vector3 worldPos, KartWorld world, bool useAlternativeNextNode, float vertical, float latDist, float latTime, bool latBounce)
    {
        return new WeaponBox(template, world, point, splinePos, splineLatPercentage, worldPos, useAlternativeNextNode, vertical, latDist, latTime, latBounce);
    }

    public static SpeedBoost CreateSpeedBoost(SpeedBoostTemplate template, SplinePoint point, float splinePos,
        float splineLatPercentage, Vector3 worldPos, KartWorld world, bool useAlternativeNextNode, float latDist, float latTime, bool latBounce)
    {
        return new SpeedBoost(template, world, point, splinePos, splineLatPercentage, worldPos, useAlternativeNextNode, latDist, latTime, latBounce);
    }

    public static Surface CreateSurface(SurfaceEntityTemplate template, float width, float length, SplinePoint point,
        float splinePos, float splineLatPercentage, Vector3 worldPos, KartWorld world, bool useAlternativeNextNode, float latDist, float latTime, bool latBounce)
    {
        return new Surface(template, world, point, splinePos, splineLatPercentage, worldPos, width, length, useAlternativeNextNode, latDist, latTime, latBounce);
    }

    public static Obstacle CreateObstacle(ObstacleTemplate template, float width, float length, float hitWidth,
        float hitLength, SplinePoint point, float splinePos, float splineLatPercentage, Vector3 worldPos,
        KartWorld world, bool useAlternativeNextNode, float latDist, float latTime, bool latBounce)
    {
        // Both size pairs are forwarded in the same order they are received, after the spline
        // placement arguments.
        return new Obstacle(template, world, point, splinePos, splineLatPercentage, worldPos, width, length, hitWidth,
            hitLength, useAlternativeNextNode, latDist, latTime, latBounce);
    }

    public static SmallJump CreateSmallJump(SmallJumpEntityTemplate template, float width, float length, SplinePoint point, float splinePos,
        float splineLatPercentage, Vector3 worldPos, KartWorld world, bool useAlternativeNextNode, float latDist, float latTime, bool latBounce)
    {
        return new SmallJump(template, world, point, splinePos, splineLatPercentage, worldPos, width, length, useAlternativeNextNode, latDist, latTime, latBounce);
    }
}
