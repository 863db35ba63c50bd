/*
 * Handles pointer down, up and click for a UI button, showing one of the enabled, pressed or
 * disabled child objects and raising click and held events. The pressed and interactable flags are
 * the shared state; every change to either goes through RefreshButton, which picks the object to
 * show. A pointer down starts a coroutine that counts held time and raises onHeld each frame until
 * the pointer is released. A click either notifies the onClick handlers and the optional message
 * target, or raises onNonInteractableClick. Setting the text writes it to all three labels and
 * then calls the TextChanged hook for subclasses.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using com.torvinex.unityui;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OrcaButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, ITaggedUI
{
	public OrcaButtonSoundType SoundType = OrcaButtonSoundType.Confirm;
	public Text EnabledTextObject;
	public GameObject EnabledState;
	public Text PressedTextObject;
	public GameObject PressedState;
	public Text DisabledTextObject;
	public GameObject DisabledState;

	[SymbolVariable]
	public GameObject ClickTarget;
	[SymbolVariable]
	public string ClickFunctionName;

	[SymbolVariable]
	public bool StartNonInteractable;

	[SerializeField]
	private string _tagId;

	/// <summary>
	/// Set by SetDown from pointer down, up and click; it picks the state object to show and keeps
	/// the held coroutine looping.
	/// </summary>
	protected bool pressed;
	private bool _interactable = true;
	public float OnHeldTime { get; private set; }

	private Action _onHeldSet;
	private Action _onClickSet;

	public event Action onClick;
	public event Action onHeld;
	public event Action onNonInteractableClick;

	[SymbolVariable]
	public string TagId
	{
		get { return _tagId; }
		set	{ _tagId = value; }
	}

	public bool interactable
	{
		get	{ return _interactable; }

		set
		{
			_interactable = value;

			if (_interactable)
			{
				//When we turn this flag, by setting it to true,
				//the potential starting state we set up in the inspector is lost,
				//so it's an automatic way of letting us know that
				//we don't have to read again
				StartNonInteractable = false;
			}

			// Runs on every set, even to the same value, so the visible state objects always match
			// the flag.
			RefreshButton();
		}
	}

	protected virtual void RefreshButton()
	{
		if (interactable)
		{
			// Without a PressedState, EnabledState stays visible while pressed, so a button with
			// only enabled art still shows something.
			if (EnabledState != null)
				EnabledState.SetActive(PressedState == null || !pressed);

			if (PressedState != null)
				PressedState.SetActive(pressed);

			if (DisabledState != null)
				DisabledState.SetActive(false);
		}
		else
		{
			if (EnabledState != null)
				EnabledState.SetActive(false);

			if (PressedState != null)
				PressedState.SetActive(false);

			if (DisabledState != null)
				DisabledState.SetActive(true);
		}
	}

	protected virtual void Awake()
	{
		if (EnabledTextObject != null)
		{
			// Writing back through the text setter copies the enabled label onto the pressed and
			// disabled labels as well.
			text = EnabledTextObject.text;
		}

		// Puts the state objects in the unpressed layout before the inspector flag may switch them
		// to disabled.
		SetDown(false);

		if (StartNonInteractable)
		{
			interactable = false;
		}

		TextChanged();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (interactable)
		{
			// The sound plays only when interactable, but pressed is set either way; RefreshButton
			// ignores it while disabled.
			PlaySound(SoundType);
		}

		SetDown(true);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (interactable)
		{
			// Clearing pressed here also ends the held coroutine loop on its next frame.
			SetDown(false);

			if (onClick != null)
				onClick();

			if (!string.IsNullOrEmpty(ClickFunctionName) && ClickTarget != null)
				ClickTarget.SendMessage(ClickFunctionName, (object)this);
		}
		else
		{
			if (onNonInteractableClick != null)
				onNonInteractableClick();
		}
	}

	/// <summary>
	/// Confirm and Race post one event name, while Cancel and Minor post the other; any other value
	/// plays nothing.
	/// </summary>
	public static void PlaySound(OrcaButtonSoundType soundType)
	{
		switch (soundType)
		{
			case OrcaButtonSoundType.Confirm:
				Sound.PostEvent("button_confirm");
				break;

			case OrcaButtonSoundType.Cancel:
				Sound.PostEvent("button_select");
				break;

			case OrcaButtonSoundType.Minor:
				Sound.PostEvent("button_select");
				break;

			case OrcaButtonSoundType.Race:
				Sound.PostEvent("button_confirm");
				break;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		SetDown(false);
	}

	private void SetDown(bool down)
	{
		pressed = down;

		if (pressed)
		{
			// Each press starts a new coroutine, which resets OnHeldTime to 0 and ends once
			// pressed turns false.
			StartCoroutine(UpdateOnHeld());
		}

		RefreshButton();
	}

	/// <summary>
	/// The disabled label takes priority over the pressed one. The pressed label is used only when
	/// a PressedState object exists.
	/// </summary>
	private Text currentText()
	{
		if (!interactable)
			return DisabledTextObject;

		if (pressed && PressedState)
			return PressedTextObject;

		return EnabledTextObject;
	}

	public string text
	{
		get	{ return currentText().text; }
		set
		{
			if (EnabledTextObject != null)
				EnabledTextObject.text = value;

			if (PressedTextObject != null)
				PressedTextObject.text = value;

			if (DisabledTextObject != null)
				DisabledTextObject.text = value;

			TextChanged();
		}
	}

	/// <summary>
	/// Adds unscaled frame time, so the held duration ignores Time.timeScale. It raises onHeld
	/// every frame while held, not just once.
	/// </summary>
	IEnumerator UpdateOnHeld()
	{
		OnHeldTime = 0;

		while(pressed)
		{
			OnHeldTime += Time.unscaledDeltaTime;

			if (onHeld != null)
				onHeld();

			yield return null;
		}

		OnHeldTime = 0;
	}

	/// <summary>
	/// Removes only the handler added by the previous SetOnHeld call; handlers added directly to
	/// onHeld stay subscribed.
	/// </summary>
	public void SetOnHeld(Action callback)
	{
		if (_onHeldSet != null)
		{
			onHeld -= _onHeldSet;
		}

		_onHeldSet = callback;

		if (callback != null)
			onHeld += callback;
	}

	public void ClearOnHeld()
	{
		if (_onHeldSet != null)
		{
			onHeld -= _onHeldSet;
		}
	}

	public void SetOnClick(Action callback)
	{
		if (_onClickSet != null)
		{
			onClick -= _onClickSet;
		}

		_onClickSet = callback;

		if (callback != null)
			onClick += callback;
	}

	public void ClearOnClick()
	{
		if (_onClickSet != null)
		{
			onClick -= _onClickSet;
		}
	}

	public void SetOnNonInteractableClick(Action callback)
	{
		// Plain assignment replaces every handler on this event, unlike SetOnClick and SetOnHeld.
		onNonInteractableClick = callback;
	}
	/// <summary>
	/// Empty hook called from Awake and after each text set; subclasses override it to mirror the
	/// label.
	/// </summary>
	protected virtual void TextChanged() {
	}
}
