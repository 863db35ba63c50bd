/*
 * Turns on depth-texture rendering for the attached camera at start, but only if it currently
 * renders none.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
    void Start()
    {
        Set();
    }

    void Set()
    {
        if (this.GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            this.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
