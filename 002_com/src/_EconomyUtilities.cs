/*
 * Describes why a player can't do something and lets those reasons be acted on in turn.
 * Requirements inspects the session's profile and config prices and fills a RequirementResult with
 * RequirementFailure objects, one per unmet condition or needed confirmation; an empty result
 * means success. RequirementResult.Action runs each failure's Action in list order, moving on only
 * while each reports true, and ends with the caller's callback. PassesGenericRequirement
 * separately evaluates config-driven conditions and combines them as all-of or any-of.
 */
using System;
using System.Collections.Generic;

public abstract class RequirementFailure
{
	protected RequirementFailure()
	{
	}

	/// <summary>
	/// The prefix forms the translation keys: with the default, GetShortReasonString looks up
	/// "ReqNotMet-short" and GetLongReasonString looks up "ReqNotMet-long", each passing
	/// GetStringReplacements (null by default) to Lang.Tran.
	/// </summary>
	public virtual string GetLangPrefix()
	{
		return "ReqNotMet";
	}

	/// <summary>
	/// The default shows the long reason and reports false when the dialog closes, which stops any
	/// RequirementResult chain it belongs to.
	/// </summary>
	public virtual void Action(Action<bool> callback)
	{
		GenericDialog genericDialog = GenericDialog.Show(string.Empty, this.GetLongReasonString());
		genericDialog.Closed += delegate(com.torvinex.unityui.SABaseDialog obj)
		{
			callback(false);
		};
	}

	public virtual string GetShortReasonString()
	{
		return Lang.Tran(this.GetLangPrefix() + "-short", this.GetStringReplacements(), null);
	}

	public virtual string GetLongReasonString()
	{
		return Lang.Tran(this.GetLangPrefix() + "-long", this.GetStringReplacements(), null);
	}

	public virtual Dictionary<string, string> GetStringReplacements()
	{
		return null;
	}
}

/// <summary>
/// Contains a list of requirement failures, which can be empty in the case that the player can meet all of the requirements.
/// </summary>
public class RequirementResult
{
	public readonly List<RequirementFailure> Failures = new List<RequirementFailure>();

	public bool Success
	{
		get
		{
			return this.Failures.Count == 0;
		}
	}

	public void AddFailure(RequirementFailure failure)
	{
		this.Failures.Add(failure);
	}

	/// <summary>
	/// With no failures the callback gets true at once; otherwise failures are visited one at a
	/// time, each handed the iterator as its callback.
	/// </summary>
	public void Action(Action<bool> callback)
	{
		if (this.Success)
		{
			if (callback != null)
			{
				callback(true);
			}
		}
		else
		{
			// A null callback is swapped for a no-op so the chain of failure actions still runs.
			if (callback == null)
			{
				callback = delegate(bool obj)
				{
				};
			}
			// index starts at -1 so the first itterator(true) call advances it to 0. Trace with
			// two failures: failure 0 runs and reports true, then failure 1 runs and reports true,
			// index 2 reaches Count and the callback gets true. Any false along the way ends the
			// chain with callback(false), and later failures never run.
			int index = -1;
			Action<bool> itterator = null;
			itterator = delegate(bool success)
			{
				if (success)
				{
					index++;
					if (index < this.Failures.Count)
					{
						this.Failures[index].Action(itterator);
					}
					else if (callback != null)
					{
						callback(true);
					}
				}
				else if (callback != null)
				{
					callback(false);
				}
			};
			itterator(true);
		}
	}

	/// <summary>
	/// True when at least one failure is a NotEnoughResourceFailure or derives from it.
	/// </summary>
	public bool HasCostRelatedFailure
	{
		get
		{
			return this.Failures.Exists((RequirementFailure f) => f is NotEnoughResourceFailure);
		}
	}

	public static RequirementResult CreateSuccess()
	{
		return new RequirementResult();
	}
}

#region requirements

/// <summary>
/// Used to tell a user why they can't do something and how they can fix it.
/// </summary>
public class Requirements
{
	private Session session;

	public Requirements (Session session)
	{
		this.session = session;
	}

	/// <summary>
	/// Read through the session on every access, so a profile replaced on the session is seen at
	/// once.
	/// </summary>
	public virtual UserProfile Profile
	{
		get
		{
			return this.session.Profile;
		}
	}

	#region Karts

	/// <summary>
	/// Ownership and price are both checked, so a result can hold both failures; the price comes
	/// from the upgrade path entry passed in, not from the kart.
	/// </summary>
	public RequirementResult GetRequirementsToBuy(com.torvinex.orca.config.KartTemplate kart, com.torvinex.orca.config.KartUpgradePathTemplate kartUpgrade)
	{
		RequirementResult result = new RequirementResult();
		//already owned
		if (this.Profile.KartLevels.HasKart(kart.id))
		{
			result.AddFailure(new GenericRequirementFailure("AlreadyOwned"));
		}
		//soft
		this.TestSoftCurrency(kartUpgrade.softCurrencyToUpgrade, result);
		return result;
	}

	public RequirementResult GetRequirementsToUpgrade(com.torvinex.orca.config.KartUpgradePathTemplate upgrade)
	{
		RequirementResult result = new RequirementResult();
		this.TestSoftCurrency(upgrade.softCurrencyToUpgrade, result);
		return result;
	}

	#endregion

	/// <summary>
	/// Owning exactly the amount passes. When affordable and showConfirmation is set, a
	/// confirmation failure is added, so Success is false and Action must run the confirmation
	/// first.
	/// </summary>
	public RequirementResult GetRequirementsToSpend(com.torvinex.orca.config.Resource resource, bool showConfirmation = false)
	{
		RequirementResult result = new RequirementResult();
		int resourceAmount = this.Profile.Resources.GetResourceAmount(resource.type);
		if (resource.amount > resourceAmount)
		{
			result.AddFailure(new NotEnoughResourceFailure (resource));
		}
		else if (showConfirmation)
		{
			result.AddFailure(new ConfirmSpendResourceFailure (resource));
		}
		return result;
	}

	/// <summary>
	/// There are three outcomes. No upgrade in progress gives a NotUpgrading failure. An upgrade
	/// that can already complete gives an empty, successful result. Otherwise the time left is
	/// converted to a premium price through the economy config lookup and tested with confirmation
	/// always on.
	/// </summary>
	public RequirementResult GetRequirementsToSkipCurrentKartUpgrade(bool showConfirmation)
	{
		RequirementResult result = new RequirementResult();
		long nowMs = ServerTime.NowMs;
		PlayerKartLevels kartLevels = this.Profile.KartLevels;
		if (!kartLevels.IsUpgradingKart())
		{
			result.AddFailure(new GenericRequirementFailure ("NotUpgrading"));
		}
		else if (!kartLevels.CanCompleteUpgrade(nowMs))
		{
			long upgradeTimeLeftMsecs = kartLevels.GetUpgradeTimeLeftMsecs(nowMs);
			com.torvinex.orca.config.ResourceConversionLookup[] payToSkipPremiumPrices = Config.Shared.GetEconomyConfig().payToSkipPremiumPrices;
			int premiumPrice = ResourceConversions.ConvertFromMilliseconds(payToSkipPremiumPrices, upgradeTimeLeftMsecs);
			this.TestPremiumCurrency(premiumPrice, result, true);
		}
		return result;
	}

	public RequirementResult GetRequirementsForShopItem(com.torvinex.orca.config.ShopItem item)
	{
		RequirementResult result = new RequirementResult();
		// Zero costs are skipped; the premium check runs first, so its failure (shortfall or
		// confirmation) comes before any soft-currency failure in the action order.
		if (item.premiumCurrencyCost != 0)
		{
			this.TestPremiumCurrency(item.premiumCurrencyCost, result, true);
		}
		if (item.softCurrencyCost != 0)
		{
			this.TestSoftCurrency(item.softCurrencyCost, result);
		}
		return result;
	}

	#region TestCurrency

	/// <summary>
	/// Only a cost strictly greater than the balance fails, so spending the whole balance passes.
	/// </summary>
	private void TestSoftCurrency(int softCurrency, RequirementResult result)
	{
		if (softCurrency > this.Profile.Resources.GetSoft())
		{
			result.AddFailure(new NotEnoughResourceFailure (Config.Shared.GetSoftCurrency(), softCurrency));
		}
	}

	/// <summary>
	/// Adds a shortfall failure, or, if affordable and showConfirmation is set, a confirmation
	/// failure built from the premium currency and the amount.
	/// </summary>
	private void TestPremiumCurrency(int premium, RequirementResult result, bool showConfirmation)
	{
		if (premium > this.Profile.Resources.GetPremium())
		{
			result.AddFailure(new NotEnoughResourceFailure (Config.Shared.GetPremiumCurrency(), premium));
		}
		else if (showConfirmation)
		{
			com.torvinex.orca.config.Resource resource = ResourceUtils.Create(Config.Shared.GetPremiumCurrency(), premium);
			result.AddFailure(new ConfirmSpendResourceFailure (resource));
		}
	}

	#endregion TestCurrency

	public bool PassesGenericRequirement(com.torvinex.orca.config.GenericRequirement requirement)
	{
		if (this.Profile == null)
		{
			return false;
		}
		// Both flags are filled from every sub-requirement that is set; unset ones count neither
		// way. With none set, an All requirement returns true and any other returns false. E.g.
		// with one passing and one failing check, All gives false and any other type gives true.
		bool returnFalse = false; // set if ANY of the requirements fail
		bool returnTrue = false; // we return true IF ANY of the requirements pass

		if (requirement.tutorialRaceRequirement != null)
		{
			bool passes = this.PassesTutorialRequirement(requirement.tutorialRaceRequirement);
			if (!passes)
			{
				returnFalse = true;
			}
			else
			{
				returnTrue = true;
			}
		}

		if (requirement.currencyRequirement != null)
		{
			bool passes = this.PassesCurrencyRequirement(requirement.currencyRequirement);
			if (!passes)
			{
				returnFalse = true;
			}
			else
			{
				returnTrue = true;
			}
		}

		if (requirement.sessionGoalRequirement != null)
		{
			bool passes = this.PassesSessionGoalRequirement(requirement.sessionGoalRequirement);
			if (!passes)
			{
				returnFalse = true;
			}
			else
			{
				returnTrue = true;
			}
		}

		if (requirement.arenaRequirement != null)
		{
			bool passes = this.PassesArenaRequirement(requirement.arenaRequirement);
			if (!passes)
			{
				returnFalse = true;
			}
			else
			{
				returnTrue = true;
			}
		}

		// Recursion lets a nested group use its own resolve type, e.g. an any-of group inside an
		// all-of requirement.
		if (requirement.subRequirement != null)
		{
			bool passes = this.PassesGenericRequirement(requirement.subRequirement);
			if (!passes)
			{
				returnFalse = true;
			}
			else
			{
				returnTrue = true;
			}
		}

		if (requirement.featureFlagRequirement != null)
		{
			bool passes = this.PassesFeatureFlagRequirement(requirement.featureFlagRequirement);
			if (!passes)
			{
				returnFalse = true;
			}
			else
			{
				returnTrue = true;
			}
		}

		if (requirement.mapNodeRequirement != null)
		{
			bool passes = this.PassesMapNodeRequirement(requirement.mapNodeRequirement);
			if (!passes)
			{
				returnFalse = true;
			}
			else
			{
				returnTrue = true;
			}
		}

		// return logic
		if (requirement.resolveType == com.torvinex.orca.config.RequirementResolveType.All)
		{
			// return true ONLY if none of the requirements fail
			return !returnFalse;
		}
		else
		{
			// return true if one or more of the requirements pass
			return returnTrue;
		}
	}

	private bool PassesArenaRequirement(com.torvinex.orca.config.ArenaRequirement arenaRequirement)
	{
		if (this.Profile == null || this.Profile.Arena == null)
		{
			return false;
		}
		// Arenas are compared by honorLevelRequired, and a null min or max leaves that side open.
		// E.g. a current arena at 5 with min 3 and max 5 passes, while max 4 fails.
		com.torvinex.orca.config.ArenaTemplate currentArena = this.Profile.Arena.GetCurrentArena();
		if (currentArena == null)
		{
			return false;
		}
		// If both Min and max are specified, we specify that the current arena MUST be at least
		// the minimum and AT MOST the max (not JUST The max). This also means e.g. Min = max is a valid
		// configuration and means we're at exactly that arena
		if (arenaRequirement.minArena != null && currentArena.honorLevelRequired < arenaRequirement.minArena.honorLevelRequired)
		{
			return false;
		}
		if (arenaRequirement.maxArena != null && currentArena.honorLevelRequired > arenaRequirement.maxArena.honorLevelRequired)
		{
			return false;
		}
		return true;
	}

	private bool PassesFeatureFlagRequirement(com.torvinex.orca.config.FeatureFlagRequirement req)
	{
		bool serverValue = false;
		try
		{
			// feature_id must match a FeatureFlags.FeatureType name. An unknown id makes
			// Enum.Parse throw, the catch leaves serverValue false, and the check then passes only
			// when req.enabled is false.
			serverValue = FeatureFlags.IsFeatureEnabled((FeatureFlags.FeatureType)(Enum.Parse(typeof(FeatureFlags.FeatureType), req.feature_id)));
		}
		catch (Exception) {} // unrecognised feature id
		return (serverValue == req.enabled);
	}

	private bool PassesMapNodeRequirement(com.torvinex.orca.config.MapNodeRequirement req)
	{
		int nodeId = this.Profile.MapProgress.GetCurrentNodeId();
		// A nodeAtMost of zero or less means no upper bound; e.g. node 7 with nodeAtLeast 5 and
		// nodeAtMost 0 passes.
		return (nodeId >= req.nodeAtLeast) && (req.nodeAtMost <= 0 || nodeId <= req.nodeAtMost);
	}

	private bool PassesSessionGoalRequirement(com.torvinex.orca.config.SessionGoalRequirement req)
	{
		if (this.Profile == null || this.Profile.SessionGoals == null)
		{
			return false;
		}
		// The cooldown and ready-to-claim states must match the requirement exactly, true or
		// false, and progress must lie within the inclusive range.
		if (this.Profile.SessionGoals.IsSessionGoalOnCooldown() != req.currentlyOnCooldown)
		{
			return false;
		}
		if (this.Profile.SessionGoals.CanCompleteCurrentGoal(-1) != req.currentlyReadyToClaim)
		{
			return false;
		}
		int currentProgress = this.Profile.SessionGoals.GetSessionGoalProgress();
		if (currentProgress < req.currentProgressAtLeast || currentProgress > req.currentProgressAtMost)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true if the current profile passes the supplied currencyRequirement
	/// </summary>
	/// <returns><c>true</c>, if currency requirement was passed, <c>false</c> otherwise.</returns>
	/// <param name="currencyRequirement">Currency requirement.</param>
	private bool PassesCurrencyRequirement(com.torvinex.orca.config.CurrencyRequirement currencyRequirement)
	{
		if (this.Profile == null || this.Profile.Resources == null)
		{
			return false;
		}
		int soft = this.Profile.Resources.GetSoft();
		int hard = this.Profile.Resources.GetPremium();
		// Check it passes ALL of the criteria (if it's not set we don't check for it)
		bool passes = true;
		// A negative bound is not checked; e.g. softAtLeast 100 with softAtMost -1 passes a soft
		// balance of 150 when both premium bounds are negative.
		if (currencyRequirement.softAtLeast >= 0 && soft < currencyRequirement.softAtLeast)
		{
			passes = false;
		}
		if (currencyRequirement.softAtMost >= 0 && soft > currencyRequirement.softAtMost)
		{
			passes = false;
		}
		if (currencyRequirement.premiumAtLeast >= 0 && hard < currencyRequirement.premiumAtLeast)
		{
			passes = false;
		}
		if (currencyRequirement.premiumAtMost >= 0 && hard > currencyRequirement.premiumAtMost)
		{
			passes = false;
		}
		return passes;
	}

	/// <summary>
	/// Returns true if the current profile passes the specified tutorialrace requirement.
	/// </summary>
	/// <returns><c>true</c>, if tutorial requirement was passed, <c>false</c> otherwise.</returns>
	/// <param name="tutorialRaceRequirement">Tutorial race requirement.</param>
	private bool PassesTutorialRequirement(com.torvinex.orca.config.TutorialRaceRequirement tutorialRaceRequirement)
	{
		if (this.Profile == null || this.Profile.TutorialProgress == null)
		{
			return false;
		}
		int tutorialRaceIndex = this.Profile.TutorialProgress.GetTutorialRaceIndex();
		// Both bounds are inclusive and always checked, with no sentinel value for an open end.
		return (tutorialRaceIndex >= tutorialRaceRequirement.racesCompletedAtLeast && tutorialRaceIndex <= tutorialRaceRequirement.racesCompletedAtMost);
	}
}

#endregion requirements
