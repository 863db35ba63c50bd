/*
 * Tracks which karts a player owns, at what level, with which skin and tint selected, and runs the
 * timed buy or upgrade of one kart at a time. Profile data comes in through PopulateFromTO and
 * goes out through PopulateToTO, and the selected skin and tint are also mirrored to PlayerPrefs
 * per profile and kart. A purchase or upgrade starts in BuyKart or UpgradeKart, and
 * UpgradeKartInternal queues a server command. The CommandStart methods then spend currency and
 * record kartUpgradingId with its start time. CompleteBuyOrLevelUpKart queues completion once the
 * timer reaches zero, and CommandUpgradeComplete or CommandSkipBuyOrUpgrade apply the new level
 * through InternalCompleteUpgrade. A kartUpgradingId of 0 means nothing is upgrading; most upgrade
 * queries then log and return a negative code, false, null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using com.torvinex.rpc;
using UnityEngine;

public class PlayerKartLevels : PlayerComponent {
	/// <summary>
	/// Middle parts of the PlayerPrefs keys. Each key is Profile.Clide, then this prefix, then the
	/// kart id, so every profile and kart pair gets its own stored selection.
	/// </summary>
	private const string LOCAL_TINT_PREFIX = "selected_kart_tint_";
	private const string LOCAL_SKIN_PREFIX = "selected_kart_skin_";
	private uint selectedKartId;
	/// <summary>
	/// The party-mode pair is written only by MultiplayerSetKartLevel and ForceSetKartLevelForAi,
	/// and read back through GetPartyModeKartId and GetPartyModeLevel. It is separate from the
	/// owned-kart levels.
	/// </summary>
	private uint partyModeKartId;
	private int partyModeKartLevel;
	/// <summary>
	/// Id of the kart currently being bought or upgraded, or 0 when none is. Together with
	/// kartUpgradeStartTimeMsecs it drives every timer query below.
	/// </summary>
	private uint kartUpgradingId;
	private long kartUpgradeStartTimeMsecs;
	/// <summary>
	/// A kart counts as owned exactly when its id is a key here (see HasKart). Some paths, such as
	/// GetAvailableKarts and GetPurchaseableKart, additionally require level &gt; 0.
	/// </summary>
	private Dictionary<uint, KartLevelInfo> kartLevelByKartId = new Dictionary<uint, KartLevelInfo>();
	private List<uint> ownedTints = new List<uint>();
	private List<uint> ownedSkins = new List<uint>();

	public event Action<com.torvinex.orca.config.KartTemplate, int, int, float> OnUpgradeComplete;
	public event Action<com.torvinex.orca.config.KartTemplate, bool> OnUpgradeStarted;
	public event Action<com.torvinex.orca.config.KartTemplate> OnKartPurchase;
	public event Action KartsChanged;

	/// <summary>
	/// Display states returned by GetState for the garage and kart-selection panels.
	/// </summary>
	public enum State
	{
		Init,
		DisabledNotAtLevel,
		CanBuyForFirstTime,
		CanBuyForFirstTimeNoCurrency,
		Bought,
		BoughtCanUpgrade,
		MaxLevel
	}
	
	public override void PopulateFromTO(UserProfileTO dataTo)
	{
		// When the profile carries no kart data, everything up to the PlayerPrefs loop is skipped.
		// The loop then still runs over whatever entries the dictionary already holds.
		if (dataTo.karts != null)
		{
			foreach (KartLevels kl in dataTo.karts.kartLevels)
			{
				// Indexer assignment, so a duplicate kart id in the incoming list simply
				// overwrites the earlier entry rather than throwing.
				kartLevelByKartId[kl.kartId] = new KartLevelInfo
				{
					level = kl.level,
					skin = kl.selectedSkinId,
					tint = kl.selectedTintId
				};
			}
			
			selectedKartId = dataTo.karts.selectedKartId;
			
			// Zero means no kart is selected. The loop below assigns each initial-setup kart in
			// turn, so selectedKartId ends up as the last kart listed there, or stays 0 if the
			// list is empty.
			if (selectedKartId == 0)
			{
				foreach (KartTemplate kart in Config.Shared.Settings.InitialSetup.karts)
				{
					selectedKartId = kart.id;
				}
			}
			
			// Attempt to populate the upgrading kart that we've started upgrading, but only if
			// the kart still exists in the kart config.
			if (dataTo.karts.kartUpgradingId != 0)
			{
				if (Config.Shared.GetKartDatabaseById(dataTo.karts.kartUpgradingId) != null)
				{
					kartUpgradingId = dataTo.karts.kartUpgradingId;
					kartUpgradeStartTimeMsecs = dataTo.karts.kartUpgradeStartTimeMsecs;
				}
				else
				{
					Logger.ErrorCh("config", "Trying to populate an upgrading kart that no longer exists. Not setting.", dataTo.karts.kartUpgradingId);
				}
			}
			
			// ToList copies the incoming arrays into new lists, so later unlocks do not touch the
			// transfer object.
			ownedSkins = dataTo.karts.ownedSkins.ToList();
			ownedTints = dataTo.karts.ownedTints.ToList();
		}
		
		// Persistence so we don't forget when we logout what we have selected between skins.
		foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
		{
			// The default of -1 cast to uint becomes uint.MaxValue, so the check below skips karts
			// with no stored value. For example, a missing key returns -1, which becomes
			// 4294967295 and is ignored.
			uint skinId = (uint)PlayerPrefs.GetInt(Profile.Clide + LOCAL_SKIN_PREFIX + kvp.Key, -1);
			if (skinId != uint.MaxValue)
			{
				// Don't do kvp.Value.skin = skinId;, so we don't accidently set an unowned skin
				SetSelectedSkinIfPossible(Config.Shared.GetKartDatabaseById(kvp.Key), Config.Shared.GetKartSkinById(skinId));
			}
			
			uint tintId = (uint)PlayerPrefs.GetInt(Profile.Clide + LOCAL_TINT_PREFIX + kvp.Key, -1);
			if (tintId != uint.MaxValue)
			{
				// Don't do kvp.Value.tint = tintId;, so we don't accidently set an unowned tint
				SetSelectedTintIfPossible(Config.Shared.GetKartDatabaseById(kvp.Key), Config.Shared.GetKartTintById(tintId));
			}
		}
	}

	public override void PopulateToTO(UserProfileTO dataTo)
	{
		// Rebuilds the whole kart list from the dictionary on every save. The order follows
		// dictionary enumeration.
		List<KartLevels> kartLevels = new List<KartLevels>();
		foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
		{
			kartLevels.Add(new KartLevels()
			{
				kartId = kvp.Key,
				level = kvp.Value.level,
				selectedSkinId = kvp.Value.skin,
				selectedTintId = kvp.Value.tint
			});
		}

		dataTo.karts = new UserKartDataTO()
		{
			kartLevels = kartLevels.ToArray(),
			selectedKartId = selectedKartId,
			kartUpgradingId = kartUpgradingId,
			kartUpgradeStartTimeMsecs = kartUpgradeStartTimeMsecs,
			ownedSkins = ownedSkins.ToArray(),
			ownedTints = ownedTints.ToArray()
		};
		
		// Handle loading states on notification branch if play was pressed once purchase/level up started
		if (IsUpgradingKart() && GetUpgradeTimeLeftMsecs(ServerTime.NowMs) > 0)
		{
			CheckSelectedIsntUpgrading();
		}
		
		// Persistence so we don't forget when we logout what we have.
		foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
		{
			// Casting back to int stores the skin or tint id as it is. An id of 0 is therefore
			// written as 0, not as the -1 "unset" marker that PopulateFromTO skips.
			PlayerPrefs.SetInt(Profile.Clide + LOCAL_SKIN_PREFIX + kvp.Key, (int)kvp.Value.skin);
			PlayerPrefs.SetInt(Profile.Clide + LOCAL_TINT_PREFIX + kvp.Key, (int)kvp.Value.tint);
		}
	}
	
	/// <summary>
	/// Records only the party-mode kart and level. It neither adds the kart to kartLevelByKartId
	/// nor sets IsDirty.
	/// </summary>
	public void MultiplayerSetKartLevel(uint kartId, int level)
	{
		partyModeKartLevel= level;
		partyModeKartId = kartId;
	}
	
	/// <summary>
	/// Creates an entry if needed and overwrites the level with no cost, server command or IsDirty
	/// flag. It also mirrors the value into the party-mode fields.
	/// </summary>
	public void ForceSetKartLevelForAi(uint kartId, int level)
	{
		if (!kartLevelByKartId.ContainsKey(kartId))
		{
			kartLevelByKartId[kartId] = new KartLevelInfo();
		}
		kartLevelByKartId[kartId].level = level;
		partyModeKartLevel= level;
		partyModeKartId = kartId;
	}
	
	public void ForceSetKartSkinForAi(uint kartId, KartSkinTemplate skin)
	{
		if (!kartLevelByKartId.ContainsKey(kartId))
		{
			kartLevelByKartId[kartId] = new KartLevelInfo();
		}
		// A null skin stores 0, which the skin getters then look up as id 0.
		kartLevelByKartId[kartId].skin = skin == null ? 0 : skin.id;
	}
	
	public void ForceSetKartTintForAi(uint kartId, KartTintTemplate tint)
	{
		if (!kartLevelByKartId.ContainsKey(kartId))
		{
			kartLevelByKartId[kartId] = new KartLevelInfo();
		}
		kartLevelByKartId[kartId].tint = tint == null ? 0 : tint.id;
	}

	// Used in Garage & Kart Selection screens to determine which panel to show for each kart.
	public State GetState(uint kartId)
	{
		// Reads ownership and currency from the session's current profile rather than from this
		// instance's own fields and Profile.
		PlayerKartLevels pkl = Session.Instance.Profile.KartLevels;
		
		bool hasKart = pkl.HasKart(kartId);
		if (hasKart)
		{
			// We've got the kart. Now figure out the next upgrade level and show the correct state. 
			// If the player can't afford the upgrade, show the same state as for a level
			// they can't unlock. Otherwise, show a state allowing an upgrade.
			KartUpgradePathTemplate nextUpgrade = pkl.GetNextUpgradeEntry(kartId);
			if (nextUpgrade != null)
			{
				// Compares the balance directly with the upgrade cost (balance equal to cost still
				// allows the upgrade), whereas the unowned branch asks CanSpendSoft.
				if (Session.Instance.Profile.Resources.GetSoft() >= nextUpgrade.softCurrencyToUpgrade)
				{
					return State.BoughtCanUpgrade;
				}
				else
				{
					return State.Bought;
				}
			}
			else
			{
				// No next upgrade. Max level is reached.
				return State.MaxLevel;
			}
		}
		else if (pkl.IsUnlocked(kartId))
		{
			// GetSoftCurrencyCost for an unowned kart resolves to the first upgrade entry's cost,
			// which is the purchase price.
			if (Session.Instance.Profile.Resources.CanSpendSoft(pkl.GetSoftCurrencyCost(kartId)))
			{
				return State.CanBuyForFirstTime;
			}
			else
			{
				return State.CanBuyForFirstTimeNoCurrency;
			}
		}
		else
		{
			return State.DisabledNotAtLevel;
		}
	}
	
	public bool HasKart(uint kartId)
	{
		return kartLevelByKartId.ContainsKey(kartId);
	}

	/// <summary>
	/// Null means unowned. Callers use this to tell a purchase (null) from a level-up (a value).
	/// </summary>
	public int? GetLevel(uint kartId)
	{
		if (HasKart(kartId))
		{
			return kartLevelByKartId[kartId].level;
		}
		else
		{
			return null;
		}
	}
	
	public int GetLevelWithDefault(uint kartId)
	{
		int? RetValue = GetLevel(kartId);
		if (RetValue == null)
		{
			// An unowned kart reports the kart config's minimum level, or 1 when the id is not in
			// the kart database.
			return GetMinLevelForKart(kartId);
		}
		else
		{
			return RetValue.Value;
		}
	}
	
	public bool IsUpgradingKart()
	{
		return kartUpgradingId != 0;
	}

	/// <summary>
	/// Remaining time is start + duration - now, floored at 0. For example, start 1000, duration
	/// 5000 and now 4000 gives 2000; at now 7000 it gives 0. Both error paths return negative
	/// numbers, so callers must not treat every nonzero value as time left.
	/// </summary>
	public long GetUpgradeTimeLeftMsecs(long currentServerTimeMs)
	{
		if (!IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Asking for the upgrade time left when there isn't an upgrade in progress. Returning -1.", kartUpgradingId);
			return -1;
		}
		
		if (kartUpgradeStartTimeMsecs > currentServerTimeMs)
		{
			Logger.ErrorCh("config", "Asking for the upgrade time left and the start time is greater than the current time. Returning -2.", kartUpgradingId);
			return -2;
		}

		// If GetTimeToUpgrade returns -3, the sum is below now (start is already known to be no
		// later than now), so the result clamps to 0.
		return Math.Max(kartUpgradeStartTimeMsecs + GetTimeToUpgrade(kartUpgradingId) - currentServerTimeMs, 0);
	}
	
	/** get the amount of time required to upgrade a kart. if we don't have it or 
	 * one of the upgrade levels are missing it returns -3 */
	public long GetTimeToUpgrade(uint kartId)
	{
		// The duration comes from the entry the upgrading kart is moving to: the next level if it
		// is owned, the first level if it is being bought.
		KartUpgradePathTemplate entry = GetFirstOrNextEntry(kartId);
		if (entry == null)
		{
			Logger.ErrorCh("config", "Asking for the upgrade time and we cannot find the first or next upgrade entry. Returning -3.", kartUpgradingId);
			return -3;
		}
		return entry.timeToUpgradeMsecs;
	}
	
	public string GetWhichKartUpgradingText()
	{
		if (!IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Asking for which kart we are upgrading to which level but there isn't one. Returning empty string.");
			return string.Empty;
		}
		
		KartTemplate kart = GetCurrentUpgradingKart();
		if (kart != null)
		{
			// This is the level being upgraded to, not the current one.
			int level = GetCurrentUpgradingKartToLevel();
			return Lang.Tran("kart-name-upgrading",
			                 new Dictionary<string, string>{
				{ "kartName", Lang.Tran(kart.name) },
				{ "level", level.ToString() }
			}, "[kartName] upgrading to level [level]");
		}
		
		Logger.ErrorCh("config", "Asking for which kart we are upgrading to which level but there isn't one. Returning empty string.");
		return string.Empty;
	}
	
	public string GetUpgradeTimeString(uint kartId)
	{
		return CreateTimeDisplay(GetTimeToUpgrade(kartId), true);
	}
	
	public string GetCurrentUpgradeTimeString(long currentServerTimeMs)
	{
		return CreateTimeDisplay(GetUpgradeTimeLeftMsecs(currentServerTimeMs), false);
	}
	
	private string CreateTimeDisplay(long milliseconds, bool cutoffSeconds)
	{
		// Only exactly zero gives an empty string. Negative error codes from the time queries
		// still go through TimeSpan and get formatted.
		if (milliseconds == 0) {
			return string.Empty;
		}
		
		TimeSpan ts = TimeSpan.FromMilliseconds(milliseconds);

		return Lang.Tran("time-to-complete", new Dictionary<string, string>() {
			{"time", DateUtils.CreateFriendlyTimeSpanString(ts, string.Empty, cutoffSeconds)}
		}, "Time to complete: [time]");
	}

	public bool CanCompleteUpgrade(long currentServerTimeMs)
	{
		if (!IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Asking if you can complete an upgrade when there isn't an upgrade in progress.");
			return false;
		}
		
		// True only once GetUpgradeTimeLeftMsecs has clamped to zero. The -2 clock-skew result
		// never counts as complete.
		return GetUpgradeTimeLeftMsecs(currentServerTimeMs) == 0;
	}
	
#region Standardised Single Kart Functions
	
	/// <summary>
	/// Falls back to 1 when the kart id is missing from the database. This keeps
	/// GetLevelWithDefault usable for unknown ids.
	/// </summary>
	private int GetMinLevelForKart(uint kartId)
	{
		KartTemplate kt = Config.Shared.GetKartDatabaseById(kartId);
		if (kt != null) {
			return OrcaConfigUtils.GetMinLevel(kt);
		} else {
			return 1;
		}
	}
	
	/// <summary>
	/// Chooses the target entry of a pending change. An owned kart gets the entry one level above
	/// its current one, or null at max level. An unowned kart gets the entry at the config's
	/// minimum level. Because the result depends on the stored level, it must be read before
	/// InternalSetLevel changes that level.
	/// </summary>
	private KartUpgradePathTemplate GetFirstOrNextEntry(uint kartId)
	{
		KartUpgradePathTemplate currentEntry = GetCurrentUpgradeEntry(kartId);
		if (currentEntry != null)
		{
			// Trying to upgrade
			KartUpgradePathTemplate nextEntry = GetNextUpgradeEntry(kartId);
			if (nextEntry != null)
			{
				return nextEntry;
			}
			else
			{
				return null;
			}
		}
		else
		{
			// Trying to buy
			KartUpgradePathTemplate firstEntry = GetFirstUpgradeEntry(kartId);
			if (firstEntry != null)
			{
				return firstEntry;    
			}
			else
			{
				Logger.ErrorCh("config", "Trying to buy but there's no first level. Aborting.");
				return null;
			}
		}
	}
	
	public bool IsUnlocked(uint kartId)
	{
		KartTemplate kt = Config.Shared.GetKartDatabaseById(kartId);
		// A kart missing from the database is never unlocked.
		return kt != null && ProgressionUtils.MeetsRequirement(kt, Profile);
	}
	
	/// <summary>
	/// For an owned kart below max this is the next level's cost. For an unowned kart the fallback
	/// looks up the path at the minimum level, which is the purchase price. For an owned kart at
	/// max level, the fallback returns the cost of its current level's entry.
	/// </summary>
	public int GetSoftCurrencyCost(uint kartId)
	{
		// Try to find the next entry first
		KartUpgradePathTemplate nextUpgrade = GetNextUpgradeEntry(kartId);
		if (nextUpgrade != null) {
			return nextUpgrade.softCurrencyToUpgrade;
		}
		
		// If it couldn't find the next upgrade entry, try the first entry
		KartUpgradePathTemplate firstUpgrade = OrcaConfigUtils.GetUpgradePathForLevel(Config.Shared.GetKartDatabaseById(kartId), GetLevelWithDefault(kartId));
		if (firstUpgrade != null) {
			return firstUpgrade.softCurrencyToUpgrade;
		}
		
		// If not, we really have a problem
		Logger.Error("Couldn't find first upgrade level to get cost for.");
		// A -1 cost reaches callers such as CanSpendSoft in GetState unchanged.
		return -1;
	}
	
	public void BuyKart(uint kartId)
	{
		if (HasKart(kartId))
		{
			Logger.Error("Trying to buy a kart that you already own");
			return;
		}
		
		// A missing first entry just skips the queueing step.
		KartUpgradePathTemplate entry = GetFirstUpgradeEntry(kartId);
		if (entry != null)
		{
			UpgradeKartInternal(kartId, entry);
		}
		
		// This fires once the ownership check passes, whether or not an entry was found and a
		// command was actually queued.
		if (OnKartPurchase != null)
		{
			OnKartPurchase(Config.Shared.GetKartDatabaseById(kartId));
		}
	}
	
	public void UpgradeKart(uint kartId)
	{
		// Try to find the next level to upgrade to
		KartUpgradePathTemplate entry = GetNextUpgradeEntry(kartId);
		if (entry == null)
		{
			Logger.Error("Trying to upgrade a kart when it's on the final upgrade level");
			return;
		}
		
		UpgradeKartInternal(kartId, entry);
	}
	
	/// <summary>
	/// Validates and queues only. No currency is spent and no local state changes here.
	/// </summary>
	private void UpgradeKartInternal(uint kartId, KartUpgradePathTemplate entry)
	{
		int? currentLevel = GetLevel(kartId);
		// The entry must be exactly one level above the owned level. For example, owned level 3
		// needs entry.level 4; any other value logs and aborts. Unowned karts skip this check.
		if (currentLevel != null && currentLevel.Value + 1 != entry.level)
		{
			Logger.Error("Trying to upgrade a kark to the wrong level. Current: " + currentLevel.Value + ", upgrade level: " + entry.level);
			return;
		}
		
		PlayerResources resources = Profile.Resources;
		if (!resources.CanSpendSoft(entry.softCurrencyToUpgrade))
		{
			Logger.Error("You don't have enough soft currency for this kart: " + entry.softCurrencyToUpgrade);
			return;
		}
		
		// A null current level means a purchase, so a BuyKartCommand is queued. Otherwise a
		// KartLevelUpCommand is queued, carrying the current level.
		if (currentLevel == null)
		{
			Session.Instance.Comms.GameService.Queue(new BuyKartCommand(Session.Instance.Profile, Config.Shared.GetKartDatabaseById(kartId), entry, ServerTime.NowMs));
		}
		else
		{
			Session.Instance.Comms.GameService.Queue(new KartLevelUpCommand(Session.Instance.Profile, Config.Shared.GetKartDatabaseById(kartId), currentLevel.Value, entry, ServerTime.NowMs));
		}
	}
	
	// The Start command in the Server Command Chain
	public void CommandStartLevelUpKart(uint kartId, KartUpgradePathTemplate toLevel, long currentServerTimeMs)
	{
		// Only one kart may be in progress at a time, because kartUpgradingId and its start time
		// hold a single upgrade.
		if (IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Trying to level up a kart when there is already one upgrading. Aborting.");
			return;
		}
		
		// A level-up requires an existing upgrade-path entry for the owned level, which also means
		// the kart must already be owned.
		KartUpgradePathTemplate current = GetCurrentUpgradeEntry(kartId);
		if (current == null)
		{
			Logger.ErrorCh("config", "Trying to level up a kart when there isn't a current level. Aborting.");
			return;
		}
		
		// Currency is spent before the upgrade state is set. Later aborts in this path are not
		// possible, since only instant completion follows.
		Profile.Resources.SpendSoft(toLevel.softCurrencyToUpgrade);
		
		kartUpgradingId = kartId;
		kartUpgradeStartTimeMsecs = currentServerTimeMs;
		IsDirty = true;
		
		// Just because it's a level up command and the treadmill level doesn't have xp requirements
		// to upgrade, we can still check it straight way
		bool complete = CheckInstantUpgrade(currentServerTimeMs);
		if (!complete)
		{
			CheckSelectedIsntUpgrading();
		}
	}
	
	// The Start command in the Server Command Chain
	public void CommandStartBuyKart(uint kartId, KartUpgradePathTemplate toLevel, long currentServerTimeMs)
	{
		if (IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Trying to buy a kart when there is already one upgrading. Aborting.");
			return;
		}
		
		// Buying requires that the kart has no current entry, i.e. that it is unowned.
		KartUpgradePathTemplate current = GetCurrentUpgradeEntry(kartId);
		if (current != null)
		{
			Logger.ErrorCh("config", "Trying to buy a kart when there's already a level for it. Aborting.");
			return;
		}
		
		// The first entry is only checked for existence. The amount spent below comes from the
		// toLevel argument.
		KartUpgradePathTemplate firstLevel = GetFirstUpgradeEntry(kartId);
		if (firstLevel == null)
		{
			Logger.ErrorCh("config", "Trying to buy a kart and there's no first level for it. Aborting.");
			return;
		}
		
		Profile.Resources.SpendSoft(toLevel.softCurrencyToUpgrade);
		
		kartUpgradingId = kartId;
		kartUpgradeStartTimeMsecs = currentServerTimeMs;
		IsDirty = true;
		
		// Just because it's a buy command and the treadmill level doesn't have xp requirements
		// to upgrade, we can still check it straight way
		bool complete = CheckInstantUpgrade(currentServerTimeMs);
		if (!complete)
		{
			CheckSelectedIsntUpgrading();
		}
	}
	
	// The Complete command in the Server Command Chain
	public void CommandUpgradeComplete(uint kartId, long timeNow)
	{
		// Ignores completions for any kart other than the one recorded as upgrading, including
		// when nothing is upgrading and kartUpgradingId is 0.
		if (kartUpgradingId != kartId)
		{
			Logger.ErrorCh("config", "Got a response from the KartUpgradeCompleteCommand but it's not the kart we're upgrading. Aborting.", kartUpgradingId, kartId);
			return;
		}
		
		InternalCompleteUpgrade();
	}

	// This method returns true if the upgrade has been completed (on instant upgrades) and
	// returns false is there is a delay in the upgrade. This is used to determine whether
	// we show the decorative kart flying though the air or not after the treadmill upgrade.
	private bool CheckInstantUpgrade(long currentServerTimeMs)
	{
		bool complete = false;
		// A duration of 0 counts as instant. The -3 lookup failure does not equal 0, so it is
		// treated as a delayed upgrade.
		if (GetTimeToUpgrade(kartUpgradingId) == 0)
		{
			complete = true;
			// This queues the completion command. The level itself changes later, when the server
			// chain calls CommandUpgradeComplete.
			CompleteBuyOrLevelUpKart(currentServerTimeMs);
		}
		
		if (OnUpgradeStarted != null)
		{
			// Listeners get the upgrading kart and false for a timed upgrade, or null and true for
			// an instant one.
			OnUpgradeStarted(!complete ? GetCurrentUpgradingKart() : null, complete);
		}
		
		return complete;
	}
	
	/// <summary>
	/// Stops the kart being upgraded from staying selected. The replacement is the first other kart
	/// in dictionary order that has level &gt; 0. If none exists, the selection is left unchanged
	/// and an error is logged.
	/// </summary>
	private void CheckSelectedIsntUpgrading()
	{
		if (IsUpgradingKart() && this.selectedKartId == this.kartUpgradingId)
		{
			foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
			{
				if (!kvp.Key.Equals(this.selectedKartId) && kvp.Value.level > 0 && kvp.Key != kartUpgradingId)
				{
					this.selectedKartId = kvp.Key;
					return;
				}
			}
			
			Logger.ErrorCh("config", "We have the kart selected that we chose to upgrade but couldn't find another one to be selected. Aborting."); 
		}
	}
	
	/// <summary>
	/// Converts the remaining milliseconds into premium currency using the economy's pay-to-skip
	/// table. A negative error code from the time query is passed to the conversion as it is.
	/// </summary>
	public com.torvinex.orca.config.Resource GetCostToSkip(long currentServerTimeMs)
	{
		long timePlayerHasToWait = GetUpgradeTimeLeftMsecs(currentServerTimeMs);
		com.torvinex.orca.config.ResourceConversionLookup[] conversionLookup = Config.Shared.GetEconomyConfig().payToSkipPremiumPrices;
		
		int costToSkip = ResourceConversions.ConvertFromMilliseconds(conversionLookup, timePlayerHasToWait);
		return ResourceUtils.Create(Config.Shared.GetPremiumCurrency(), costToSkip);
	}
	
	/// <summary>
	/// Spends the given cost, then applies the level immediately, without checking the timer or
	/// which kart is upgrading.
	/// </summary>
	public void CommandSkipBuyOrUpgrade(Resource skipCost)
	{
		Session.Instance.Profile.Resources.Spend(skipCost);
		
		InternalCompleteUpgrade();
	}	

	/// <summary>
	/// Only queues the completion request and notifies KartsChanged. kartUpgradingId stays set
	/// until InternalCompleteUpgrade runs.
	/// </summary>
	public void CompleteBuyOrLevelUpKart(long currentServerTimeMs)
	{
		if (!IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Trying to complete upgrading a kart but there isn't one upgrading. Aborting.");
			return;
		}
		if (!CanCompleteUpgrade(currentServerTimeMs))
		{
			Logger.ErrorCh("config", "Trying to complete upgrading a kart but it isn't time to complete it yet. Aborting.");
			return;
		}

		// Start the Server Response Command Chain
		com.torvinex.rpc.IAuditCommand cmd = new KartUpgradeCompleteCommand(
			Session.Instance.Profile,
			GetCurrentUpgradingKart(),
			GetFirstOrNextEntry(kartUpgradingId),
			GetLevelWithDefault(kartUpgradingId),
			kartUpgradeStartTimeMsecs,
			ServerTime.NowMs);
		Session.Instance.Comms.GameService.Queue(cmd);
	
		TriggerKartsChanged();
	}
	
	private void InternalCompleteUpgrade()
	{
		// Captured because kartUpgradingId is cleared before OnUpgradeComplete fires.
		uint oldKartId = kartUpgradingId;
		// Take a snapshot of the user's level and xp amount before the upgrade as we need to show the progress animation
		// in the HUD and we need to show the starting position for the animation. Because we need to wait for the server
		// to call us back, and we don't want to sleep the main stream while this happens, we take a snapshot of the values
		// at this point so we can send back the snapshot values for the animation to work correctly.
		int oldLevel = Profile.XpLevel.GetLevel();
		float oldXpAsProportion = Profile.XpLevel.GetXpAsProportionOfNextLevel();
		
		// Just set it 
		KartUpgradePathTemplate nextLevel = GetFirstOrNextEntry(kartUpgradingId);
		if (nextLevel == null) {
			Logger.ErrorCh("config", "Trying to internally complete a kart upgrade but there's no next level.");
			return;
		}
		
		// InternalSetLevel creates the entry for a newly bought kart, so from here on the kart
		// counts as owned.
		InternalSetLevel(kartUpgradingId, nextLevel.level);
		
		Profile.Resources.AddXp(nextLevel.xpReward);
		
		// Cleared after the level and XP are applied. Listeners to KartsChanged, raised inside
		// InternalSetLevel, therefore still see the upgrade as in progress.
		kartUpgradingId = 0;
		
		// Apply garage level reward upon kart purchase / upgrade if not in honor progression mode
		int garageLevel = Profile.GarageLevel.GetGarageLevel();
		// The garage reward is looked up by the current garage level and is granted only when
		// honor-based progression is off. It adds XP, premium, soft currency and gacha boxes.
		if (!FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression)) {
			GarageLevelRewardTemplate gachaReward = Config.Shared.GetGarageLevelRewardById((uint)garageLevel);
			if (gachaReward != null) {
				Profile.Resources.AddXp(gachaReward.xpReward);
				Profile.Resources.AddPremium(gachaReward.premiumReward);
				Profile.Resources.AddSoft(gachaReward.softReward);
				Profile.Inventory.AddNewGachaBoxes(gachaReward.gachaBoxReward);
			}
		}

		// Notify delegates that an upgrade has completed
		if (OnUpgradeComplete != null)
		{
			OnUpgradeComplete(Config.Shared.GetKartDatabaseById(oldKartId), nextLevel.level, oldLevel, oldXpAsProportion);
		}
		
		// Post analytics event if we have a player watching for it
		HandleTutorialUpgradeAnalytics(nextLevel.level);
	}
	
	private void HandleTutorialUpgradeAnalytics(int level)
	{
		// Post analytics event if we have a player watching for it
		if (Session.HasProfile)
		{
			PlayerTutorialProgress tutorialProgress = Session.Instance.Profile.TutorialProgress;
			if (tutorialProgress != null && tutorialProgress.IsOnRailsForUpgradingKart())
			{
				// Only levels 2 and 3 map to tutorial phases. Other levels post nothing.
				if (level == 2)
				{
					OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.FirstUpgradeGarageComplete);
				}
				else if (level == 3)
				{
					OrcaAnalytics.TrackTutorialEvent(OrcaTutorialEvents.Phase.SecondUpgradeGarageComplete);
				}
			}
		}
	}
	
	/// <summary>
	/// Shared by upgrade completion and reward grants. It marks the profile dirty and raises
	/// KartsChanged on every call.
	/// </summary>
	private void InternalSetLevel(uint kartId, int level)
	{
		if (!kartLevelByKartId.ContainsKey(kartId))
		{
			kartLevelByKartId[kartId] = new KartLevelInfo();
		}
		kartLevelByKartId[kartId].level = level;
		IsDirty = true;
		
		TriggerKartsChanged();
	}
	
	private void TriggerKartsChanged()
	{
		if (KartsChanged != null)
		{
			KartsChanged();
		}
	}
	
	/// <summary>
	/// Null for an unowned kart, and also whenever the config has no path entry for the stored
	/// level.
	/// </summary>
	public KartUpgradePathTemplate GetCurrentUpgradeEntry(uint kartId)
	{
		int? level = GetLevel(kartId);
		
		if (level != null)
		{
			return OrcaConfigUtils.GetUpgradePathForLevel(Config.Shared.GetKartDatabaseById(kartId), level.Value);
		}
		return null;
	}
	
	public KartUpgradePathTemplate GetNextUpgradeEntry(uint kartId)
	{
		int? level = GetLevel(kartId);
		
		if (level != null)
		{
			// Null at max level, because no entry exists for level + 1. Callers use that null as
			// the max-level signal.
			return OrcaConfigUtils.GetUpgradePathForLevel(Config.Shared.GetKartDatabaseById(kartId), level.Value + 1);
		}
		return null;
	}
	
	public KartUpgradePathTemplate GetFirstUpgradeEntry(uint kartId)
	{
		KartTemplate kart = Config.Shared.GetKartDatabaseById(kartId);
		if (kart != null)
		{
			// The minimum level from config is the level a purchase starts at, so this entry holds
			// the purchase cost and duration.
			int minLevel = OrcaConfigUtils.GetMinLevel(kart);
			return OrcaConfigUtils.GetUpgradePathForLevel(kart, minLevel);
		}
		
		return null;
	}
	
#endregion
	
	public KartLoadoutData GetAvailableKarts()
	{
		KartLoadoutData loadoutData = new KartLoadoutData();
		// The first pass adds only the selected kart, so it always comes first in the loadout,
		// even when it is upgrading.
		foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
		{
			uint key = kvp.Key;
			if (key.Equals(this.selectedKartId))
			{
				loadoutData.AddKart(Config.Shared.GetKartDatabaseById(kvp.Key), kvp.Value.level, kvp.Value.skin, kvp.Value.tint);
			}
		}

		foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
		{
			// The second pass adds every other kart with level > 0 that is not the one being
			// upgraded.
			if (!kvp.Key.Equals(this.selectedKartId) && kvp.Value.level > 0 && kvp.Key != kartUpgradingId)
			{
				loadoutData.AddKart(Config.Shared.GetKartDatabaseById(kvp.Key), kvp.Value.level, kvp.Value.skin, kvp.Value.tint);
			}
		}
		
		loadoutData.SetSelectedKart(GetSelectedKartId());
		return loadoutData;
	}
	
	public KartLoadoutData GetAvailableKartsMeetingRequirements(DailyChallengeKartRequirement[] requirements)
	{
		// Find every kart that meets the requirements, and add it to the available karts data
		KartLoadoutData loadoutData = new KartLoadoutData();
		uint? initialSelectedKartId = null;
		
		foreach(DailyChallengeKartRequirement req in requirements)
		{
			if(req.kart_id == null)
				continue;
			
			uint kartId = req.kart_id.Value;
			
			KartLevelInfo kartInfo;
			// A kart qualifies when it is owned, at least at the required level, and not
			// upgrading. Requirements without a kart id are skipped.
			if(kartLevelByKartId.TryGetValue(kartId, out kartInfo) && kartInfo.level >= req.level && kartId != kartUpgradingId)
			{
				if(initialSelectedKartId == null)
					initialSelectedKartId = req.kart_id.Value;
				loadoutData.AddKart(Config.Shared.GetKartDatabaseById(kartId), kartInfo.level, kartInfo.skin, kartInfo.tint);
			}
		}
		
		// Always select the first kart that meets the requirements
		if(initialSelectedKartId.HasValue)
			this.selectedKartId = initialSelectedKartId.Value;

		loadoutData.SetSelectedKart(GetSelectedKartId());
		return loadoutData;
	}

	public Dictionary<uint, KartLevelInfo> GetAllKartInfos()
	{
		// Returns the live dictionary, so any change a caller makes alters this component's state.
		return this.kartLevelByKartId;
	}

	public void SetSelectedKart(uint kart)
	{
		this.selectedKartId = kart;
		IsDirty = true;
	}

	public uint GetSelectedKartId()
	{
		return this.selectedKartId;
	}
	
	public uint GetPartyModeKartId()
	{
		return partyModeKartId;
	}
	
	public int GetPartyModeLevel()
	{
		return partyModeKartLevel;
	}
	
	/// <summary>
	/// Returns the target level of the first kart, in dictionary order, whose next upgrade the
	/// player can afford. Returns -1 when none qualifies.
	/// </summary>
	public int GetUpgradeableKartLevel()
	{
		foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
		{
			KartUpgradePathTemplate nextUpgrade = GetNextUpgradeEntry(kvp.Key);
			if (nextUpgrade != null && Profile.Resources.CanSpendSoft(nextUpgrade.softCurrencyToUpgrade))
			{
				return nextUpgrade.level;
			}
		}
		return -1;
	}
	
	public uint GetPurchaseableKart()
	{
		// Scans the kart database in config order and returns the first visible, unlocked kart
		// that is not held at level > 0 and whose buy requirements pass. 0 means none was found.
		foreach (KartTemplate kt in Config.Shared.KartDatabase)
		{
			if (ProgressionUtils.MeetsRequirement(kt, Profile) && kt.visible)
			{
				bool unowned = true;
				foreach (KeyValuePair<uint, KartLevelInfo> kvp in kartLevelByKartId)
				{
					if(kvp.Key == kt.id && kvp.Value.level > 0)
					{
						unowned = false;
					}
				}
			
				if(unowned)
				{
					KartUpgradePathTemplate upgradePath = GetFirstUpgradeEntry(kt.id);
					if(upgradePath != null)
					{
						RequirementResult result = Session.Instance.Requirements.GetRequirementsToBuy(kt, upgradePath);
						if(result.Success)
						{
							return kt.id;
						}
					}
				}
			}
		}
		
		return 0;
	}

	public KartTemplate GetCurrentUpgradingKart()
	{
		if (!IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Asking for the current kart upgrading but there isn't one. Returning null.");
			return null;
		}
		
		return Config.Shared.GetKartDatabaseById(kartUpgradingId);
	}
	
	public int GetCurrentUpgradingKartToLevel()
	{
		if (!IsUpgradingKart())
		{
			Logger.ErrorCh("config", "Asking for the current kart upgrading level but there isn't one upgrading. Returning -1.");
			return -1;
		}
		
		KartUpgradePathTemplate upgradeEntry = GetFirstOrNextEntry(kartUpgradingId);
		if (upgradeEntry != null)
		{
			return upgradeEntry.level;
		}
	
		Logger.ErrorCh("config", "Asking for the current kart upgrading level but there is none to return. Returning -2.");
		return -2;
	}
	
	public void DebugGiveEveryKart(int level)
	{
		foreach (KartTemplate kt in Config.Shared.KartDatabase)
		{
			// Never lowers a level. For example, an owned level 5 with level 3 requested stays at
			// 5. IsDirty and KartsChanged are not touched.
			int oldLevel = kartLevelByKartId.ContainsKey(kt.id) ? kartLevelByKartId[kt.id].level : 0;
			
			if (!kartLevelByKartId.ContainsKey(kt.id))
			{
				kartLevelByKartId[kt.id] = new KartLevelInfo();
			}
			
			kartLevelByKartId[kt.id].level = Mathf.Max(oldLevel, level);
		}
	}
	
	public void UnlockSkin(uint kartSkinId)
	{
		// Duplicates are prevented by the Contains check below. Unlike UnlockTint, this does not
		// raise KartsChanged.
		if (ownedSkins == null) ownedSkins = new List<uint>();
		
		// Sanity check that it exists
		KartSkinTemplate template = Config.Shared.GetKartSkinById(kartSkinId);
		if (template == null) {
			Logger.ErrorCh("config", "No kart skin exists with id " + kartSkinId);
			return;
		}
		
		if (!ownedSkins.Contains(kartSkinId)) ownedSkins.Add(kartSkinId);
	}
	
	public void UnlockTint(uint kartTintId)
	{
		if (ownedTints == null) ownedTints = new List<uint>();
		
		// Sanity check that it exists
		KartTintTemplate template = Config.Shared.GetKartTintById(kartTintId);
		if (template == null) {
			Logger.ErrorCh("config", "No kart tint exists with id " + kartTintId);
			return;
		}
		// KartsChanged fires only when the tint is newly added.
		if (!ownedTints.Contains(kartTintId)) {
			ownedTints.Add(kartTintId);
			TriggerKartsChanged();
		}
	}
	
	public bool OwnsKartSkin(KartSkinTemplate skin)
	{
		// A null skin counts as owned, so clearing back to the default skin is always allowed.
		return skin == null || (ownedSkins != null && ownedSkins.Contains(skin.id));
	}
	
	public void SetSelectedSkinIfPossible(KartTemplate kart, KartSkinTemplate skin)
	{
		// Only karts that have an entry can take a selection. An unowned skin is silently ignored,
		// which is why PopulateFromTO routes stored ids through here.
		if (kart == null || !kartLevelByKartId.ContainsKey(kart.id)) return;
		KartLevelInfo kartInfo = kartLevelByKartId[kart.id];
		if (kartInfo == null || !OwnsKartSkin(skin)) return;
		
	    if (skin == null)
        {
			kartInfo.skin = 0;
			IsDirty = true;
		}
		else
        {
			kartInfo.skin = skin.id;
			// Each successful selection of a real skin increments its tutorial flag count.
			TutorialUtils.IncFlagCount(skin.GetTutorialFlagString());
			IsDirty = true;
		}
	}
	
	public KartSkinTemplate GetSelectedSkin(KartTemplate kart)
	{
		if (kart == null || !kartLevelByKartId.ContainsKey(kart.id)) return null;
		KartLevelInfo kartInfo = kartLevelByKartId[kart.id];
		if (kartInfo == null) return null;
		// Looks up the stored id, which is 0 after a cleared selection.
		return Config.Shared.GetKartSkinById(kartInfo.skin);
	}
	
	public bool OwnsKartTint(KartTintTemplate tint)
	{
		return tint == null || (ownedTints != null && ownedTints.Contains(tint.id));
	}
	
	/// <summary>
	/// Mirrors SetSelectedSkinIfPossible but returns whether the selection was applied. False means
	/// the kart is unowned or the tint is not owned.
	/// </summary>
	public bool SetSelectedTintIfPossible(KartTemplate kart, KartTintTemplate tint)
	{
		if (kart == null || !kartLevelByKartId.ContainsKey(kart.id)) return false;
		KartLevelInfo kartInfo = kartLevelByKartId[kart.id];
		if (kartInfo == null || !OwnsKartTint(tint)) return false;
		
		if (tint == null)
		{
			kartInfo.tint = 0;
			IsDirty = true;
		}
		else
		{
			kartInfo.tint = tint.id;
			TutorialUtils.IncFlagCount(tint.GetTutorialFlagString());
			IsDirty = true;
		}
		return true;
	}
	
	public KartTintTemplate GetSelectedTint(KartTemplate kart)
	{
		if (kart == null || !kartLevelByKartId.ContainsKey(kart.id)) return null;
		KartLevelInfo kartInfo = kartLevelByKartId[kart.id];
		if (kartInfo == null) return null;
		return Config.Shared.GetKartTintById(kartInfo.tint);
	}
	
	/// <summary>
	/// Reports the selected kart's tint, or 0 when the selected kart has no entry.
	/// </summary>
	public uint GetCurrentTintId()
	{
		if (kartLevelByKartId.ContainsKey(selectedKartId))
		{
			KartLevelInfo kartInfo = kartLevelByKartId[selectedKartId];
			if (kartInfo != null) return kartInfo.tint;
		}
		return 0;
	}
	
	public uint GetCurrentSkinId()
	{
		if (kartLevelByKartId.ContainsKey(selectedKartId))
		{
			KartLevelInfo kartInfo = kartLevelByKartId[selectedKartId];
			if (kartInfo != null) return kartInfo.skin;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Grants the kart at its first upgrade level with no currency or server command. Already-owned
	/// karts and karts without a first entry are left alone.
	/// </summary>
	public void AddRewardKart(KartTemplate kart)
	{
		if (kart != null && !HasKart(kart.id)) {
			// Just get the first upgrade entry
			KartUpgradePathTemplate upgradeEntry = GetFirstUpgradeEntry(kart.id);
			if (upgradeEntry != null) {
				InternalSetLevel(kart.id, upgradeEntry.level);
			}
		}
	}
}
