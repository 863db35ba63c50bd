using System.Collections;
using UnityEngine;

// How to adjust the mainViewport is based on this post: http://forum.unity3d.com/threads/2d-pixel-art-scaling-is-there-such-a-thing.164647/#post-1690683

// This script currently relies on having the screen space overlay canvas not be scaled by the canvas scaler
// If things don't look right, check there are no canvas scalers on the canvas object in the scene hierarchy

[RequireComponent(typeof(Camera))]
public class DynamicResolutionScaling : MonoBehaviour
{
    [SerializeField]
    private Shader ScaleShader;
    private Camera Cam;
    private Material ScaleMaterial;
    private Queue FrameTimes;

    [SerializeField]
    private string UVScaleProperty = "_uvScale";

    /// <summary>
    /// Start sets this as the target frame rate, which is also the frame time that CalculateScale
    /// measures against.
    /// </summary>
    [SerializeField]
    private int MinAcceptableFrameRate = 30;

    // Main camera rect will lerp between its current value and the desired target value, at a rate of RateOfChange per frame
    // Needs to be a pretty small value to prevent the scale from oscillating wildly in some occasions
    [SerializeField]
    private float RateOfChange = 0.01f;

    // Min ranges between 0 and 1. A value of 1 means the viewport should take up the full screen
    [SerializeField]
    private float MaxScale = 1.0f;
    // Setting this value to less than 1 will cause the viewport to be smaller than the full screen
    [SerializeField]
    private float MinScale = 0.75f;

    [SerializeField]
    private int SmoothOverFrames = 10; // How many frames to use to caluclate moving average

    /// <summary>
    /// The current fraction of the screen the viewport covers, kept within MinScale..MaxScale.
    /// </summary>
    private float Scale = 1.0f;
    private static readonly string DefaultShader = "TorviNex/Post Processing/DynamicResolutionScaling";

    // Use this for initialization
    void Start()
    {
        // If the camera or material is missing, the component disables itself, but the rest of
        // Start still runs.
        Cam = GetComponent<Camera>();
        if (Cam == null)
        {
            enabled = false;
        }

        if (ScaleShader == null)
        {
            ScaleShader = Shader.Find(DefaultShader);
        }

        if (ScaleShader != null)
        {
            ScaleMaterial = new Material(ScaleShader);
        }

        if (ScaleMaterial == null)
        {
            enabled = false;
        }

        FrameTimes = new Queue(SmoothOverFrames); // Prime the queue for performance reasons
        Application.targetFrameRate = MinAcceptableFrameRate;
    }


    /// <summary>
    /// Restores the full viewport so the camera is not left shrunk. This assumes Start has already
    /// run.
    /// </summary>
    private void OnDisable()
    {
        Scale = 1;
        UpdateViewport();
        FrameTimes.Clear();
    }

    private void Update()
    {
        CalculateScale();
        UpdateViewport();
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // Copy the perfectly crisp game image from src to dest
        // ScaleMaterial simply ensures the src image gets scaled appropriately and copied to the right region of the dest image
        Graphics.Blit(src, dest, ScaleMaterial);
    }

    private void UpdateViewport()
    {
        // Scale uniformly by the same amount on both axes
        Cam.rect = new Rect(0.0f, 0.0f, Scale, Scale);

        ScaleMaterial.SetVector(UVScaleProperty, new Vector2(Scale, Scale));
    }


    /// <summary>
    /// Moving average over the last SmoothOverFrames unscaled frame times. Before the queue fills,
    /// it averages fewer samples.
    /// </summary>
    private float CalculateAverageFrameTime()
    {
        // Double the cost of the function, but worth it to lose the repeated adds
        if (FrameTimes.Count == SmoothOverFrames)
        {
            FrameTimes.Dequeue();
        }

        FrameTimes.Enqueue(Time.unscaledDeltaTime);

        var avg = 0f;
        foreach (var val in FrameTimes)
        {
            avg += (float)val;
        }

        avg /= FrameTimes.Count;
        return avg;
    }

    private void CalculateScale()
    {
        var averageFrameTime = CalculateAverageFrameTime();
        var minFrameTime = 1.0f / Application.targetFrameRate;

        // Target is the ratio of over performance to underperformance can be read out here
        var avgUnderOver = (minFrameTime - averageFrameTime) / minFrameTime;

        // The step is proportional to the current scale. For example, 0.01 * 1.0 * -0.2 takes the
        // scale from 1.0 to 0.998.
        var scaleDelta = RateOfChange * Scale * avgUnderOver;
        Scale = Mathf.Clamp(Scale + scaleDelta, MinScale, MaxScale);
    }
}
