/*
 * Loading transition with no fade animation: fading in and out report completion at once, text
 * goes to one label, and progress sets the fill width.
 */
using com.torvinex.unityui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingTransition : SAUITransition
{
	[SerializeField] private OrcaTextMeshProSymbol textLabel;
	[SerializeField] private RectTransform Bar;
	[SerializeField] private RectTransform Fill;

	protected override void DoFadeIn(bool instantly)
		{OnFadedIn();}
	protected override void DoFadeOut(bool instantly)
		{OnFadedOut();}

	public override void SetText(string text, int index)
	{
		if (textLabel)
		{
			textLabel.SetText(text);
		}
	}

	protected override void UpdateVisualProgress()
	{
		if (Bar && Fill)
		{
			// Fill width is Bar width times Progress, so 400 × 0.25 gives 100; the height is kept.
			Fill.sizeDelta = new Vector2(Bar.rect.width * Progress, Fill.sizeDelta.y);
		}
	}
}
