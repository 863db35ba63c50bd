/*
 * Abstract component base shared by the track entity editor items.
 */
using UnityEngine;

public abstract class TrackEntityEditorBase : MonoBehaviour {
}
