using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;
using com.torvinex.unityui;

/// <summary>
/// One driver in the drivers grid: portrait, name and whether the player owns the driver; a
/// click opens the driver's info.
/// </summary>
public class CharacterEntry : MonoBehaviour
{
	public OrcaTextSymbol Name;
	public Image Icon;
	public GameObject[] Owned = new GameObject[0];
	public GameObject[] NotOwned = new GameObject[0];

	public UIAnimSequence OnLoadedAnim;

	private CharacterTemplate character;

	public void Populate(CharacterTemplate character, bool owned)
	{
		this.character = character;

		if (Name != null)
		{
			Name.text = Lang.Tran(character.name);
		}
		if (Icon != null)
		{
			Icon.SetIconAsset(character.icon);
		}
		GameObjectUtils.SetAllActive(owned, Owned);
		GameObjectUtils.SetAllActive(!owned, NotOwned);

		OrcaButton button = GetComponent<OrcaButton>();
		if (button != null)
		{
			button.onClick -= OnClick;
			button.onClick += OnClick;
		}
	}

	/// <summary>
	/// Plays the appear animation after delay seconds.
	/// </summary>
	public void Animate(float delay)
	{
		if (OnLoadedAnim != null)
		{
			OnLoadedAnim.Delay = delay;
			OnLoadedAnim.OnTriggerSequence();
		}
	}

	private void OnClick()
	{
		if (character != null)
		{
			CharacterInfoDialog.Show(character);
		}
	}
}
