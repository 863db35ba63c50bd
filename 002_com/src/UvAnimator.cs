/*
 * Scrolls a RawImage's texture by moving its uvRect offset by uSpeed and vSpeed per second. The
 * offset is kept wrapped into the 0 to 1 range while the texture is set to repeat.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class UvAnimator : MonoBehaviour
{
    [SerializeField] private float uSpeed;
    [SerializeField] private float vSpeed;
    [SerializeField] private RawImage image;

    void Awake()
    {
        if (image == null)
        {
            image = gameObject.GetComponent<RawImage>();
        }

        if (image != null && image.texture != null)
        {
            // Repeat wrapping makes offsets past the texture edge tile the image instead of
            // stretching the edge pixels.
            image.texture.wrapMode = TextureWrapMode.Repeat;
        }
    }

    void Update()
    {
        if (image != null)
        {
            var u = image.uvRect.x;
            u += uSpeed * Time.deltaTime;
            // For example, an offset of 0.95 moved by 0.1 becomes 1.05 and then 0.05, which looks
            // the same with a repeating texture.
            if (u > 1.0f)
            {
                u -= 1.0f;
            }
            if (u < 0.0f)
            {
                u += 1.0f;
            }
            var v = image.uvRect.y;
            v += vSpeed * Time.deltaTime;
            if (v > 1.0f)
            {
                v -= 1.0f;
            }
            if (v < 0.0f)
            {
                v += 1.0f;
            }
            image.uvRect = new Rect(u, v, image.uvRect.width, image.uvRect.height);
        }
    }
}
