using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track spline as laid out in a track scene: its SplinePointView children (the first one is
/// the start line) and their connections. Makes the runtime SplineMap, run either way round.
/// </summary>
public class SplineMapView : MonoBehaviour
{
    public static SplineMapView Instance { get; private set; }

    public SplinePointView[] Points = new SplinePointView[0];
    public List<SplineConnectionView> Connections = new List<SplineConnectionView>();

    void Awake()
    {
        Instance = this;
        PreparePoints();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Collects the child points in hierarchy order and their connections.
    /// </summary>
    public void PreparePoints()
    {
        Points = GetComponentsInChildren<SplinePointView>(true);
        Connections = new List<SplineConnectionView>();
        foreach (SplinePointView point in Points)
        {
            point.SplineMapView = this;
            point.Verify();
            if (point.NextMain != null)
            {
                Connections.Add(point.NextMain);
            }
            if (point.NextAlt != null)
            {
                Connections.Add(point.NextAlt);
            }
        }
    }

    /// <summary>
    /// Run in reverse, every connection points the other way and the points face backwards, so
    /// left and right swap; the first point is still the start line.
    /// </summary>
    public SplineMap CreateModelSpline(bool reverse)
    {
        var models = new Dictionary<SplinePointView, SplinePoint>();
        var points = new SplinePoint[Points.Length];
        for (int i = 0; i < Points.Length; i++)
        {
            points[i] = models[Points[i]] = CreatePoint(Points[i], reverse);
        }

        foreach (SplinePointView view in Points)
        {
            Link(models, view, view.NextMain, false, reverse);
            Link(models, view, view.NextAlt, true, reverse);
        }
        return new SplineMap(points);
    }

    private static SplinePoint CreatePoint(SplinePointView view, bool reverse)
    {
        var point = new SplinePoint
        {
            Id = (short)view.Id,
            Position = view.Position,
            Up = view.Up,
            Forward = reverse ? -view.Forward : view.Forward,
            IsAlternatePath = view.IsAltPath,
            SurfaceType = view.TrackPrefabSetting,
            LeftRoadEdge = reverse ? -view.MaxSteer : view.MinSteer,
            RightRoadEdge = reverse ? -view.MinSteer : view.MaxSteer,
            LeftEdge = reverse ? view.RightEdge : view.LeftEdge,
            RightEdge = reverse ? view.LeftEdge : view.RightEdge,
            FallOffLeft = reverse ? view.FallOffRight : view.FallOffLeft,
            FallOffRight = reverse ? view.FallOffLeft : view.FallOffRight,
            FallOffOnTrack = view.FallOffOnTrack,
            FallOffRecoverBehaviour = view.FallOffRecoverBehaviour,
            BehavourOverides = view.BehavourOverides
        };
        point.Right = Vector3.Cross(point.Up, point.Forward).normalized;
        return point;
    }

    private static void Link(Dictionary<SplinePointView, SplinePoint> models, SplinePointView view, SplineConnectionView connection, bool alternate, bool reverse)
    {
        if (connection == null || connection.Destination == null || !models.ContainsKey(connection.Destination))
        {
            return;
        }
        SplinePoint from = models[reverse ? connection.Destination : view];
        var to = new SplinePoint.PointConnection(models[reverse ? view : connection.Destination]);
        if (alternate || from.NextPointMain != null)
        {
            from.NextPointAlt = to;
        }
        else
        {
            from.NextPointMain = to;
        }
    }
}
