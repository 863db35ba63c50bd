using UnityEngine;

/// <summary>
/// Marks the camera a track scene places for the photo finish; the race view uses it when present.
/// </summary>
public class PhotoFinishCameraPlacement : MonoBehaviour
{
    public static PhotoFinishCameraPlacement Instance { get; private set; }

    public Camera PhotoFinishCamera;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
