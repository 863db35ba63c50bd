using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages laid side by side in a horizontal scroll view, one selected at a time. Showing a page
/// scrolls to it; with auto scroll on, the pages advance one by one and stop at the last.
/// </summary>
public class TabScroller : MonoBehaviour
{
    public ScrollRect scrollRect;
    [SerializeField] private List<TabBase> tabs = new List<TabBase>();
    [SerializeField] private int startIndex;
    [SerializeField] private float scrollTime = 0.3f;

    public event Action<float> OnScrollAction;
    public event Action<TabBase> OnTabChangedAction;

    public TabBase selectedTab { get; private set; }

    private float autoScrollTime;
    private float autoScrollElapsed;
    private Tween scrollTween;

    public List<TabBase> Tabs
    {
        get { return tabs; }
    }

    private void Awake()
    {
        if (scrollRect != null)
        {
            scrollRect.onValueChanged.AddListener(position => Scrolled(position.x));
        }
        if (startIndex < tabs.Count)
        {
            Show(tabs[startIndex], false);
        }
    }

    private void Update()
    {
        if (autoScrollTime > 0f && GetCurrentIndex() < tabs.Count - 1)
        {
            autoScrollElapsed += Time.deltaTime;
            if (autoScrollElapsed >= autoScrollTime)
            {
                autoScrollElapsed = 0f;
                Show(tabs[GetCurrentIndex() + 1], true);
            }
        }
    }

    /// <summary>
    /// Adds a page made from the prefab after the others; the first page added is selected.
    /// </summary>
    public GameObject AddTab(TabBase prefab)
    {
        TabBase tab = Instantiate(prefab, scrollRect != null && scrollRect.content != null ? scrollRect.content : transform, false);
        tabs.Add(tab);
        if (selectedTab == null)
        {
            Show(tab, false);
        }
        return tab.gameObject;
    }

    public TabBase GetTabAtIndex(int index)
    {
        return index >= 0 && index < tabs.Count ? tabs[index] : null;
    }

    public int GetCurrentIndex()
    {
        return tabs.IndexOf(selectedTab);
    }

    /// <summary>
    /// Moves to the next page every given number of seconds; zero stops it.
    /// </summary>
    public void SetAutoScroll(float seconds)
    {
        autoScrollTime = seconds;
        autoScrollElapsed = 0f;
    }

    public TabBase Show<T>() where T : TabBase
    {
        TabBase tab = tabs.Find(t => t is T);
        if (tab != null)
        {
            Show(tab, true);
        }
        return tab;
    }

    public void Show(TabBase tab, bool animate = true)
    {
        int index = tabs.IndexOf(tab);
        if (index < 0)
        {
            return;
        }
        float position = tabs.Count > 1 ? (float)index / (tabs.Count - 1) : 0f;
        if (scrollTween != null)
        {
            scrollTween.Kill();
        }
        scrollTween = animate ? DOTween.To(() => Position, p => Position = p, position, scrollTime) : null;
        if (!animate)
        {
            Position = position;
        }
        if (tab != selectedTab)
        {
            selectedTab = tab;
            if (OnTabChangedAction != null)
            {
                OnTabChangedAction(tab);
            }
        }
    }

    private float Position
    {
        get { return scrollRect != null ? scrollRect.horizontalNormalizedPosition : 0f; }
        set
        {
            if (scrollRect != null)
            {
                scrollRect.horizontalNormalizedPosition = value;
            }
            else
            {
                Scrolled(value);
            }
        }
    }

    private void Scrolled(float position)
    {
        if (OnScrollAction != null)
        {
            OnScrollAction(position);
        }
    }
}
