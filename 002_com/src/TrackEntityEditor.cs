/*
 * Edit-mode component that supplies a runtime spline model built from the sibling SplineMapView,
 * and the selected track entity list from the shared config.
 */
using UnityEngine;
using com.torvinex.orca.config;

[ExecuteInEditMode]
[RequireComponent(typeof(SplineMapView))]
public class TrackEntityEditor : MonoBehaviour
{
	public SplineMapView SplineMap;
    public int trackEntityListSelectedId = 0;

    public GameObject importExportDestination;


    private SplineMap modelSpline;

	// Use this for initialization
	void Start ()
	{
	    if (SplineMap == null)
	    {
	        SplineMap = GetComponent<SplineMapView>();
	    }
	}

    // Return a runtime model of this splinemap
    public SplineMap GetSplineMap()
    {
        // Built once and cached; a TrackView regeneration rebuilds the cache through the handler
        // added on the first successful build, which needs a TrackView on this object.
        if (modelSpline == null)
        {
            if (SplineMap != null)
            {
                SplineMap.PreparePoints();
                // With no points nothing is cached, so the next call tries again; a missing
                // SplineMapView returns null as well.
                if (SplineMap.Points != null && SplineMap.Points.Length > 0)
                {
                    modelSpline = SplineMap.CreateModelSpline(false);

                    // generate splines
                    gameObject.GetComponent<TrackView>().eventOnRegenerated += () =>
                    {
                        modelSpline = SplineMap.CreateModelSpline(false);
                    };
                    
                    return modelSpline;
                }
            }
            else
            {
                return null;
            }
        }
        else
        {
            return modelSpline;
        }

        return null;
    }

    public TrackEntityListTemplate GetTrackEntityList()
    {
        if (Config.Shared == null)
        {
            return null;
        }


        // The selected id is used as an array index into the database.
        TrackEntityListTemplate template = Config.Shared.TrackEntityListDatabase[trackEntityListSelectedId];

        if (template != null)
        {
            return template;
        }

        return null;
    }
}
