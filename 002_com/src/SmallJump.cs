/*
 * Track entity for a jump ramp. On entry it hands itself to the kart's jump trigger, and its
 * prefab and name come from the template.
 */
using com.torvinex.assets;
using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Ramp that throws a kart driving onto it into a small jump.
/// </summary>
public class SmallJump : TrackEntity
{
    /// <summary>
    /// Width and length come from the caller, not the template. The base gets 0f in the slot after
    /// useAlternativeNextNode.
    /// </summary>
    public SmallJump(SmallJumpEntityTemplate template, KartWorld world, SplinePoint point, float splinePos, float splineLatPercentage,
        Vector3 worldPos, float width, float length, bool useAlternativeNextNode, float latMoveDist, float latMoveTime, bool latMoveBounce)
        : base(point, splinePos, splineLatPercentage, worldPos, width, length, useAlternativeNextNode, 0f, latMoveDist, latMoveTime, latMoveBounce)
    {
        this.world = world;
        Template = template;
    }

    public SmallJumpEntityTemplate Template { get; private set; }

    public override void OnKartEntered(KartEntity kart)
    {
        kart.OnTriggerJump(this);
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
