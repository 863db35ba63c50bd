/*
 * Camera post-processing effect that bakes three per-channel curves into a lookup texture and
 * remaps each rendered frame through it with a blit. Start and the public SetCurves store the
 * curves and replace missing ones with a straight 0-to-1 mapping. They then queue a coroutine that
 * creates the material and fills a 256-cubed 3D lookup, or a 256-square 2D lookup where 3D
 * textures are unsupported. SetTexture swaps the new lookup in and binds it to the material.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ColourCorrection : MonoBehaviour
{
    [SerializeField]
    private Shader CorrectShader3D = null;
    [SerializeField]
    private Shader CorrectShader2D = null;
    private Material CorrectMaterial = null;

    [SerializeField]
    private AnimationCurve Red = null;
    [SerializeField]
    private AnimationCurve Green = null;
    [SerializeField]
    private AnimationCurve Blue = null;

    private Texture CurveTexture = null;
    /// <summary>
    /// True while a build coroutine is pending, so further curve changes in that wait reuse it; the
    /// coroutine reads the curve fields only when it resumes, so the latest curves win.
    /// </summary>
    private bool TextureBuildQueued = false;

    /// <summary>
    /// Checked only in OnEnable, so it must be true before the component is enabled or it switches
    /// itself straight back off.
    /// </summary>
    public static bool EnabledByDeviceScaling = false;

    /// <summary>
    /// Entries per axis; each curve is sampled at this many evenly spaced points from 0 to 1.
    /// </summary>
    private static readonly int CurveTexturesize = 256;

    private void Start()
    {
        CreateMaterial();
        SetCurves(Red, Green, Blue, true);
    }

    private void OnEnable()
    {
        if (EnabledByDeviceScaling == false)
        {
            enabled = false;
        }
    }

    private void SetCurves(AnimationCurve red, AnimationCurve green, AnimationCurve blue, bool force)
    {
        Red = red;
        Green = green;
        Blue = blue;

        EnsureCurves();
        if (TextureBuildQueued == false)
        {
            StartCoroutine(BuildCorectionTexture());
        }
    }

    public void SetCurves(AnimationCurve red, AnimationCurve green, AnimationCurve blue)
    {
        SetCurves(red, green, blue, false);
    }

    private void EnsureCurves()
    {
        if (Red == null) { Red = new AnimationCurve(); EnsureCurve(Red); }
        if (Green == null) { Green = new AnimationCurve(); EnsureCurve(Green); }
        if (Blue == null) { Blue = new AnimationCurve(); EnsureCurve(Blue); }
    }

    /// <summary>
    /// Gives the curve a straight 0-to-1 mapping.
    /// </summary>
    private void EnsureCurve(AnimationCurve curve)
    {
        curve.AddKey(0, 0);
        curve.AddKey(1, 1);
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, CorrectMaterial);
    }

    private bool Use3DTexture()
    {
        return SystemInfo.supports3DTextures;
    }

    IEnumerator BuildCorectionTexture()
    {
        TextureBuildQueued = true;

        // Build material on the next frame
        yield return new WaitForEndOfFrame();

        CreateMaterial();

        if (Use3DTexture())
        {
            Build3DCorrectionTexture();
        }
        else
        {
            Build2DCorrectionTextures();
        }

        TextureBuildQueued = false;
    }

    private void CreateMaterial()
    {
        if (CorrectShader3D == null)
        {
            CorrectShader3D = Shader.Find("TorviNex/Post Processing/Colour Correction 3D");
        }
        if (CorrectShader2D == null)
        {
            CorrectShader2D = Shader.Find("TorviNex/Post Processing/Colour Correction 2D");
        }

        var shader = Use3DTexture() == true ? CorrectShader3D : CorrectShader2D;

        if (shader != null)
        {
            // Reuses the existing material unless the chosen shader changed; if neither shader is
            // found, the previous material is kept and SetTexture skips binding when there is
            // none.
            if (CorrectMaterial == null || CorrectMaterial.shader != shader)
            {
                CorrectMaterial = new Material(shader);
            }
        }
    }

    private int Calculate2DPixel(int x, int y)
    {
        // Row-major index as used by GetPixels and SetPixels, e.g. x 3, y 2 gives 3 + 2 * 256 =
        // 515.
        return x + y * CurveTexturesize;
    }

    private int Calculate3DPixel(int x, int y, int z)
    {
        var textureSize = CurveTexturesize * CurveTexturesize;
        // Each depth slice holds 256 * 256 = 65536 texels, so x 1, y 0, z 2 lands at 1 + 131072 =
        // 131073.
        var decal = z * textureSize;

        return Calculate2DPixel(x, y) + decal;
    }

    private void Build3DCorrectionTexture()
    {
        // 256 cubed is 16,777,216 texels, which is 64 MiB as RGBA32.
        Texture3D Texture = new Texture3D(CurveTexturesize, CurveTexturesize, CurveTexturesize, TextureFormat.RGBA32, false);

        var pixels = Texture.GetPixels();

        for (var x = 0; x < CurveTexturesize; x++)
        {
            for (var y = 0; y < CurveTexturesize; y++)
            {
                for (var z = 0; z < CurveTexturesize; z++)
                {
                    var colour = Color.white;
                    colour.r = SampleCurve(Red, z);
                    colour.g = SampleCurve(Green, y);
                    colour.b = SampleCurve(Blue, x);

                    // Arguments are swapped so the red coordinate runs along the texture's width
                    // and the blue coordinate along its depth.
                    var index = Calculate3DPixel(z, y, x);
                    pixels[index] = colour;
                }
            }
        }

        Texture.SetPixels(pixels);
        Texture.Apply();

        SetTexture(Texture);
    }

    private void Build2DCorrectionTextures()
    {
        Texture2D Texture = new Texture2D(CurveTexturesize, CurveTexturesize, TextureFormat.RGBA32, false);
        var pixels = Texture.GetPixels();

        for( var y = 0; y < CurveTexturesize; y++)
        {
            for( var x = 0; x < CurveTexturesize; x++)
            {
                var colour = Color.white;
                colour.r = SampleCurve(Red, x);
                colour.g = SampleCurve(Green, y);
                colour.b = SampleCurve(Blue, x);

                var index = Calculate2DPixel(x, y);
                pixels[index] = colour;
            }
        }

        Texture.SetPixels(pixels);
        Texture.Apply();

        SetTexture(Texture);
    }

    private void SetTexture(Texture tex)
    {
        if (CurveTexture != null && CurveTexture != tex)
        {
            Destroy(CurveTexture);
        }
        CurveTexture = tex;
        // Point filtering keeps each lookup entry exact instead of blending neighbours, and
        // clamping stops edge values wrapping around.
        CurveTexture.filterMode = FilterMode.Point;
        CurveTexture.wrapMode = TextureWrapMode.Clamp;

        if (CorrectMaterial != null)
        {
            CorrectMaterial.SetTexture("_CurveTex", CurveTexture);
        }
    }

    private float SampleCurve(AnimationCurve curve, int coord)
    {
        // Maps 0..255 onto 0..1 inclusive: 0 gives 0, 255 gives 1, 128 gives about 0.502.
        var time = (float)coord / (float)(CurveTexturesize - 1);
        return curve.Evaluate(time);
    }
}
