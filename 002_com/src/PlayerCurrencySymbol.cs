/*
 * Keeps a sibling CurrencySymbol showing the session profile's amount of that symbol's resource.
 * Awake takes the profile and the template id and populates the symbol once. OnEnable then sets
 * the current amount, and Update passes it through ChangeValue every frame. Each step is skipped
 * unless the profile, the symbol and the id are all present.
 */
using UnityEngine;

public class PlayerCurrencySymbol : MonoBehaviour
{
	private CurrencySymbol currencySymbol;
	private UserProfile player;
	private string resourceTemplateId;

	private void Awake()
	{
		if (player == null && Session.HasProfile)
		{
			SetPlayer(Session.Instance.Profile);
		}

		currencySymbol = GetComponent<CurrencySymbol>();

		if (currencySymbol != null)
		{
			resourceTemplateId = ResourceUtils.GetResourceTemplate(currencySymbol.ResourceType).id;
		}

		if (player != null && currencySymbol != null && resourceTemplateId != null)
		{
			currencySymbol.Populate(GetQuantity());
		}
	}


	private void OnEnable()
	{
		if (player != null && currencySymbol != null && resourceTemplateId != null)
		{
			currencySymbol.SetValue(GetQuantity());
		}
	}


	private void Update()
	{
		if (player != null && currencySymbol != null && resourceTemplateId != null)
		{
			currencySymbol.ChangeValue(GetQuantity());
		}
	}


	private int GetQuantity()
	{
		return player.Resources.GetResourceAmount(resourceTemplateId);
	}

	private void SetPlayer(UserProfile userProfile)
	{
		player = userProfile;
	}
}
