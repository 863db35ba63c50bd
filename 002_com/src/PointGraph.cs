/*
 * Cached data for each spline point: its position and directions, plus Bezier control points,
 * curve length and reparameterized lengths for the link to the next point and an optional
 * alternate one.
 */
using UnityEngine;

public struct PointDirections
{
    public Vector3 forward;
    public Vector3 right;
    public Vector3 up;
}

public struct PointConnectionDerivedDataForAi
{
    public bool containsFallOffSmallJumps;
};

public struct PointConnectionDerivedData
{
    public SplinePoint Node;
    public Vector3 BezierPoint1;
    public Vector3 BezierPoint2;
    public Vector3 NodePos;
    public float CurveLength;
    public float[] ReparameterizedBezierLengths;
    public PointConnectionDerivedDataForAi AiData;
};

public struct PointDerivedData
{
    public Vector3 CurrNodePos;
    public PointConnectionDerivedData NextNode;
    /// <summary>
    /// AlternateNextNode is meaningful only when this is true.
    /// </summary>
    public bool HasAlternateNextNode;
    public PointConnectionDerivedData AlternateNextNode;
};
