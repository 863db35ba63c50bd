/*
 * Links a source spline point to a destination point and caches the length between their local
 * positions the first time it is read.
 */
using System;
using UnityEngine;

[Serializable]
public class SplineConnectionView {
  public int ConnectionID { get; set; }
  public SplinePointView Source;
  public SplinePointView Destination;

  private float _distance = -1;
  public float Distance {
    get {
      // A value of zero or less means not yet computed, so two coincident points recompute on
      // every read.
      if (_distance <= 0) CalcDistance();
      return _distance;
    }
  }

  public SplineConnectionView(SplinePointView owner){
    this.Source = owner;
  }

  public void CalcDistance() {
    if(Source != null && Destination != null) _distance = (Source.transform.localPosition - Destination.transform.localPosition).magnitude;
  }
}
