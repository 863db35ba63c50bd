/*
 * Asks for a party name, prefilled with the profile name plus "-room", and hands it to OnComplete.
 * Show loads the prefab from resources and adds it through RootUI; it returns null when the prefab
 * or its component is missing. Create rejects names that are blank after trimming by showing the
 * warning object; otherwise it closes and passes on the text as typed, untrimmed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.unityui;

public class CreatePartyDialog : SABaseDialog
{
	private const string prefabPath = "UI/lobby/CreateParty";

	[SerializeField]
	private InputField partyName;

	[SerializeField]
	private GameObject invalidPartName;

	public Action<string> OnComplete;

	protected override void Awake()
	{
		// Awake reads the session profile, so a profile must exist before this dialog is created.
		partyName.text = Session.Instance.Profile.Name + "-room";
		GameObjectUtils.SetActiveIfExists(invalidPartName, false);
	}

	public static CreatePartyDialog Show()
	{
		GameObject gameObject = AssetLoader.LoadResource(prefabPath) as GameObject;
		if (null != gameObject)
		{
			CreatePartyDialog component = gameObject.GetComponent<CreatePartyDialog>();
			if (null != component)
			{
				return RootUI.Instance.AddDialogPrefab(component);
			}
		}
		return null;
	}

	public void Create()
	{
		// Whitespace-only names such as "   " count as empty and keep the dialog open.
		if (string.IsNullOrEmpty(partyName.text.Trim()))
		{
			GameObjectUtils.SetActiveIfExists(invalidPartName, true);
		}
		else
		{
			Close();
			if (OnComplete != null)
			{
				OnComplete(partyName.text);
			}
		}
	}
}
