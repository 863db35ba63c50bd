/*
 * Draws a row of dot indicators for a TabScroller and highlights the one matching the current tab
 * index. When UpdateDynamically is set, the row is rebuilt in Awake and again whenever the tab
 * count changes. On a rebuild, dots are centered, extra dots are hidden, and each tab gets either
 * a primary or a secondary dot. Every frame the colors cross-fade toward selected or unselected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TabScrollerIndicator : MonoBehaviour
{
    public TabScroller tabScroller;
    public Image[] indicators;
    public Image[] secondaryIndicators;
    public bool UpdateDynamically;
    public Color SelectedColor = Color.white;
    public Color UnselectedColor = new Color(1f, 1f, 1f, 0.25f);
    public float CrossFadeTime = 0.1f;
    public float IndicatorDistance = 36f;

    private int lastIndex = -1;
    /// <summary>
    /// Tab count at the last rebuild, compared against the live count in Update.
    /// </summary>
    private float numTabs = 0;


    void Awake()
    {
        if (UpdateDynamically)
        {
            PrepareIndicators();
        }

        // Instant, so the first frame shows the final colors with no fade.
        UpdateNow(true);
    }

    void PrepareIndicators()
    {
        if (indicators != null && tabScroller != null && tabScroller.Tabs != null)
        {
            numTabs = tabScroller.Tabs.Count;
            // Centers the row on zero: with 3 tabs halfOffset is 1, so x is -36, 0 and 36 at the
            // default distance.
            float halfOffset = (numTabs - 1) / 2f;

            for (int i = 0; i < indicators.Length; ++i)
            {
                indicators[i].gameObject.SetActive(i < numTabs);

                Vector3 pos = indicators[i].transform.localPosition;
                pos.x = (i - halfOffset) * IndicatorDistance;
                indicators[i].transform.localPosition = pos;

                if (i < numTabs)
                {
                    TabBase tab = tabScroller.GetTabAtIndex(i);
                    // A tab that opts into the secondary indicator hides its primary dot; a null
                    // tab keeps it.
                    indicators[i].gameObject.SetActive(tab == null || !tab.UseSecondaryIndicator());
                }
                
            }
        }

        if (secondaryIndicators != null && tabScroller != null && tabScroller.Tabs != null)
        {
            numTabs = tabScroller.Tabs.Count;
            float halfOffset = (numTabs - 1) / 2f;

            for (int i = 0; i < secondaryIndicators.Length; ++i)
            {
                secondaryIndicators[i].gameObject.SetActive(i < numTabs);

                Vector3 pos = secondaryIndicators[i].transform.localPosition;
                pos.x = (i - halfOffset) * IndicatorDistance;
                secondaryIndicators[i].transform.localPosition = pos;

                if (i < numTabs)
                {
                    TabBase tab = tabScroller.GetTabAtIndex(i);
                    // Mirrors the primary rule: the dot is shown only for a non-null tab that asks
                    // for it.
                    secondaryIndicators[i].gameObject.SetActive(tab != null && tab.UseSecondaryIndicator());
                }
                    
            }
        }
    }

    void Update()
    {
        if (UpdateDynamically && tabScroller != null && tabScroller.Tabs != null && numTabs != tabScroller.Tabs.Count)
        {
            PrepareIndicators();
        }

        UpdateNow(false);
    }

    void UpdateNow(bool instant)
    {
        if (tabScroller != null)
        {
            int index = tabScroller.GetCurrentIndex();

            if (index != lastIndex)
            {
                lastIndex = index;
                
                // Re-entered once with lastIndex now matching, so the nested call just runs the
                // color loops.
                UpdateNow(false);
            }

            for (int i = 0, count = indicators.Length; i < count; i++)
            {
                Image indicator = indicators[i];
                Color destColor = (index != i) ? UnselectedColor : SelectedColor;
                // A duration of 0 applies the color at once; the last argument makes the fade
                // include alpha.
                indicator.CrossFadeColor(destColor, instant ? 0f : CrossFadeTime, false, true);
            }

            if (secondaryIndicators != null)
            {
                for (int i = 0, count = secondaryIndicators.Length; i < count; i++)
                {
                    Image indicator = secondaryIndicators[i];
                    Color destColor = (index != i) ? UnselectedColor : SelectedColor;
                    indicator.CrossFadeColor(destColor, instant ? 0f : CrossFadeTime, false, true);
                }
            }
        }
    }
}
