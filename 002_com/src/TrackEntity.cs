/*
 * Places a track object on the spline and decides whether a kart touches it. The constructor walks
 * forward from a starting spline point and records, for each point the object covers, the span it
 * occupies, keyed by point id. KartWithin looks up the kart's current and previous node in that
 * map, checks the along-track span, then checks lateral and height bands. Tick slides the object
 * sideways using world time, which comes from world; the base class never sets world, and
 * WeaponBox sets it. The sideways offset is stored in lateralMoveOffset, which
 * LateralSplinePosition adds to the fixed lateral position, so collision tests follow the
 * movement.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.assets;


public class TrackEntity
{
    /// <summary>
    /// Span of the object on one spline point: where it starts on that point's curve, how much of
    /// the curve it covers, and which node the curve leads to. That node lets a kart on a different
    /// branch out of the same point be rejected.
    /// </summary>
    public class WithinPointData
    {
        public SplinePoint ParentSplinePoint;
        public float PositionFromSplinePoint;
        public float Length;
        public float CumulativeLength;
        public int NextNodeId;
    }

    /// <summary>
    /// Keyed by spline point id, filled once by the constructor and read by KartWithin and the
    /// first-point getters. A later visit to the same id during the constructor's walk replaces the
    /// earlier entry.
    /// </summary>
    protected Dictionary<int, WithinPointData> PointsWithin = new Dictionary<int, WithinPointData>();

    public float Length;
    public float Width;
    public float SplineLatPercentage;

    protected float LatSplinePosition;

    protected float VerticalSplinePosition;
    public Vector3 WorldPosition;
    protected KartWorld world;
    
    public bool UseAlternativeNextNode;
    
    public float lateralMoveDist;
    public float lateralMoveTime;
    public bool lateralMoveBounce;
    protected float lateralMoveOffset;
    protected float fwdMoveOffset;
    
    protected TrackEntity(SplinePoint point, float posAlongSpline, float splineLatPercentage, Vector3 worldPos, float width, float length, bool useAlternativeNextNode, float vertical, float latMoveDist, float latMoveTime, bool latMoveBounce)
    {
        this.lateralMoveDist = latMoveDist;
        this.lateralMoveBounce = latMoveBounce;
        this.lateralMoveTime = latMoveTime;
        
        Length = length;
        Width = width;
        SplineLatPercentage = splineLatPercentage;
        VerticalSplinePosition = vertical;
        WorldPosition = worldPos;
        UseAlternativeNextNode = useAlternativeNextNode;

        LatSplinePosition = point.SplineMap.GetLateralFromTrackSectionAndPercentage(point, splineLatPercentage, posAlongSpline, useAlternativeNextNode);

        float accumulatedLength = 0f;
        
        // Splits the total length across consecutive points. Example: a curve of length 10, start
        // at 7 and length 5: the first entry covers min(5, 10 - 7) = 3 and length drops to 2. The
        // next point starts at 0 and covers min(2, its curve length) = 2, then length goes
        // negative and the loop stops. The body runs at least once, so a zero length still records
        // the starting point.
        do
        {
            // Picks the curve the object lies along; the NextNodeId stored from it is what
            // KartWithin compares against the kart's current destination.
            var nodeLink = useAlternativeNextNode && point.NodeData.HasAlternateNextNode ? point.NodeData.AlternateNextNode : point.NodeData.NextNode;
            
            float nextNodeLength = nodeLink.CurveLength;
            float restOfNode = nextNodeLength - posAlongSpline;

            PointsWithin[point.Id] = new WithinPointData()
            {
                ParentSplinePoint = point, PositionFromSplinePoint = posAlongSpline,
                Length = Mathf.Min(length, restOfNode), CumulativeLength = accumulatedLength,
                NextNodeId = nodeLink.Node.Id
            };
            
            accumulatedLength += nextNodeLength;
            // The first recorded point is the starting point; GetFirstSplinePoint and
            // GetFirstPositionFromSplineNode read it back.
            if (!firstPointId.HasValue)
            {
                firstPointId = point.Id;
            }

            if (useAlternativeNextNode && point.NodeData.HasAlternateNextNode && point.GetAlternativeNextNode() != null)
            {
                point = point.GetAlternativeNextNode();
            }
            else
            {
                point = point.GetNextNode();
            }

            // Every point after the first is covered from its start.
            posAlongSpline = 0f;
            
            length -= restOfNode;
        } while (length > 0f);
    }

    public float LateralSplinePosition
    {
        // Fixed lateral position plus the current sideways offset computed in Tick.
        get { return LatSplinePosition + lateralMoveOffset; }
    }

    private int? firstPointId;

    /// <summary>
    /// Returns null, and the matching position getter returns -1, when no point has been recorded.
    /// </summary>
    public SplinePoint GetFirstSplinePoint()
    {
        return PointsWithin != null && firstPointId != null && PointsWithin.Count > 0 ? PointsWithin[firstPointId.Value].ParentSplinePoint : null;
    }

    public float GetFirstPositionFromSplineNode()
    {
        return PointsWithin != null && firstPointId != null && PointsWithin.Count > 0 ? PointsWithin[firstPointId.Value].PositionFromSplinePoint : -1f;
    }

    /// <summary>
    /// IsKartEntered and IsKartLeft are exact opposites of the same test; subclasses can override
    /// either one.
    /// </summary>
    public virtual bool IsKartEntered(KartEntity kart)
    {
        return KartWithin(kart);
    }

    public virtual bool IsKartLeft(KartEntity kart)
    {
        return !KartWithin(kart);
    }
 

    /// <summary>
    /// Three lookups must succeed: the kart's current node is covered, its current curve leads to
    /// the recorded next node, and the node it was on last tick is covered too. Any miss returns
    /// false before the span test runs.
    /// </summary>
    bool KartWithin(KartEntity kart)
    {
        WithinPointData currentPointData;
        if (!PointsWithin.TryGetValue(kart.GetTrackRunner().GetCurrentNode().Id, out currentPointData))
        {
            return false;
        }
        
        var nextNode = kart.GetTrackRunner().GetCurrentCurve().GetDestinationNode();
        if (nextNode.Id != currentPointData.NextNodeId)
        {
            return false;
        }
        
        var runner = kart.GetTrackRunner();
        float kartOnSpline = runner.GetTravelledOnSplineNode();
        float lateralPosition = runner.GetLateralPosition();
        float heightOffset = kart.GetHeightOffset();

        float lastKartOnSpline = runner.GetLastTravelledOnSplineNode();

        WithinPointData lastPointData;
        if (!PointsWithin.TryGetValue(runner.GetLastTravelledOnNodeId(), out lastPointData))
        {
            return false;
        }

        return InternalKartWithin(currentPointData, lastPointData, lastKartOnSpline, kartOnSpline, lateralPosition, heightOffset);
    }

    /// <summary>
    /// Counts a touch either when the kart is inside the span now, or when it was before the start
    /// last tick and is past the start now. Example: span starting at 5 with length 1, kart at 4
    /// and then 7 in one tick: within is false because 7 &gt; 6, but covered is true, so a fast
    /// kart still touches the object.
    /// </summary>
    public bool InternalKartWithin(WithinPointData currentPointData, WithinPointData lastPointData, float lastKartOnSpline, float kartOnSpline, float lateralPosition, float heightOffset)
    {
        bool lastWithin = lastKartOnSpline >= lastPointData.PositionFromSplinePoint;
        
        bool thisStartWithin = kartOnSpline >= currentPointData.PositionFromSplinePoint;
        bool within = thisStartWithin && kartOnSpline <= (currentPointData.PositionFromSplinePoint + currentPointData.Length);

        bool covered = !lastWithin && thisStartWithin;
        bool stillWithin = thisStartWithin && within;

        return (covered || stillWithin) && MatchesLateralAndHeight(lateralPosition, heightOffset);
    }

    /// <summary>
    /// Accepts a kart whose lateral position lies within half the width on either side of the
    /// moving centre. It then applies the same half-width band to the height offset around
    /// VerticalSplinePosition. Example: centre 2 and width 4 give a lateral range of 0 to 4.
    /// </summary>
    bool MatchesLateralAndHeight(float kartLateral, float heightOffset)
    {
        bool lateralMatch = kartLateral >= LateralSplinePosition - Width / 2f &&
                            kartLateral <= LateralSplinePosition + Width / 2f;
        if (lateralMatch)
        {
            bool heightMatch = heightOffset >= VerticalSplinePosition - Width / 2f &&
                               heightOffset <= VerticalSplinePosition + Width / 2f;

            return heightMatch;
        }

        return false;
    }

    /// <summary>
    /// Runs only under the same condition Moves() tests. moveBounce is the fraction of a 2 *
    /// lateralMoveTime cycle reached by world time, and the first half sweeps the offset from 0 to
    /// lateralMoveDist. In the second half, bounce mode sweeps back toward 0; otherwise the sweep
    /// starts again from 0. Example: time 2, distance 4 and world time 3.5 give fraction 0.875,
    /// offset 1 with bounce and offset 3 without.
    /// </summary>
    public virtual void Tick(float deltaTime)
    {
    	if (lateralMoveTime > 0f && Mathf.Abs(lateralMoveDist) > 0.01f)
    	{
			// move the entity back and forth over the lateral range
			float moveBounce = (world.TimePassed % (lateralMoveTime * 2f));
			moveBounce /= (lateralMoveTime * 2f);
			
			if (moveBounce < 0.5f)
			{
				lateralMoveOffset = lateralMoveDist * (moveBounce * 2f);
			}
			else
			{
				if (lateralMoveBounce)
				{
					lateralMoveOffset = lateralMoveDist * ((1 - moveBounce) * 2f);
				}
				else
				{
					lateralMoveOffset = lateralMoveDist * ((moveBounce - 0.5f) * 2f);
				}
			}
		}
    }
    
	public bool Moves()
	{
		return lateralMoveTime > 0f && Mathf.Abs(lateralMoveDist) > 0.01f;
	}

    public virtual string GetStringAsset()
    {
        return null;
    }

    public virtual UnityAsset GetAsset()
    {
        return null;
    }

    public virtual void OnKartEntered(KartEntity kart)
    {
    }

    public virtual void OnKartLeft(KartEntity kart)
    {
    }

    public virtual void ApplyToTouchingKart(KartEntity kart, float timeDelta)
    {
    }

    public virtual Vector3 GetScale()
    {
        return Vector3.one;
    }

    /// <summary>
    /// Default: a single position at WorldPosition with no rotation.
    /// </summary>
    public virtual List<KeyValuePair<Vector3, Quaternion>> GetAssetPositions()
    {
        var res = new List<KeyValuePair<Vector3, Quaternion>>();
        res.Add(new KeyValuePair<Vector3, Quaternion>(WorldPosition, Quaternion.identity));

        return res;
    }

    /// <summary>
    /// Lists each covered point as [id] = start position, in dictionary order, leaving a trailing
    /// separator.
    /// </summary>
    public string GetDebugHandleString()
    {
        string res = string.Empty;
        foreach (var splinePoint in PointsWithin)
        {
            res += "[" + splinePoint.Key + "] = " + splinePoint.Value.PositionFromSplinePoint + ", ";
        }

        return "Spline: " + res;
    }

    public virtual string GetName()
    {
        return "TrackEntity";
    }

    public virtual bool IsDestroyed()
    {
        return false;
    }
}
