using com.torvinex.assets;
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// A patch of another surface (water, dirt...) laid on the track: a kart on it drives on that
/// surface and gets its passive behaviour.
/// </summary>
public class Surface : TrackEntity
{
    public Surface(SurfaceEntityTemplate template, KartWorld world, SplinePoint point, float splinePos, float splineLatPercentage,
        Vector3 worldPos, float width, float length, bool useAlternativeNextNode, float latMoveDist, float latMoveTime, bool latMoveBounce)
        : base(point, splinePos, splineLatPercentage, worldPos, width, length, useAlternativeNextNode, 0f, latMoveDist, latMoveTime, latMoveBounce)
    {
        this.world = world;
        Template = template;
    }

    public SurfaceEntityTemplate Template { get; private set; }

    public TrackEntitySurfaceType GetSurfaceType()
    {
        return Template.surfaceType;
    }

    public override void OnKartEntered(KartEntity kart)
    {
        kart.SetSurfaceFromEntity(GetSurfaceType());
    }

    public override void OnKartLeft(KartEntity kart)
    {
        kart.ClearSurfaceFromEntity(GetSurfaceType());
    }

    public override UnityAsset GetAsset()
    {
        return Template.prefab;
    }

    public override string GetName()
    {
        return Template.id;
    }
}
