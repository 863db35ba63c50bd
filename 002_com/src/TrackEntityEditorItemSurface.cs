/*
 * Editor item holding a surface's config id, width and length.
 */
using UnityEngine;

public class TrackEntityEditorItemSurface : TrackEntityEditorBase {
    [SerializeField]
    private string surfaceId;
    [SerializeField]
    private float width = 0;
    [SerializeField]
    private float length = 0;
}
