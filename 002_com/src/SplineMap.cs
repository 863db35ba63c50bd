using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The runtime track spline: its points, the curve data from each point to the next (main and
/// alternate), and each point's distance from the first point, which is the start line.
/// </summary>
public class SplineMap
{
    /// <summary>
    /// Samples per curve for its arc length table.
    /// </summary>
    private const int CurveSamples = 32;

    public readonly SplinePoint[] Points;

    private readonly SplinePoint firstPoint;
    private readonly float totalLength;

    /// <summary>
    /// The points must already be linked by their connections; the first one starts the lap.
    /// </summary>
    public SplineMap(SplinePoint[] points)
    {
        Points = points;
        firstPoint = points.Length > 0 ? points[0] : null;

        foreach (SplinePoint point in points)
        {
            point.SplineMap = this;
            point.NodeData.CurrNodePos = point.Position;
            point.NodeData.NextNode = CreateConnection(point, point.GetNextNode());
            point.NodeData.HasAlternateNextNode = point.GetAlternativeNextNode() != null;
            if (point.NodeData.HasAlternateNextNode)
            {
                point.NodeData.AlternateNextNode = CreateConnection(point, point.GetAlternativeNextNode());
            }
        }

        // The main path round the lap sets the lap length; each alternate path then counts on from
        // its fork until it rejoins the main path.
        var measured = new HashSet<SplinePoint>();
        SplinePoint current = firstPoint;
        while (current != null && measured.Add(current))
        {
            current.DistanceAlongSpline = totalLength;
            totalLength += current.NodeData.NextNode.CurveLength;
            current = current.GetNextNode();
        }

        foreach (SplinePoint fork in points)
        {
            if (!fork.NodeData.HasAlternateNextNode)
            {
                continue;
            }
            float distance = fork.DistanceAlongSpline + fork.NodeData.AlternateNextNode.CurveLength;
            SplinePoint alternate = fork.GetAlternativeNextNode();
            while (alternate != null && measured.Add(alternate))
            {
                alternate.DistanceAlongSpline = distance;
                distance += alternate.NodeData.NextNode.CurveLength;
                alternate = alternate.GetNextNode();
            }
        }
    }

    public SplinePoint GetFirstPoint()
    {
        return firstPoint;
    }

    public float GetTotalSplineLength()
    {
        return totalLength;
    }

    public SplinePoint FindPoint(int id)
    {
        foreach (SplinePoint point in Points)
        {
            if (point.Id == id)
            {
                return point;
            }
        }
        return null;
    }

    /// <summary>
    /// The point whose main or alternate connection leads to the given one, main path first.
    /// </summary>
    public SplinePoint FindPreviousPoint(SplinePoint point)
    {
        SplinePoint alternate = null;
        foreach (SplinePoint candidate in Points)
        {
            if (candidate.GetNextNode() == point)
            {
                return candidate;
            }
            if (candidate.GetAlternativeNextNode() == point)
            {
                alternate = candidate;
            }
        }
        return alternate;
    }

    /// <summary>
    /// Lateral position of a track entity: -1 puts it on the left road edge, 0 on the centre line
    /// and 1 on the right road edge, at posAlongSpline past the point.
    /// </summary>
    public float GetLateralFromTrackSectionAndPercentage(SplinePoint point, float percentage, float posAlongSpline, bool useAlternativeNextNode)
    {
        var curve = new NodeCurve(point, useAlternativeNextNode && point.NodeData.HasAlternateNextNode, posAlongSpline);
        return percentage >= 0f ? percentage * curve.CalcRoadEdgeRight() : -percentage * curve.CalcRoadEdgeLeft();
    }

    /// <summary>
    /// The curve from a point to the next one, shaped as the track pieces draw it: a cubic Bezier
    /// whose control arms follow each end's forward for half the chord.
    /// </summary>
    private static PointConnectionDerivedData CreateConnection(SplinePoint from, SplinePoint to)
    {
        var data = new PointConnectionDerivedData();
        if (to == null)
        {
            data.ReparameterizedBezierLengths = new float[] { 0f };
            return data;
        }

        Vector3 p0 = from.Position;
        Vector3 p3 = to.Position;
        Vector3 delta = p0 - p3;
        Vector3 f0 = Mathf.Sign(Vector3.Dot(-delta.normalized, from.Forward)) * from.Forward;
        Vector3 f3 = Mathf.Sign(Vector3.Dot(delta.normalized, to.Forward)) * to.Forward;

        data.Node = to;
        data.NodePos = p3;
        data.BezierPoint1 = p0 + f0 * (Vector3.Dot(f0, -delta) * 0.5f);
        data.BezierPoint2 = p3 + f3 * (Vector3.Dot(f3, delta) * 0.5f);
        data.AiData.containsFallOffSmallJumps = to.FallOffOnTrack;

        // Cumulative length at each of CurveSamples even steps of the curve parameter.
        data.ReparameterizedBezierLengths = new float[CurveSamples + 1];
        Vector3 previous = p0;
        for (int i = 1; i <= CurveSamples; i++)
        {
            Vector3 sample = CurveMaths.Bezier(p0, data.BezierPoint1, data.BezierPoint2, p3, (float)i / CurveSamples);
            data.ReparameterizedBezierLengths[i] = data.ReparameterizedBezierLengths[i - 1] + Vector3.Distance(previous, sample);
            previous = sample;
        }
        data.CurveLength = data.ReparameterizedBezierLengths[CurveSamples];
        return data;
    }
}
