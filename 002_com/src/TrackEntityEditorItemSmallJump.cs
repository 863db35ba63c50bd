/*
 * Editor item holding a small jump's config id, width and length.
 */
using UnityEngine;

public class TrackEntityEditorItemSmallJump : TrackEntityEditorBase {
    [SerializeField]
    private string smallJumpId;
    [SerializeField]
    private float width = 0;
    [SerializeField]
    private float length = 0;
}
