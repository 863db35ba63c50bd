/*
 * Lays out a row of tab buttons across TrackingRect and slides the Tracking indicator as the
 * TabScroller scrolls. Awake binds each button to its tab and subscribes to scroll and tab-change
 * events. Start marks the selected button shown and the others hidden, then places them without
 * animation. Each tab change swaps the shown button and re-places all buttons with the tween
 * curve, while a size change re-places them instantly.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class TabNavBar : MonoBehaviour
{
    [SerializeField] TabScroller TabScroller;
    [SerializeField] float SelectedTabSize;
    [SerializeField] RectTransform Tracking;
    [SerializeField] public RectTransform TrackingRect;

    private TabButton currentSelected;

    [SerializeField] public AnimationCurve buttonTweenCurve;

    private TabButton[] _tabButtons;

    /// <summary>
    /// Filled from child TabButtons on first read and cached, so buttons added later are not picked
    /// up.
    /// </summary>
    private TabButton[] tabButtons
    {
        get
        {
            if (_tabButtons == null)
            {
                _tabButtons = GetComponentsInChildren<TabButton>();
            }

            return _tabButtons;
        }
    }

    private Rect scrollBounds;

    private void Awake()
    {
        // With zero or one button the bar hides itself and subscribes to nothing, which is why
        // OnDestroy checks the same count before unsubscribing.
        if (tabButtons.Length <= 1)
        {
            gameObject.SetActive(false);
            return;
        }

        if (TabScroller != null)
        {
            foreach (var button in tabButtons)
            {
                button.SetTarget(TabScroller.GetTabAtIndex(button.TabIndex));
            }
        }

        TabScroller.OnScrollAction += OnScroll;
        scrollBounds = new Rect();
        TabScroller.OnTabChangedAction += OnTabChangedAction;
    }

    private void Start()
    {
        currentSelected = FindButton(TabScroller.selectedTab);
        // Positions every button once before any tab change happens.
        OnRectTransformDimensionsChange();

        foreach (var tab in TabScroller.Tabs)
        {
            if (tab == TabScroller.selectedTab)
            {
                var tabButton = FindButton(tab);
                tabButton.OnShow();
                currentSelected = tabButton;
            }
            else
            {
                var tabButton = FindButton(tab);
                if (tabButton != null)
                {
                    tabButton.OnHide();
                }
                else
                {
                    Logger.WarnCh("UI", "Couldn't find button for tab " + tab);
                }
            }
        }
    }

    TabButton FindButton(TabBase tab)
    {
        return ArrayUtils.Find(tabButtons, tb => tb.GetTargetTab() == tab);
    }

    void OnTabChangedAction(TabBase tab)
    {
        var newTabButton = FindButton(tab);

        if (currentSelected != null)
        {
            currentSelected.OnHide();
        }

        currentSelected = newTabButton;

        if (newTabButton != null)
        {
            newTabButton.OnShow();
        }

        positionButtons(true);
    }

    void OnRectTransformDimensionsChange()
    {
        positionButtons(false);
    }

    void positionButtons(bool animate)
    {
        // The selected button gets SelectedTabSize and the rest share what remains, e.g. width
        // 400, selected 160 and 4 buttons gives (400-160)/3 = 80 each.
        float size = (tabButtons != null && tabButtons.Length > 1) ? (TrackingRect.rect.width - SelectedTabSize) / (tabButtons.Length - 1) : 0;

        if (currentSelected == null)
        {
            // With nothing selected every button gets an equal share, e.g. 400/4 = 100.
            size = (tabButtons != null && tabButtons.Length > 1) ? TrackingRect.rect.width / tabButtons.Length : 0;
        }

        var minx = TrackingRect.rect.xMin + SelectedTabSize / 2f;
        var maxx = TrackingRect.rect.xMax - SelectedTabSize / 2f;
        // Keeps the indicator's centre at least half its width from each edge, e.g. xMin -200,
        // xMax 200 and selected 160 give x from -120 to 120.
        scrollBounds = new Rect(minx, 0, maxx - minx, 0);

        Tracking.sizeDelta = new Vector2(SelectedTabSize, Tracking.rect.height);

        // Positions are measured from the rect's centre, so with width 400 the first button starts
        // at -200 and, if selected at 160 wide, is centred at -120.
        float start = -(TrackingRect.rect.width / 2f);
        float height = TrackingRect.rect.height;
        foreach (var tab in tabButtons)
        {
            float s = (tab == currentSelected) ? SelectedTabSize : size;
            var pos = new Vector2(start + s / 2f, 0);
            var bounds = new Vector2(s, height);

            tab.Tween(pos, bounds, (animate) ? buttonTweenCurve : null);

            start += s;
        }
    }

    private void OnDestroy()
    {
        if (tabButtons.Length > 1)
        {
            TabScroller.OnScrollAction -= OnScroll;
        }
    }

    private void OnScroll(float normalizedPosition)
    {
        // Maps the 0 to 1 scroll value linearly into scrollBounds, e.g. 0.5 with bounds -120 to
        // 120 gives 0.
        float position = scrollBounds.xMin + normalizedPosition * scrollBounds.width;
        Tracking.anchoredPosition = new Vector2(position, Tracking.anchoredPosition.y);
    }
}
