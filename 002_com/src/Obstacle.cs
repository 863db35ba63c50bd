using com.torvinex.assets;
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Something in the way on the track. A kart over its span is pushed by it; one that comes within
/// its hit area (hitWidth across, hitLength along, round its middle) is hit. A kart that smashes
/// obstacles destroys it, and a smashed obstacle touches no one.
/// </summary>
public class Obstacle : TrackEntity
{
    private readonly float hitWidth;
    private readonly float hitLength;
    private readonly float middleOnLap;
    private bool smashed;

    public Obstacle(ObstacleTemplate template, KartWorld world, SplinePoint point, float splinePos, float splineLatPercentage,
        Vector3 worldPos, float width, float length, float hitWidth, float hitLength, bool useAlternativeNextNode,
        float latMoveDist, float latMoveTime, bool latMoveBounce)
        : base(point, splinePos, splineLatPercentage, worldPos, width, length, useAlternativeNextNode, 0f, latMoveDist, latMoveTime, latMoveBounce)
    {
        this.world = world;
        this.template = template;
        this.hitWidth = hitWidth;
        this.hitLength = hitLength;
        middleOnLap = point.DistanceAlongSpline + splinePos + length * 0.5f;
    }

    private readonly ObstacleTemplate template;

    public ObstacleTemplate GetTemplate()
    {
        return template;
    }

    public void Smash()
    {
        smashed = true;
    }

    public override bool IsDestroyed()
    {
        return smashed;
    }

    public override bool IsKartEntered(KartEntity kart)
    {
        return !smashed && base.IsKartEntered(kart);
    }

    public override bool IsKartLeft(KartEntity kart)
    {
        return smashed || base.IsKartLeft(kart);
    }

    public override void OnKartEntered(KartEntity kart)
    {
        kart.OnHitObstacle(this);
    }

    public override void OnKartLeft(KartEntity kart)
    {
        kart.OnLeftObstacle(this);
    }

    public bool IsWithinHitRadius(KartEntity kart)
    {
        TrackRunner runner = kart.GetTrackRunner();
        return !smashed &&
               Mathf.Abs(runner.GetLateralPosition() - LateralSplinePosition) <= hitWidth * 0.5f &&
               Mathf.Abs(runner.GetTravelledOnLap() - middleOnLap) <= hitLength * 0.5f;
    }

    public override UnityAsset GetAsset()
    {
        return template.prefab;
    }

    public override string GetName()
    {
        return template.id;
    }
}
