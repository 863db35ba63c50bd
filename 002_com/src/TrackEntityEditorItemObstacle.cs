/*
 * Editor item for an obstacle: serialized config id, a width and length, and a separate hit width
 * and length.
 */
using UnityEngine;
using com.torvinex.orca.config;

[ExecuteInEditMode]
public class TrackEntityEditorItemObstacle : TrackEntityEditorBase
{
    [SerializeField]
    private string obstacleId;
    [SerializeField]
    private float width = 0;
    [SerializeField]
    private float length = 0;
    [SerializeField]
    private float hitWidth = 0;
    [SerializeField]
    private float hitLength = 0;
}
