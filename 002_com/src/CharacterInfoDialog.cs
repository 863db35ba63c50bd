/*
 * Shows a character's name, text and preview in a dialog. Its share buttons are active only when
 * TelvaLix.CanShare() allows it. Show loads the dialog asset, and Init fills every non-null name,
 * description and preview entry, keeping the template for ShareClicked. Awake turns the portrait
 * layout on and the landscape layout off. Closing and destruction both force portrait orientation,
 * turn off landscape autorotation, and hide and destroy the preview renderers. ShareClicked sends
 * the first preview's texture with the translated character name as subject.
 */
using com.torvinex.orca.config;
using UnityEngine;

public class CharacterInfoDialog : OrcaDialog
{
	private const bool ALLOW_LANDSCAPE = false;

	public OrcaTextSymbol[] CharacterName;

	public OrcaTextSymbol[] CharacterDesc;

	public KartCharacterUIRenderer[] Preview;

	public GameObject[] ShareButton;

	public GameObject Portrait;

	public GameObject Landscape;

	private CharacterTemplate character;

	public static CharacterInfoDialog Show(CharacterTemplate characer)
	{
		CharacterInfoDialog orcaDialog = RootUI.Instance.AddDialogAsset<CharacterInfoDialog>(Config.Shared.Settings.UI.characterInfoDialog);
		if (orcaDialog != null)
		{
			orcaDialog.Init(characer);
		}
		return orcaDialog;
	}

	private void Init(CharacterTemplate template)
	{
		// The template is stored even when null. ShareClicked checks it, so sharing does nothing
		// for a null character.
		character = template;
		if (character != null)
		{
			OrcaTextSymbol[] characterName = CharacterName;
			foreach (OrcaTextSymbol orcaTextSymbol in characterName)
			{
				if (orcaTextSymbol != null)
				{
					orcaTextSymbol.text = Lang.Tran(character.name);
				}
			}
			OrcaTextSymbol[] characterDesc = CharacterDesc;
			foreach (OrcaTextSymbol orcaTextSymbol2 in characterDesc)
			{
				if (orcaTextSymbol2 != null)
				{
					orcaTextSymbol2.text = Lang.Tran(character.name);
				}
			}
			KartCharacterUIRenderer[] preview = Preview;
			foreach (KartCharacterUIRenderer kartCharacterUIRenderer in preview)
			{
				if (kartCharacterUIRenderer != null)
				{
					// Every preview renders the same character template; the other arguments are
					// left null.
					kartCharacterUIRenderer.SetKart(null, template, null, null, null, 0f, 0f, 1f);
				}
			}
		}
		if (ShareButton == null)
		{
			return;
		}
		GameObject[] shareButton = ShareButton;
		foreach (GameObject gameObject in shareButton)
		{
			// Every share button follows the same CanShare result.
			gameObject.SetActive(TelvaLix.CanShare());
		}
	}

	private void Awake()
	{
		if (Landscape != null)
		{
			Landscape.SetActive(false);
		}
		if (Portrait != null)
		{
			Portrait.SetActive(true);
		}
	}

	private void Update()
	{
		UpdateOrientation();
	}

	/// <summary>
	/// The same orientation reset and preview teardown run again in OnDestroy, so portrait state is
	/// restored even if the dialog is destroyed without going through closing.
	/// </summary>
	public override void OnCloseStart()
	{
		Screen.orientation = ScreenOrientation.Portrait;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = true;
		if (Preview != null)
		{
			KartCharacterUIRenderer[] preview = Preview;
			foreach (KartCharacterUIRenderer kartCharacterUIRenderer in preview)
			{
				if (kartCharacterUIRenderer != null)
				{
					kartCharacterUIRenderer.HideAndDestroy();
				}
			}
		}
	}

	private void OnDestroy()
	{
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = true;
		Screen.orientation = ScreenOrientation.Portrait;
		if (Preview != null)
		{
			KartCharacterUIRenderer[] preview = Preview;
			foreach (KartCharacterUIRenderer kartCharacterUIRenderer in preview)
			{
				if (kartCharacterUIRenderer != null)
				{
					kartCharacterUIRenderer.HideAndDestroy();
				}
			}
		}
	}

	private void UpdateOrientation()
	{
	}

	public void ShareClicked()
	{
		// Sharing needs a character and at least one preview; only the first preview's texture is
		// used.
		if (character != null && Preview != null && Preview.Length > 0)
		{
			string subject = Lang.Tran(character.name);
			Texture texture = Preview[0].GetTexture();
			TelvaLix.ShareImage(subject, texture);
		}
	}
}
