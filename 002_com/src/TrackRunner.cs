using com.torvinex.orca.config;
using UnityEngine;

/// <summary>
/// Carries a kart (or the intro camera) along the track spline: the curve it is on, how far along
/// it, its lateral place and height, and the lap. Karts start on the grid behind the start line on
/// lap 0, so crossing the line at the start makes lap 1. A runner for AI takes a fork's alternate
/// path only when told (MoveToAlternate); any other runner takes the branch nearer to it.
/// </summary>
public class TrackRunner
{
    /// <summary>
    /// Distance ahead along the fork used to judge which branch is nearer.
    /// </summary>
    private const float ForkLookAhead = 5f;

    public bool IsAI;

    private SplineMap spline;
    private NodeCurve curve;
    private float lateral;
    private float height;
    private short lap;

    private short lastNodeId;
    private float lastTravelledOnNode;

    /// <summary>
    /// Grid slot gridPosition sits gridSpacing behind the one before it, the first one gridSpacing
    /// behind the start line, alternating between the grid's left and right places unless
    /// onCentreLine is set.
    /// </summary>
    public void SetStartPosition(SplinePoint startPoint, int gridPosition, TrackTemplate track, bool onCentreLine)
    {
        track = track ?? new TrackTemplate();
        spline = startPoint.SplineMap;
        curve = new NodeCurve(startPoint, false, 0f);
        lap = 1;
        height = 0f;
        lateral = onCentreLine ? 0f : (gridPosition % 2 == 0 ? track.gridLeft : track.gridRight);
        MoveAlongSpline(-track.gridSpacing * (gridPosition + 1));
        SaveLast();
    }

    /// <summary>
    /// Sets the lateral place and height and moves by moveBy along the spline.
    /// </summary>
    public void InitPosition(float lateralPosition, float moveBy, float heightOffset)
    {
        lateral = lateralPosition;
        height = heightOffset;
        MoveAlongSpline(moveBy);
    }

    /// <summary>
    /// Moves by velocity (forward at speed) for deltaTime: the part along the track advances the
    /// runner, the part across it changes the lateral position.
    /// </summary>
    public void Integrate(Vector3 forward, float speed, float heightOffset, ref float lateralPosition, float deltaTime)
    {
        Vector3 along, right, up;
        curve.Sample(0f, out along, out right, out up);
        Vector3 velocity = forward.normalized * speed;
        lateralPosition += Vector3.Dot(velocity, right) * deltaTime;
        lateral = lateralPosition;
        height = heightOffset;
        MoveAlongSpline(Vector3.Dot(velocity, along) * deltaTime);
    }

    /// <summary>
    /// Moves along the centre line, forwards or backwards, across as many points as needed.
    /// </summary>
    public void MoveAlongSpline(float distance)
    {
        SaveLast();
        curve.Travelled += distance;
        while (curve.Travelled > curve.GetLength() && curve.GetDestinationNode() != null)
        {
            float rest = curve.Travelled - curve.GetLength();
            EnterCurveFrom(curve.GetDestinationNode(), rest);
        }
        while (curve.Travelled < 0f)
        {
            SplinePoint previous = spline.FindPreviousPoint(curve.Origin);
            if (previous == null)
            {
                curve.Travelled = 0f;
                break;
            }
            if (curve.Origin == spline.GetFirstPoint())
            {
                lap--;
            }
            bool alternate = previous.GetNextNode() != curve.Origin;
            float before = curve.Travelled;
            curve = new NodeCurve(previous, alternate, 0f);
            curve.Travelled = curve.GetLength() + before;
        }
    }

    private void EnterCurveFrom(SplinePoint point, float travelled)
    {
        if (point == spline.GetFirstPoint())
        {
            lap++;
        }
        bool alternate = false;
        if (!IsAI && point.NodeData.HasAlternateNextNode)
        {
            Vector3 here = GetWorldPosition();
            Vector3 main = new NodeCurve(point, false, ForkLookAhead).GetPosOnSpline();
            Vector3 alt = new NodeCurve(point, true, ForkLookAhead).GetPosOnSpline();
            alternate = Vector3.Distance(here, alt) < Vector3.Distance(here, main);
        }
        curve = new NodeCurve(point, alternate, travelled);
    }

    /// <summary>
    /// Switches the current curve to its origin's alternate path, if it has one.
    /// </summary>
    public void MoveToAlternate()
    {
        if (!curve.Alternate && curve.Origin.NodeData.HasAlternateNextNode)
        {
            var alternate = new NodeCurve(curve.Origin, true, 0f);
            alternate.Travelled = Mathf.Min(curve.Travelled, alternate.GetLength());
            curve = alternate;
        }
    }

    private void SaveLast()
    {
        lastNodeId = curve.Origin.Id;
        lastTravelledOnNode = curve.Travelled;
    }

    public SplinePoint GetCurrentNode()
    {
        return curve.Origin;
    }

    public SplinePoint GetNextNode()
    {
        return curve.GetDestinationNode();
    }

    public NodeCurve GetCurrentCurve()
    {
        return curve;
    }

    public short GetLap()
    {
        return lap;
    }

    public float GetLateralPosition()
    {
        return lateral;
    }

    public void SetLateralPosition(float lateralPosition)
    {
        lateral = lateralPosition;
    }

    public float GetTravelledOnSplineNode()
    {
        return curve.Travelled;
    }

    public float GetLastTravelledOnSplineNode()
    {
        return lastTravelledOnNode;
    }

    public int GetLastTravelledOnNodeId()
    {
        return lastNodeId;
    }

    public float GetTravelledOnLap()
    {
        return curve.Origin.DistanceAlongSpline + curve.Travelled;
    }

    /// <summary>
    /// Distance from the start line over the whole race; negative on the grid.
    /// </summary>
    public float GetTotalTravelled()
    {
        return (lap - 1) * spline.GetTotalSplineLength() + GetTravelledOnLap();
    }

    /// <summary>
    /// Within the photo finish distance of the start line.
    /// </summary>
    public bool IsNearEndOfLap()
    {
        float distance = Config.Shared.Settings.PhotoFinish.phaseOneDistance;
        return distance > 0f && spline.GetTotalSplineLength() - GetTravelledOnLap() <= distance;
    }

    /// <summary>
    /// The track's direction here; horizontal drops its vertical part.
    /// </summary>
    public Vector3 GetForward(bool horizontal)
    {
        Vector3 forward, right, up;
        curve.Sample(0f, out forward, out right, out up);
        if (horizontal)
        {
            forward.y = 0f;
            forward = forward.sqrMagnitude > 0f ? forward.normalized : Vector3.forward;
        }
        return forward;
    }

    public Vector3 GetRight()
    {
        Vector3 right;
        curve.GetWorldPositionAndRightWithLookahead(0f, out right);
        return right;
    }

    public Vector3 GetUp()
    {
        Vector3 forward, right, up;
        curve.Sample(0f, out forward, out right, out up);
        return up;
    }

    public Vector3 GetWorldPosition()
    {
        Vector3 forward, right, up;
        Vector3 centre = curve.Sample(0f, out forward, out right, out up);
        return centre + right * lateral + up * height;
    }

    /// <summary>
    /// The point at lateralPosition across the track, lookAhead ahead of the runner.
    /// </summary>
    public Vector3 GetPositionForSteering(float lateralPosition, float lookAhead)
    {
        Vector3 right;
        Vector3 centre = curve.GetWorldPositionAndRightWithLookahead(lookAhead, out right);
        return centre + right * lateralPosition;
    }

    public string GetCurrentTrackSurface()
    {
        return curve.Origin.SurfaceType;
    }

    public KartCheckpoint.TrackRunnerCheckpointData GetCheckpointData()
    {
        return new KartCheckpoint.TrackRunnerCheckpointData
        {
            nodeId = curve.Origin.Id,
            nextNodeId = curve.GetDestinationNode() != null ? curve.GetDestinationNode().Id : (short)-1,
            steer = lateral,
            travelledOnNode = curve.Travelled,
            lap = lap
        };
    }

    public void RestoreRunnerData(KartCheckpoint.TrackRunnerCheckpointData data)
    {
        SplinePoint origin = spline.FindPoint(data.nodeId);
        if (origin == null)
        {
            Logger.ErrorCh(LogChannels.World, "No spline point with id " + data.nodeId + " to restore the track runner to.");
            return;
        }
        SplinePoint alternate = origin.GetAlternativeNextNode();
        curve = new NodeCurve(origin, alternate != null && alternate.Id == data.nextNodeId, data.travelledOnNode);
        lateral = data.steer;
        lap = data.lap;
        SaveLast();
    }

    public string GetDebugHandleString()
    {
        return "Node:" + curve.Origin.Id + (curve.Alternate ? " (alt)" : "") + " along:" + curve.Travelled.ToString("F2") +
            " lat:" + lateral.ToString("F2") + " lap:" + lap;
    }

    public void DrawHandles()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(curve.GetPosOnSpline(), GetWorldPosition());
    }
}
