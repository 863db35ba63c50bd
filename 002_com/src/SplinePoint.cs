using System;
using UnityEngine;

/// <summary>
/// One node of the runtime track spline, built from a SplinePointView. Lateral values are
/// across the track, negative to the left; the road edges are signed (left negative) and the
/// offroad edges are the widths of the verges beyond them.
/// </summary>
public class SplinePoint
{
    public enum SplineFallOffBehaviour
    {
        OnTrack,
        SpawnAhead,
        SpawnBehind
    }

    /// <summary>
    /// Replaces the passive behaviour with id <c>from</c> by the one with id <c>to</c> while a kart
    /// is on this node.
    /// </summary>
    [Serializable]
    public class PassiveBehaviourOveride
    {
        public string from;
        public string to;
    }

    public class PointConnection
    {
        public SplinePoint Point;

        public PointConnection(SplinePoint point)
        {
            Point = point;
        }
    }

    public short Id;
    public Vector3 Position;
    public Vector3 Forward;
    public Vector3 Right;
    public Vector3 Up;
    public SplineMap SplineMap;

    /// <summary>
    /// Distance from the first point along the path this point lies on.
    /// </summary>
    public float DistanceAlongSpline;

    public PointConnection NextPointMain;
    public PointConnection NextPointAlt;
    public bool IsAlternatePath;
    public PointDerivedData NodeData;

    public string SurfaceType;
    public float LeftRoadEdge;
    public float RightRoadEdge;
    public float LeftEdge;
    public float RightEdge;
    public bool FallOffLeft;
    public bool FallOffRight;
    public bool FallOffOnTrack;
    public SplineFallOffBehaviour FallOffRecoverBehaviour;
    public PassiveBehaviourOveride[] BehavourOverides;

    public SplinePoint GetNextNode()
    {
        return NextPointMain != null ? NextPointMain.Point : null;
    }

    public SplinePoint GetAlternativeNextNode()
    {
        return NextPointAlt != null ? NextPointAlt.Point : null;
    }
}
