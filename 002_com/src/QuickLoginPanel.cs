/*
 * Draws one row of the quick-login list and handles its gestures. Populate must run first, because
 * tapping DoLogin and deleting both use the stored manager and login. A drag whose first step is
 * horizontal moves the row's item. Any other drag is passed up to the parent, so the list still
 * scrolls. When a horizontal drag ends, Spring either snaps the item back or slides it off.
 * Sliding off starts Delete, which fades the image, collapses the row, destroys it and removes the
 * login from the manager.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuickLoginPanel : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField] private Text header;
    [SerializeField] private Text subheader;
    [SerializeField] private GameObject item;

    [SerializeField] private Image deletedImage;
    [SerializeField] private LayoutElement layoutElement;

    public QuickLogin QuickLogin;
    public LoginManager LoginManager;
    private CanvasScaler scaler;

    /// <summary>
    /// Compared against deltas scaled by scaleX, so it is in reference-resolution units.
    /// </summary>
    public int horizontalThreshold = 5;
    private bool isHorizontalDrag;
    private Vector2 originalPosition;
    private Action<LoginResult> loginCallBack;

    public void Populate(LoginManager loginManager, QuickLogin quickLogin,
        Action<LoginResult> loginCallBack)
    {
        QuickLogin = quickLogin;
        LoginManager = loginManager;
        this.loginCallBack = loginCallBack;

        header.text = quickLogin.GetDescription();
        subheader.text = quickLogin.GetSubDescription();

        gameObject.SetActive(true);
        
        scaler = GetComponentInParent<CanvasScaler>();
    }

    public void DoLogin()
    {
        if (LoginManager != null)
        {
            LoginManager.UsernameLogin(QuickLogin, loginCallBack);
        }
    }

    /// <summary>
    /// Example: reference width 1080 on a 2160-pixel-wide screen gives 0.5, so a 20-pixel drag
    /// counts as 10. With no scaler the ratio is 1.
    /// </summary>
    public float scaleX()
    {
        return scaler == null ? 1f : scaler.referenceResolution.x / Screen.width;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isHorizontalDrag)
        {
            // Passing vertical drags to the parent lets an enclosing scroll view keep scrolling.
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData,
                ExecuteEvents.dragHandler);
        }
        else
        {
            item.transform.localPosition = new Vector2(
                item.transform.localPosition.x + eventData.delta.x * scaleX(),
                item.transform.localPosition.y);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the first drag delta decides the direction, and isHorizontalDrag then holds for the
        // whole gesture.
        if (Mathf.Abs(eventData.delta.x * scaleX()) > horizontalThreshold)
        {
            isHorizontalDrag = true;
            // The rest x is stored as 0, so the item snaps back to center rather than to where the
            // drag began.
            originalPosition = new Vector2(0, item.transform.localPosition.y);
        }
        else
        {
            isHorizontalDrag = false;
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData,
                ExecuteEvents.beginDragHandler);
        }

        Debug.Log("start " + isHorizontalDrag);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("end " + isHorizontalDrag);
        if (isHorizontalDrag)
        {
            Spring();
        }
        else
        {
            ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData,
                ExecuteEvents.endDragHandler);
        }
    }

    IEnumerator Delete()
    {
        // Fades the delete image's alpha to 0 over 2 seconds, and the wait below matches that
        // length.
        DOTween.ToAlpha(() => deletedImage.color, x => deletedImage.color = x, 0, 2).SetEase(Ease.InQuart);
        yield return new WaitForSeconds(2);

        var duration = 0.3f;

        DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, 0, duration)
            .SetEase(Ease.InOutCubic);
        DOTween.To(() => layoutElement.minHeight, x => layoutElement.minHeight = x, 0, duration).SetEase(Ease.InOutCubic)
            .OnComplete(() =>
            {
                // Unparenting first removes the row from the layout at once, because Destroy only
                // takes effect at the end of the frame.
                transform.SetParent(null);
                Destroy(gameObject);
                LoginManager.DeleteLogin(QuickLogin);
            });
    }

    private void Spring()
    {
        var rect = GetComponent<RectTransform>();
        float halfWidth = rect.rect.width / 2;
        // Example: a 400-wide row dragged past ±200 slides to ±400 in 0.1 s and is deleted. A
        // shorter drag springs back.
        if (Mathf.Abs(item.transform.localPosition.x) > halfWidth)
        {
            float width = rect.rect.width;
            if (item.transform.localPosition.x < 0)
            {
                width *= -1;
            }

            DOTween.To(() => (Vector2)item.transform.localPosition, x => item.transform.localPosition = x,
                    new Vector2(width, originalPosition.y), 0.1f)
                .SetEase(Ease.InOutCubic).OnComplete(() => { StartCoroutine(Delete()); });
        }
        else
        {
            DOTween.To(() => (Vector2)item.transform.localPosition, x => item.transform.localPosition = x,
                    originalPosition, 0.1f)
                .SetEase(Ease.InOutCubic);
        }
    }
}
