/*
 * Makes a preview image for a UI RawImage by spawning a prefab far from the scene and rendering it
 * through that prefab's own camera into a temporary square render texture. For a still image, the
 * result is copied into a Texture2D and shown, and then the preview and temporary texture are torn
 * down at once. For an animated image, the live render texture is shown and the preview keeps
 * running. Render can be called again, and it first releases the previous preview and temporary
 * texture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RenderToTexture : MonoBehaviour
{
    public int TextureResolution = 1024;
    public RawImage TargetImage;
    public GameObject PrefabToRender;
    public bool IsAnimated;

    private GameObject preview;
    private RenderTexture temporaryTexture;
    private Texture2D renderedTexture;

    private void Start()
    {
        Render();
    }

    public void Render()
    {
        try
        {
            Destroy();
            if (TargetImage != null && PrefabToRender != null)
            {
                RenderSceneFromPrefab();
            }
        }
        catch (Exception e)
        {
            // Any failure during rendering, such as a prefab without a camera, is logged as a
            // warning instead of being thrown.
            Logger.WarnCh("UI", "Couldn't render to render texture: " + e);
        }
    }

    private void RenderSceneFromPrefab()
    {
        preview = Instantiate(PrefabToRender);
        preview.transform.position = new Vector3(-5555, -5555, 8888);

        var cam = PrepareCam();
        if (!IsAnimated)
        {
            RenderOnce(cam);
        }
        else
        {
            // The prefab's camera keeps writing into this texture every frame, so the preview and
            // texture stay alive until the next Render or OnDestroy.
            TargetImage.texture = temporaryTexture;
        }
    }

    private void RenderOnce(Camera cam)
    {
        // ReadPixels copies from RenderTexture.active, so the temporary texture is made active
        // first, and CleanUp restores the previously active one.
        var lastActive = PrepareTexture();
        var texture = ApplyTexture();
        // Destroys the previous still image so repeated Render calls do not pile up textures.
        if (renderedTexture != null)
        {
            Destroy(renderedTexture);
        }

        renderedTexture = texture;
        TargetImage.texture = texture;
        CleanUp(cam, lastActive);
    }

    private void CleanUp(Camera cam, RenderTexture lastActive)
    {
        RenderTexture.active = lastActive;
        cam.targetTexture = null;
        Destroy();
    }

    private Texture2D ApplyTexture()
    {
        var texture = new Texture2D(temporaryTexture.width, temporaryTexture.height, TextureFormat.ARGB32, false);
        texture.ReadPixels(new Rect(0, 0, temporaryTexture.width, temporaryTexture.height), 0, 0);
        texture.Apply();
        return texture;
    }

    private RenderTexture PrepareTexture()
    {
        var lastActive = RenderTexture.active;
        RenderTexture.active = temporaryTexture;
        return lastActive;
    }

    private Camera PrepareCam()
    {
        Camera cam = preview.GetComponentInChildren<Camera>();
        if (cam != null)
        {
            temporaryTexture = RenderTexture.GetTemporary(TextureResolution, TextureResolution);
            cam.targetTexture = temporaryTexture;
            cam.Render();
        }

        return cam;
    }

    private void OnDestroy()
    {
        Destroy();
        if (renderedTexture != null)
        {
            Destroy(renderedTexture);
            renderedTexture = null;
        }
    }

    /// <summary>
    /// This overload takes no argument, so the calls above that pass an object resolve to Unity's
    /// Object.Destroy instead.
    /// </summary>
    public void Destroy()
    {
        if (preview != null)
        {
            Destroy(preview.gameObject);
        }

        if (temporaryTexture != null)
        {
            RenderTexture.ReleaseTemporary(temporaryTexture);
            temporaryTexture = null;
        }
    }
}
