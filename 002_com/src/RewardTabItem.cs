/*
 * Fills one reward entry's type, name, description and image widgets for a reward of a given kind:
 * currency, honor, arena, kart, reward crate, character, kart skin or kart tint. Each widget is
 * written only if it is assigned, so a prefab can leave some out. Currency, honor, arena, crate
 * and character rewards show a static icon. Kart, skin and tint rewards share a lazily created 3D
 * preview renderer that draws into the reward image.
 */
using UnityEngine;
using com.torvinex.orca.config;
using UnityEngine.UI;

public class RewardTabItem : TabBase {
    public OrcaTextSymbol RewardType;
    public OrcaTextSymbol RewardName;
    public OrcaTextSymbol RewardDesc;
    public RawImage RewardImage;

	/// <summary>
	/// If left null, it is added to this GameObject by the first kart, skin or tint call and reused
	/// after that.
	/// </summary>
	public KartCharacterUIRenderer KartPreviewRenderer;

	/// <summary>
	/// A non-null custom string replaces the localized default, even when it is empty. The name
	/// line is the amount, a space and the name: 50 and a resource named Coins give "50 Coins".
	/// </summary>
	public void SetCurrency(ResourceTemplate res, int amount, string customType = null, string customName = null, string customDescription = null)
	{
        if (RewardType != null)
        {
            this.RewardType.text = (customType == null) ? Lang.Tran("reward-type-currency", "Currency Received") : customType;
        }

        // Unity's implicit bool test, false for an unassigned or destroyed component.
        if (this.RewardName)
        {
            this.RewardName.text = amount + " " + ((customName == null) ? Lang.Tran(res.name) : customName);
        }

        if (this.RewardDesc != null)
        {
            this.RewardDesc.text = (customDescription == null) ? Lang.Tran(res.desc) : customDescription;
        }

		if (RewardImage != null)
		{
			UiUtils.SetIconAsset(RewardImage, res.icon);
		}
	}

	/// <summary>
	/// Same layout as SetCurrency, with a different default type label.
	/// </summary>
	public void SetHonor(ResourceTemplate res, int amount, string customType = null, string customName = null, string customDescription = null)
	{
		if (RewardType != null)
		{
			this.RewardType.text = (customType == null) ? Lang.Tran("reward-type-honor", "Honor Rank Increased") : customType;
		}
		
		if (this.RewardName)
		{
			this.RewardName.text = amount + " " + ((customName == null) ? Lang.Tran(res.name) : customName);
		}
		
		if (this.RewardDesc != null)
		{
			this.RewardDesc.text = (customDescription == null) ? Lang.Tran(res.desc) : customDescription;
		}
		
		if (RewardImage != null)
		{
			UiUtils.SetIconAsset(RewardImage, res.icon);
		}
	}

	/// <summary>
	/// Sets text from the arena's name and description, and sets its UI icon as the image.
	/// </summary>
	public void SetArena(ArenaTemplate arena)
	{
		if (RewardType != null)
		{
			this.RewardType.text = Lang.Tran("reward-type-arena", "New Arena Unlocked");
		}
		
		if (this.RewardName)
		{
			this.RewardName.text = Lang.Tran(arena.name);
		}
		
		if (this.RewardDesc != null)
		{
			this.RewardDesc.text = Lang.Tran(arena.description);
		}
		
		if (RewardImage != null)
		{
			UiUtils.SetIconAsset(RewardImage, arena.uiIcon);
		}
	}

	public void SetKart(KartTemplate kart)
	{
		if (RewardType != null)
		{
			this.RewardType.text = Lang.Tran("reward-type-kart", "New Kart Available");
		}

		if (this.RewardName)
		{
			this.RewardName.text = Lang.Tran(kart.name);
		}

		if (this.RewardDesc != null)
		{
			this.RewardDesc.text = Lang.Tran(kart.description);
		}

		if (RewardImage != null)
		{
			// Floor, rotation and animation settings are applied only when this call creates the
			// renderer; a renderer assigned in the inspector keeps its own settings.
			if(KartPreviewRenderer == null)
			{
				KartPreviewRenderer = this.gameObject.AddComponent<KartCharacterUIRenderer>();
				KartPreviewRenderer.ShowFloor = true;
				KartPreviewRenderer.Rotates = false;
				KartPreviewRenderer.IsAnimated = true;
				KartPreviewRenderer.SetDestination(RewardImage);
			}

			KartPreviewRenderer.SetKart(kart);
		}
	}

	public void SetGachaBox(GachaBoxTemplate gacha)
	{
		if (RewardType != null)
		{
			this.RewardType.text = Lang.Tran("reward-type-gacha", "New Reward Crate");
		}

		if (this.RewardName)
		{
			this.RewardName.text = Lang.Tran(gacha.name);
		}

		if (this.RewardDesc != null)
		{
			// Crates have no description, so the text is cleared instead of keeping an earlier
			// value.
			this.RewardDesc.text = string.Empty;
		}

		if (RewardImage != null)
		{
			UiUtils.SetIconAsset(RewardImage, gacha.icon);
		}
	}

	public void SetCharacter(CharacterTemplate character)
	{
		if (RewardType != null)
		{
			this.RewardType.text = Lang.Tran("reward-type-character", "New Character");
		}
		
		if (this.RewardName)
		{
			this.RewardName.text = Lang.Tran(character.name);
		}
		
		if (this.RewardDesc != null)
		{
			// Characters also get no description, and they use a static icon rather than the 3D
			// renderer.
			this.RewardDesc.text = string.Empty;
		}
		
		if (RewardImage != null)
		{
			UiUtils.SetIconAsset(RewardImage, character.icon);
		}
	}

	public void SetKartSkin(KartSkinTemplate skin)
	{
		if (RewardType != null)
		{
			this.RewardType.text = Lang.Tran("reward-type-kartskin", "New Kart Skin");
		}

		if (this.RewardName)
		{
			this.RewardName.text = Lang.Tran(skin.name);
		}

		if (this.RewardDesc != null)
		{
			// The description and the preview model both come from the skin's kart, with the skin
			// applied on the preview.
			this.RewardDesc.text = Lang.Tran(skin.kart.description);
		}

		if (RewardImage != null)
		{
			if(KartPreviewRenderer == null)
			{
				KartPreviewRenderer = this.gameObject.AddComponent<KartCharacterUIRenderer>();
				KartPreviewRenderer.ShowFloor = true;
				KartPreviewRenderer.Rotates = false;
				KartPreviewRenderer.IsAnimated = true;
				KartPreviewRenderer.SetDestination(RewardImage);
			}
			
			KartPreviewRenderer.SetKart(skin.kart, skin: skin);
		}
	}

	public void SetKartTint(KartTintTemplate tint)
	{
		if (RewardType != null)
		{
			// A tint without a kart fills the "kart" placeholder with an empty string and also
			// clears the description.
			if (tint.kart != null)
			{
				this.RewardType.text = Lang.Tran("reward-type-karttint", new System.Collections.Generic.Dictionary<string, string>() { {  "kart", Lang.Tran(tint.kart.name) }}, "New Kart Tint");
			}
			else
			{
				this.RewardType.text = Lang.Tran("reward-type-karttint", new System.Collections.Generic.Dictionary<string, string>() { {  "kart", string.Empty }}, "New Kart Tint");
			}
		}
		
		if (this.RewardName)
		{
			this.RewardName.text = Lang.Tran(tint.name);
		}
		
		if (this.RewardDesc != null)
		{
			if (tint.kart != null)
			{
				this.RewardDesc.text = Lang.Tran(tint.kart.description);
			}
			else
			{
				this.RewardDesc.text = string.Empty;
			}
		}
		
		if (RewardImage != null)
		{
			if(KartPreviewRenderer == null)
			{
				KartPreviewRenderer = this.gameObject.AddComponent<KartCharacterUIRenderer>();
				KartPreviewRenderer.ShowFloor = true;
				KartPreviewRenderer.Rotates = false;
				KartPreviewRenderer.IsAnimated = true;
				KartPreviewRenderer.SetDestination(RewardImage);
			}
			
			KartPreviewRenderer.SetKart(tint.kart, tint: tint);
		}
	}
}
