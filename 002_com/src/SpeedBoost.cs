/*
 * Track entity for a boost pad. Entering sets the kart's entity surface to BoostPad and leaving
 * clears it, so the two calls pair up over the kart's time on the pad.
 */
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Boost pad: a kart on it drives on the BoostPad surface, whose passive behaviour speeds it up.
/// </summary>
public class SpeedBoost : TrackEntity
{
    /// <summary>
    /// Unlike SmallJump, the size is taken from the template's width and length rather than from
    /// parameters.
    /// </summary>
    public SpeedBoost(SpeedBoostTemplate template, KartWorld world, SplinePoint point, float splinePos, float splineLatPercentage,
        Vector3 worldPos, bool useAlternativeNextNode, float latMoveDist, float latMoveTime, bool latMoveBounce)
        : base(point, splinePos, splineLatPercentage, worldPos, template.width, template.length, useAlternativeNextNode, 0f, latMoveDist, latMoveTime, latMoveBounce)
    {
        this.world = world;
        Template = template;
    }

    public SpeedBoostTemplate Template { get; private set; }

    public override void OnKartEntered(KartEntity kart)
    {
        kart.SetSurfaceFromEntity(TrackEntitySurfaceType.BoostPad);
    }

    public override void OnKartLeft(KartEntity kart)
    {
        kart.ClearSurfaceFromEntity(TrackEntitySurfaceType.BoostPad);
    }

    /// <summary>
    /// The asset is given as a string, not as the UnityAsset that SmallJump returns.
    /// </summary>
    public override string GetStringAsset()
    {
        return Template.asset;
    }

    public override string GetName()
    {
        return Template.id;
    }
}
