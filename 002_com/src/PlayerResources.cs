/*
 * Holds the player's balance of each resource type as a map from template id to amount, loaded
 * from and saved to the profile's resource array. Every change goes through SetResourceAmount or
 * AddResourceAmount. Both create a missing entry at 0, clamp the result to zero and to the
 * template's cap when one is set, then raise OnResourceChanged with the new amount. The currency
 * helpers look up the soft, honor, premium or xp id from settings and forward to these; spending
 * is adding a negated amount.
 */
using UnityEngine;
using System;
using com.torvinex.orca.model;
using System.Collections.Generic;
using com.torvinex.orca.config;

public class PlayerResources : PlayerComponent
{

	/// <summary>
	/// Invoked with the template id and the clamped amount after each effective change; it is not
	/// raised on load or for zero-amount adds.
	/// </summary>
	public Action<string, int> OnResourceChanged = null;
	
	private Dictionary<string, int> ownedResources = new Dictionary<string, int>();

	public Dictionary<string, int> DebugOwnedResourcesData
	{
		get { return ownedResources; }
	}

	public override void PopulateFromTO(UserProfileTO dataTo)
	{
		base.PopulateFromTO(dataTo);
		
		// dataTo must be non-null here. If the array is null, the existing map is kept unchanged.
		Resource[] res = dataTo.resources;
		if (res != null)
		{
			ownedResources = new Dictionary<string, int>();
			foreach (Resource r in res)
			{
				ResourceTemplate template = ResourceUtils.GetResourceTemplate(r.type);
				if (template != null) 
				{
					// Keyed by template.id rather than r.type. Duplicate ids keep the last amount,
					// and types without a template are logged and skipped.
					ownedResources[template.id] = r.amount;
				}
				else 
				{
					Logger.ErrorCh("config", ErrorCodes.ResourceError, "Resource " + r.type + " does not exist");
				}
			}
		}
	}
	
	public override void PopulateToTO(UserProfileTO dataTo)
	{
		base.PopulateToTO(dataTo);
		
		// The array is sized to the map count and filled in dictionary enumeration order.
		dataTo.resources = new Resource[ownedResources.Count];
		int index = 0;
		
		foreach (KeyValuePair<string, int> pair in ownedResources)
		{
			dataTo.resources[index] = new Resource
			{
				amount = pair.Value,
				type = pair.Key
			};

			index++;
		}
	}
	
	private void ResourceChanged(string templateId)
	{
		if (OnResourceChanged != null)
		{
			OnResourceChanged(templateId, GetResourceAmount(templateId));
		}
	}
	
	/// <summary>
	/// Reading an unknown id inserts it at 0, so later saves include it.
	/// </summary>
	public int GetResourceAmount(string templateId)
	{
		Ensure(templateId);
		
		return ownedResources[templateId];
	}
	
	public void SetResourceAmount(string templateId, int amount)
	{
		Ensure(templateId);
		
		// A negative value is only logged here; EnsureInRange then raises it to 0.
		if (amount < 0)
		{
			Logger.ErrorCh("config", ErrorCodes.ResourceError, "Trying to set resource: "+ templateId +" to less than 0. Probably an error. Continuing.") ;
		}
		
		ownedResources[templateId] = amount;
		
		EnsureInRange(templateId);
		
		ResourceChanged(templateId);
	}
	
	public void AddResource(Resource resource)
	{
		AddResourceAmount(resource.type, resource.amount);
	}
	
	// Name kept for backwards compatibility, ideally this method should always be used to add/spend
	public void AddResourceAmount(string templateId, int amount)
	{
		Ensure(templateId);
		
		// A zero amount returns early, so there is no log and no change event.
		if (amount != 0)
		{
			Logger.InfoCh("Resources", "Adding resource amount - "+templateId+", amount before = "+ownedResources[templateId] +", adding = "+amount);
		
			ownedResources[templateId] += amount;
		
			EnsureInRange(templateId);
		
			ResourceChanged(templateId);
		}
	}
	
	/// <summary>
	/// Example: cap 100, amount 90, add 25 gives 115, clamped to 100; add -200 from 100 gives -100,
	/// raised to 0. A cap of 0 or less means uncapped.
	/// </summary>
	private void EnsureInRange(string templateId)
	{
		// Ensure we're in range
		if (ownedResources[templateId] < 0)
		{
			ownedResources[templateId] = 0;
		}
		
		ResourceTemplate template = Config.Shared.GetResourceTypeDatabaseById(templateId);

		if (template != null && template.resourceCap > 0)
		{
			ownedResources[templateId] = Math.Min(ownedResources[templateId], template.resourceCap);
		}
	}
	
	public int GetSoft()
	{
		return GetResourceAmount(Config.Shared.Settings.Currencies.soft.id);
	}
	
	public int GetHonor()
	{
		return GetResourceAmount(Config.Shared.Settings.Currencies.honor.id);
	}
	
	public int GetPremium()
	{
		return GetResourceAmount(Config.Shared.Settings.Currencies.premium.id);
	}
	
	public int GetXp()
	{
		return GetResourceAmount(Config.Shared.Settings.Currencies.xp.id);
	}
	
	public void SetSoft(int amount)
	{
		SetResourceAmount(Config.Shared.Settings.Currencies.soft.id, amount);
	}
	
	public void SetHonor(int amount)
	{
		SetResourceAmount(Config.Shared.Settings.Currencies.honor.id, amount);
	}
	
	public void SetPremium(int amount)
	{
		SetResourceAmount(Config.Shared.Settings.Currencies.premium.id, amount);
	}

	public void SetXp(int amount)
	{
		SetResourceAmount(Config.Shared.Settings.Currencies.xp.id, amount);
	}
	
	public void AddSoft(int amount)
	{
		AddResourceAmount(Config.Shared.Settings.Currencies.soft.id, amount);
	}
	
	public void AddHonor(int amount)
	{
		AddResourceAmount(Config.Shared.Settings.Currencies.honor.id, amount);
	}
	
	public void AddPremium(int amount)
	{
		AddResourceAmount(Config.Shared.Settings.Currencies.premium.id, amount);
	}
	
	public void AddXp(int amount)
	{
		AddResourceAmount(Config.Shared.Settings.Currencies.xp.id, amount);
	}
	
	/// <summary>
	/// Spending more than is owned is not refused here; the balance floors at 0, so callers check
	/// CanSpendSoft first.
	/// </summary>
	public void SpendSoft(int amount)
	{
		AddResourceAmount(Config.Shared.Settings.Currencies.soft.id, -amount);
	}
	
	public void Spend(Resource resource)
	{
		AddResourceAmount(resource.type, -resource.amount);
	}
	
	public void SpendPremium(int amount)
	{
		AddResourceAmount(Config.Shared.Settings.Currencies.premium.id, -amount);
	}
	
	public void SpendXp(int amount)
	{
		AddResourceAmount(Config.Shared.Settings.Currencies.xp.id, -amount);
	}

	public bool CanSpendSoft(int amount)
	{
		return GetSoft() >= amount;
	}
	
	public bool CanSpendPremium(int amount)
	{
		return GetPremium() >= amount;
	}
	
	public bool CanSpendXp(int amount)
	{
		return GetXp() >= amount;
	}
	
	/// <summary>
	/// Compares against the current balance, creating the entry at 0 if it is absent.
	/// </summary>
	public bool CanSpend(Resource resource)
	{
		return GetResourceAmount(resource.type) >= resource.amount;
	}
	
	/// <summary>
	/// Also recreates the map if it is null, so every getter and setter can run before any load.
	/// </summary>
	private void Ensure(string templateId)
	{
		if (ownedResources == null) 
		{
			ownedResources = new Dictionary<string, int>();
		}
		
		if (!ownedResources.ContainsKey(templateId))
		{
			ownedResources[templateId] = 0;
		}
	}
}
