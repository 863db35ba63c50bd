using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Track shape helpers for the views: rails of a track piece and where a track entity's assets go.
/// </summary>
public static class SplineUtils
{
    /// <summary>
    /// One sample of a rail along a track piece.
    /// </summary>
    public struct TrackTransform
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }

    /// <summary>
    /// Road widths (signed, left negative) and verge widths at the two ends of a track piece.
    /// </summary>
    public struct TrackWidths
    {
        public float FirstLeftWidth;
        public float FirstRightWidth;
        public float SecondLeftWidth;
        public float SecondRightWidth;
        public float FirstLeftEdge;
        public float FirstRightEdge;
        public float SecondLeftEdge;
        public float SecondRightEdge;
    }

    /// <summary>
    /// Places for a track entity's assets: one every spacing along its length (at least one),
    /// starting startOffset past the point, at the entity's lateral place (percentage of the road
    /// measured at posAlongSpline, plus lateralOffset) or on the centre line. Assets face along the
    /// track when alignToTrack is set; otherwise they keep no rotation.
    /// </summary>
    public static List<KeyValuePair<Vector3, Quaternion>> CalculatePositions(SplinePoint point, float posAlongSpline, float latPercentage,
        float length, float spacing, bool alignToTrack, bool useAlternativeNextNode, bool onCentreLine, float startOffset, float lateralOffset)
    {
        var positions = new List<KeyValuePair<Vector3, Quaternion>>();
        if (point == null)
        {
            return positions;
        }

        bool alternate = useAlternativeNextNode && point.NodeData.HasAlternateNextNode;
        float lateral = onCentreLine ? 0f : point.SplineMap.GetLateralFromTrackSectionAndPercentage(point, latPercentage, posAlongSpline, alternate) + lateralOffset;
        int count = spacing > 0f ? Mathf.Max(1, Mathf.FloorToInt(length / spacing)) : 1;
        var curve = new NodeCurve(point, alternate, startOffset);

        for (int i = 0; i < count; i++)
        {
            Vector3 forward, right, up;
            Vector3 centre = curve.Sample(spacing * (i + 0.5f), out forward, out right, out up);
            Quaternion rotation = alignToTrack ? Quaternion.LookRotation(forward, up) : Quaternion.identity;
            positions.Add(new KeyValuePair<Vector3, Quaternion>(centre + right * lateral, rotation));
        }
        return positions;
    }
}
