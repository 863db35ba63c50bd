/*
 * Animates a bar's width between two fractions of the size cached at Start, leaving its height
 * unchanged.
 */
using UnityEngine;

public class OrcaAnimRectSizeToParentData : MonoBehaviour
{
    public float StartPercentage;
    public float FinishPercentage;
    public RectTransform Bar;
    private Vector2 fullSize;
    private Vector2 currentSize;

    private void Start()
    {
        fullSize = new Vector2(Bar.sizeDelta.x, Bar.sizeDelta.y);
        currentSize = new Vector2(Bar.sizeDelta.x, Bar.sizeDelta.y);

        SetIntoPercentage(0);
    }

    public void SetIntoPercentage(float into01)
    {
        // With StartPercentage 0.2, FinishPercentage 1 and a width of 200, an into01 of 0.5 gives
        // Lerp(40, 200, 0.5) = 120.
        currentSize.x = Mathf.Lerp(StartPercentage * fullSize.x, FinishPercentage * fullSize.x, into01);
        Bar.sizeDelta = currentSize;
    }
} // class OrcaAnimRectSizeToParentData
