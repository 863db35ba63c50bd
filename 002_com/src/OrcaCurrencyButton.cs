/*
 * Adds an affordability state to the button. While the button is interactable and CanAfford is
 * false, CantAffordState or CantAffordPressed is shown in place of the normal enabled and pressed
 * art. The enabled label is copied onto OtherTextObjects after Awake and after every text change.
 * Populate pushes one resource type and quantity to every CurrencySymbol.
 */
using UnityEngine;

public class OrcaCurrencyButton : OrcaButton
{
	public OrcaTextSymbol[] OtherTextObjects;
	public CurrencySymbol[] CurrencySymbols;
	public GameObject CantAffordState;
	public GameObject CantAffordPressed;

	private bool _canAfford = true;

	public bool CanAfford
	{
		get { return _canAfford; }
		set
		{
			_canAfford = value;

			// Refreshes this button's own art first, then passes the flag to each currency symbol
			// that is not null.
			RefreshButton();

			foreach (var currencySymbol in CurrencySymbols)
			{
				if (currencySymbol != null)
				{
					currencySymbol.CanAfford = value;
				}
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if (EnabledTextObject != null)
		{
			foreach (OrcaTextSymbol orca in OtherTextObjects)
			{
				orca.text = EnabledTextObject.text;
			}
		}
	}

	protected override void TextChanged()
	{
		if (EnabledTextObject != null)
		{
			foreach (OrcaTextSymbol orca in OtherTextObjects)
			{
				orca.text = EnabledTextObject.text;
			}
		}
	}

	protected override void RefreshButton()
	{
		if (!interactable)
		{
			if (EnabledState != null)
				EnabledState.SetActive(false);

			if (PressedState != null)
				PressedState.SetActive(false);

			if (DisabledState != null)
				DisabledState.SetActive(true);

			if (CantAffordState != null)
				CantAffordState.SetActive(false);
		}
		else
		{
			// cantAfford stays false when no CantAffordState is assigned, so CanAfford then has no
			// effect on which art shows.
			var cantAfford = false;

			if (CantAffordState != null)
			{
				cantAfford = !CanAfford;
				CantAffordState.SetActive(cantAfford && !pressed);
			}

			if (CantAffordPressed != null)
				CantAffordPressed.SetActive(cantAfford && pressed);

			if (EnabledState != null)
				EnabledState.SetActive(!pressed && !cantAfford);

			if (PressedState != null)
				PressedState.SetActive(pressed && !cantAfford);

			if (DisabledState != null)
				DisabledState.SetActive(false);
		}
	}

	public void Populate(string resourceType, int quantity)
	{
		var resType = ResourceUtils.FromTemplateId(resourceType);
		Populate(resType, quantity);
	}

	public void Populate(ResourceUtils.UiResourceType resourceType, int quantity)
	{
		foreach (var currencySymbol in CurrencySymbols)
		{
			// The type is set before Populate so each symbol shows the quantity against the new
			// resource.
			currencySymbol.ResourceType = resourceType;
			currencySymbol.Populate(quantity);
		}
	}
}
