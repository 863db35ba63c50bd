/*
 * A spline node with at most two outgoing links, a main and an alternate, plus per-point track and
 * steering settings. Every link setter ends with Verify, which clears any link missing a source or
 * destination. A connection must therefore have its destination assigned before it is added, or it
 * is discarded at once. SplitConnection inserts a new point into one of this node's existing
 * links.
 */
using UnityEngine;

public class SplinePointView : MonoBehaviour {
  public int Id;
  public int Intervals;
  public SplineConnectionView NextMain;
  public SplineConnectionView NextAlt;
  public bool IsAltPath;

  public SplineMapView SplineMapView { get; set; }

  public Vector3 Position {
    get {
      return this.transform.position;
    }
  }

  public Vector3 Forward {
    get {
      return this.transform.forward;
    }
  }

  public Vector3 Up {
    get {
      return this.transform.up;
    }
  }

  public bool FallOffRight;
  public bool FallOffLeft;
  public bool FallOffOnTrack;
  public SplinePoint.SplineFallOffBehaviour FallOffRecoverBehaviour;
  public SplinePoint.PassiveBehaviourOveride[] BehavourOverides;
  public float DistanceAroundSpline;
  public string TrackPrefabSetting = "Ground";
  public float MinSteer = -6f;
  public float MaxSteer = 6f;
  public float LeftEdge = 8f;
  public float RightEdge = 8f;

  public void Awake() {
    this.Verify();
  }

  public void Verify() {
    if(NextMain != null) {
      if(NextMain.Source == null ||NextMain.Destination == null ) NextMain = null;
    }
    if(NextAlt != null) {
      if(NextAlt.Source == null ||NextAlt.Destination == null ) NextAlt = null;
    }
  }

  public void AddNewConnection(SplineConnectionView connection){
    // The first connection added becomes main; any later one overwrites the alternate.
    if(NextMain == null){
      NextMain = connection;
    }else{
      NextAlt = connection;
    }

    this.Verify();
  }

  public void SetMainConnection(SplineConnectionView splineConnection) {
    this.NextMain = splineConnection;
    this.Verify();
  }

  public void SetAltConnection(SplineConnectionView splineConnection) {
    this.NextAlt = splineConnection;
    this.Verify();
  }

  /// <summary>
  /// Example: splitting link A-&gt;C with B sets a new B-&gt;C link on B, then retargets the
  /// original link so the path is A-&gt;B-&gt;C. Does nothing if the connection is neither of this
  /// point's links.
  /// </summary>
  public void SplitConnection(SplineConnectionView splineConnection, SplinePointView newPointView) {
    if(this.NextMain == splineConnection) {
      SplineConnectionView newNextMain = new SplineConnectionView(newPointView);
      newNextMain.Destination = splineConnection.Destination;
      newPointView.SetMainConnection(newNextMain);

      splineConnection.Destination = newPointView;
    }
    else if(this.NextAlt == splineConnection) {
      SplineConnectionView newNextAlt = new SplineConnectionView(newPointView);
      newNextAlt.Destination = splineConnection.Destination;
      newPointView.SetAltConnection(newNextAlt);

      splineConnection.Destination = newPointView;
    }
  }
}
