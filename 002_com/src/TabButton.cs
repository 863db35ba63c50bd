using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button of a TabNavBar: a click shows its page, and it marks itself while that page is shown.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class TabButton : MonoBehaviour, IPointerClickHandler
{
    public int TabIndex;
    [SerializeField] private GameObject selectedState;

    private TabBase target;
    private Tween tween;

    public void SetTarget(TabBase tab)
    {
        target = tab;
    }

    public TabBase GetTargetTab()
    {
        return target;
    }

    public void OnShow()
    {
        GameObjectUtils.SetActiveIfExists(selectedState, true);
    }

    public void OnHide()
    {
        GameObjectUtils.SetActiveIfExists(selectedState, false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        TabScroller scroller = target != null ? target.GetComponentInParent<TabScroller>() : null;
        if (scroller != null)
        {
            scroller.Show(target, true);
        }
    }

    /// <summary>
    /// Moves and sizes the button, along the curve over the curve's length, or at once without one.
    /// </summary>
    public void Tween(Vector2 position, Vector2 size, AnimationCurve curve)
    {
        RectTransform rect = (RectTransform)transform;
        if (tween != null)
        {
            tween.Kill();
        }
        if (curve == null || curve.length == 0)
        {
            rect.anchoredPosition = position;
            rect.sizeDelta = size;
            return;
        }
        Vector2 fromPosition = rect.anchoredPosition;
        Vector2 fromSize = rect.sizeDelta;
        tween = DOTween.To(() => 0f, t =>
        {
            rect.anchoredPosition = Vector2.LerpUnclamped(fromPosition, position, t);
            rect.sizeDelta = Vector2.LerpUnclamped(fromSize, size, t);
        }, 1f, curve[curve.length - 1].time).SetEase(curve);
    }
}
