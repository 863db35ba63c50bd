/*
 * Drives the shader's "_Fill" value on this object's Image, either instantly through Set or over
 * time through Animate's coroutine. Both paths first go through CreateMat, which clones the
 * image's material once, assigns the clone back to the image and caches it, so writes change only
 * this image. Fill values in 0..1 are mapped from the sprite's own height to the atlas texture's V
 * range before reaching the shader.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class DesaturateFill : MonoBehaviour
{
    const string SHADER_NAME_FILL = "_Fill";

    // Sprite components
    private Image image;
    private Material createdMaterial;
    private float initialDelay;

    private void Awake() 
    {
        image = GetComponent<Image>();
    }

    public void Animate(float startFill, float endFill, float initialDelay)
    {
        if (image == null)
        {
            Logger.WarnCh("UI", "DesaturateFill has no image to operate on. Aborting.");
            return;
        }

        Material mat = CreateMat();

        if (mat == null)
        {
            Logger.WarnCh("UI", "DesaturateFill has no material to operate on. Aborting.");
            return;
        }

        // Stops any earlier animation so two coroutines do not write the same property at once.
        StopAllCoroutines();
        StartCoroutine(AnimateArenaImageFillLevel(mat, AdjustForSpriteAtlas(startFill), AdjustForSpriteAtlas(endFill), initialDelay));
    }

    public void Set(float fill) 
    {
        if (image == null)
        {
            Logger.WarnCh("UI", "DesaturateFill has no image to operate on. Aborting.");
            return;
        }

        Material mat = CreateMat();

        if (mat == null)
        {
            Logger.WarnCh("UI", "DesaturateFill has no material to operate on. Aborting.");
            return;
        }

        mat.SetFloat(SHADER_NAME_FILL, AdjustForSpriteAtlas(fill));
    }

    private float AdjustForSpriteAtlas(float input)
    {
        Rect r = image.sprite.textureRect;
        // Example: yMin 256, height 128, input 0.5 gives 320; with texture height 1024 the result
        // is 0.3125.
        float f = (r.yMin + (r.height * input));
        return f / image.sprite.texture.height;
    }

    private Material CreateMat()
    {
        if (createdMaterial != null)
        {
            return createdMaterial;
        }

        Material mat = image.material;
        if (mat != null)
        {
            createdMaterial = new Material(mat);
            image.material = createdMaterial;

            return createdMaterial;
        }

        return null;
    }

    IEnumerator AnimateArenaImageFillLevel(Material mat, float startFill, float endFill, float initialDelay)
    {
        float progress = 0f;
        // Sets the start value before the wait, so startFill shows during the 0.5 s plus
        // initialDelay pause.
        mat.SetFloat(SHADER_NAME_FILL, Mathf.Lerp(startFill, endFill, progress));
        
        yield return new WaitForSeconds(0.5f + initialDelay);

        while (progress < 1f)
        {
            // Progress grows by elapsed seconds, so the fill takes about one second; Lerp clamps,
            // so any overshoot lands on endFill.
            progress += Time.deltaTime;
            mat.SetFloat(SHADER_NAME_FILL, Mathf.Lerp(startFill, endFill, progress));
            yield return new WaitForEndOfFrame();
        }
    }
}
