/*
 * On every enable, snaps the alpha of an Image and a Text on this object to startAlpha, then fades
 * each one to destinationAlpha over duration seconds with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AlphaTween : MonoBehaviour
{
    public float startAlpha = 0f;
    public float destinationAlpha = 1f;
    public float duration = 0.25f;


    void OnEnable()
    {
        Image image = this.GetComponent<Image>();
        if (image != null)
        {
            // Only alpha is reset and RGB is kept, so the fade restarts from startAlpha each time.
            image.color = new Color(image.color.r, image.color.g, image.color.b, startAlpha);
            image.DOFade(destinationAlpha, duration);
        }

        Text text = this.GetComponent<Text>();
        if (text != null)
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, startAlpha);
            text.DOFade(destinationAlpha, duration);
        }
    }
}
