using UnityEngine;

/// <summary>
/// The curve from a spline point to its next point (main or alternate) and a place on it, measured
/// in metres from the point. Look-aheads past the end carry on along the main path.
/// </summary>
public class NodeCurve
{
    public readonly SplinePoint Origin;
    public readonly bool Alternate;
    public float Travelled;

    public NodeCurve(SplinePoint origin, bool alternate, float travelled)
    {
        Origin = origin;
        Alternate = alternate;
        Travelled = travelled;
    }

    private PointConnectionDerivedData Link
    {
        get { return Alternate ? Origin.NodeData.AlternateNextNode : Origin.NodeData.NextNode; }
    }

    public SplinePoint GetDestinationNode()
    {
        return Link.Node;
    }

    public float GetLength()
    {
        return Link.CurveLength;
    }

    /// <summary>
    /// Share of the curve covered, 0 at the origin and 1 at the destination.
    /// </summary>
    private float Fraction
    {
        get { return GetLength() > 0f ? Mathf.Clamp01(Travelled / GetLength()) : 0f; }
    }

    public float CalcRoadEdgeLeft()
    {
        return Mathf.Lerp(Origin.LeftRoadEdge, GetDestinationNode().LeftRoadEdge, Fraction);
    }

    public float CalcRoadEdgeRight()
    {
        return Mathf.Lerp(Origin.RightRoadEdge, GetDestinationNode().RightRoadEdge, Fraction);
    }

    public float CalcOffroadEdgeLeft()
    {
        return CalcRoadEdgeLeft() - Mathf.Lerp(Origin.LeftEdge, GetDestinationNode().LeftEdge, Fraction);
    }

    public float CalcOffroadEdgeRight()
    {
        return CalcRoadEdgeRight() + Mathf.Lerp(Origin.RightEdge, GetDestinationNode().RightEdge, Fraction);
    }

    /// <summary>
    /// The centre line at the current place.
    /// </summary>
    public Vector3 GetPosOnSpline()
    {
        return GetWorldPositionWithLookahead(0f);
    }

    public Vector3 GetWorldPositionWithLookahead(float distance)
    {
        Vector3 right;
        return GetWorldPositionAndRightWithLookahead(distance, out right);
    }

    public Vector3 GetWorldPositionAndRightWithLookahead(float distance, out Vector3 right)
    {
        Vector3 forward, up;
        return Sample(distance, out forward, out right, out up);
    }

    /// <summary>
    /// Centre line position and its frame at distance past the current place; distances before the
    /// origin stay at the origin.
    /// </summary>
    public Vector3 Sample(float distance, out Vector3 forward, out Vector3 right, out Vector3 up)
    {
        SplinePoint origin = Origin;
        PointConnectionDerivedData link = Link;
        float along = Mathf.Max(0f, Travelled + distance);
        while (along > link.CurveLength && link.Node != null && link.Node.GetNextNode() != null && link.CurveLength > 0f)
        {
            along -= link.CurveLength;
            origin = link.Node;
            link = origin.NodeData.NextNode;
        }

        if (link.Node == null || link.CurveLength <= 0f)
        {
            forward = origin.Forward;
            up = origin.Up;
            right = origin.Right;
            return origin.Position;
        }

        float t = ParameterAt(link.ReparameterizedBezierLengths, along);
        Vector3 p0 = origin.Position;
        Vector3 p3 = link.NodePos;
        float u = 1f - t;
        Vector3 tangent = 3f * u * u * (link.BezierPoint1 - p0) + 6f * u * t * (link.BezierPoint2 - link.BezierPoint1) + 3f * t * t * (p3 - link.BezierPoint2);
        forward = tangent.sqrMagnitude > 0f ? tangent.normalized : origin.Forward;
        Vector3 upGuess = Vector3.Slerp(origin.Up, link.Node.Up, t);
        right = Vector3.Cross(upGuess, forward).normalized;
        up = Vector3.Cross(forward, right);
        return CurveMaths.Bezier(p0, link.BezierPoint1, link.BezierPoint2, p3, t);
    }

    /// <summary>
    /// Curve parameter at a distance along the curve, from its table of cumulative lengths at even
    /// parameter steps.
    /// </summary>
    private static float ParameterAt(float[] lengths, float along)
    {
        int steps = lengths.Length - 1;
        for (int i = 0; i < steps; i++)
        {
            if (along <= lengths[i + 1])
            {
                float span = lengths[i + 1] - lengths[i];
                float part = span > 0f ? (along - lengths[i]) / span : 0f;
                return (i + part) / steps;
            }
        }
        return 1f;
    }
}
