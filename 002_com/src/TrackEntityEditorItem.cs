/*
 * Edit-mode component storing, as serialized fields, where an entity sits relative to a spline
 * point and how it moves sideways; only the point id is exposed, through GetSplineId.
 */
using UnityEngine;
using com.torvinex.orca.config;

[ExecuteInEditMode]
public class TrackEntityEditorItem : MonoBehaviour
{
    [SerializeField]
    private int splinePointId = 0;

    [SerializeField]
    private float splinePosition = 0;
    [SerializeField]
    private float splineLatPercentage = 0;
    [SerializeField]
    private float splineVertical = 0;
    [SerializeField]
    private bool useAlternativeNextNode = false;
    [SerializeField]
    public float lateralMoveDist = 0;
    [SerializeField]
    public float lateralMoveTime = 0;
    [SerializeField]
    public bool lateralMoveBounce = false;
    [SerializeField]
    private bool useVertical= false;
    
    private TrackEntityEditor TrackEditor;
    private Vector3 lastPosition;
    private bool lastUseAlternative;
    
    public int GetSplineId()
    {
        return splinePointId;
    }
}
