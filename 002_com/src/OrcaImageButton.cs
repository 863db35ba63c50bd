/*
 * Button variant with up to four icon images, one per state plus a default. Their sprites can come
 * from the inspector, a reward template or an asset. Start applies a configured sprite only where
 * both the image and the sprite are assigned, otherwise the image keeps its current sprite. Each
 * SetImage overload sends one source to all four images through UiUtils, and DisableIcon hides
 * whichever images exist.
 */
using com.torvinex.unityui;

using UnityEngine;
using UnityEngine.UI;

public class OrcaImageButton : OrcaButton
{
	[SerializeField]
	private Image EnabledIcon;
	[SerializeField, SymbolVariable] 
	private Sprite EnabledSprite;

	[SerializeField]
	private Image PressedIcon;
	[SerializeField, SymbolVariable]
	private Sprite PressedSprite;

	[SerializeField]
	private Image DisabledIcon;
	[SerializeField, SymbolVariable]
	private Sprite DisabledSprite;

	[SerializeField]
	private Image DefaultIcon;
	[SerializeField, SymbolVariable]
	private Sprite DefaultSprite;

	public void Start()
	{
		if (EnabledIcon != null && EnabledSprite != null)
		{
			EnabledIcon.sprite = EnabledSprite;
		}

		if (PressedIcon != null && PressedSprite != null)
		{
			PressedIcon.sprite = PressedSprite;
		}

		if (DisabledIcon != null && DisabledSprite != null)
		{
			DisabledIcon.sprite = DisabledSprite;
		}

		if (DefaultIcon != null && DefaultSprite != null)
		{
			DefaultIcon.sprite = DefaultSprite;
		}
	}

	public void SetImage(com.torvinex.orca.config.GenericRewardTemplate reward)
	{
		// All four images are passed even if unassigned, so null handling rests with UiUtils.
		UiUtils.SetIconReward(EnabledIcon, reward);
		UiUtils.SetIconReward(PressedIcon, reward);
		UiUtils.SetIconReward(DisabledIcon, reward);
		UiUtils.SetIconReward(DefaultIcon, reward);
	}

	public void SetImage(com.torvinex.assets.UnityAsset image)
	{
		UiUtils.SetIconAsset(EnabledIcon, image);
		UiUtils.SetIconAsset(PressedIcon, image);
		UiUtils.SetIconAsset(DisabledIcon, image);
		UiUtils.SetIconAsset(DefaultIcon, image);
	}

	public void DisableIcon()
	{
		if (EnabledIcon != null)
			EnabledIcon.gameObject.SetActive(false);
		if (PressedIcon != null)
			PressedIcon.gameObject.SetActive(false);
		if (DisabledIcon != null)
			DisabledIcon.gameObject.SetActive(false);
		if (DefaultIcon != null)
			DefaultIcon.gameObject.SetActive(false);
	}
}
