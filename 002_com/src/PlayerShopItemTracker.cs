/*
 * Tracks cooldowns for time-locked shop items and how many video extras the player has claimed
 * during each cooldown. ItemClaimed checks an item and its availability. StartClaimItem then
 * checks requirements and queues a buy command when a profile session exists, or claims locally
 * otherwise. ClaimItemNow, also reached through CommandCompleteClaimItem, updates the tracker,
 * charges both currencies and grants the gacha box. Only each item's start time and video counter
 * are persisted; the shop item itself is looked up again from config on load. Times are
 * millisecond values supplied by the caller.
 */
using UnityEngine;
using System.Collections;
using System;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using System.Collections.Generic;

public class PlayerShopItemTracker : PlayerComponent
{
	/// <summary>
	/// A struct, copied by value: ClaimItemNow must write the changed copy back into the dictionary
	/// for it to stick.
	/// </summary>
	private struct ShopItemTrackerEntryData
	{
		public ShopItem shopItem;
		public long timeStartedMsecs;
		public int claimedVideoExtraCounter;
	}
	
	/// <summary>
	/// Keyed by shop item id. An item absent here has no running cooldown and counts as available.
	/// </summary>
	Dictionary<uint, ShopItemTrackerEntryData> itemLookup = new Dictionary<uint, ShopItemTrackerEntryData>();
	
	public override void PopulateFromTO(UserProfileTO dataTo)
	{
		// We can always fetch shop items items from config, we just need the time they were claimed
		if (dataTo.shopItemTracker != null && dataTo.shopItemTracker.trackedItems != null)
		{
			// Entries whose id is no longer in config are logged and dropped, so they are not
			// written back on the next save.
			foreach (ShopItemTrackerEntry tracker in dataTo.shopItemTracker.trackedItems)
			{
				ShopItem shopItem = Config.Shared.GetShopItemById(tracker.shopItemId);
				
				if (shopItem == null)
				{
					Logger.ErrorCh("config", ErrorCodes.Config, "Couldn't find shop item with id: " + tracker.shopItemId + ". Aborting.");
				}
				else
				{
					itemLookup[tracker.shopItemId] = new ShopItemTrackerEntryData()
					{
						shopItem = shopItem,
						timeStartedMsecs = tracker.timeStartedMsecs,
						claimedVideoExtraCounter = tracker.claimedVideoExtraCounter
					};
				}
			}
		}
	}
	
	public override void PopulateToTO(UserProfileTO dataTo)
	{
		dataTo.shopItemTracker = new ShopItemTrackerTO();
		
		List<ShopItemTrackerEntry> entries = new List<ShopItemTrackerEntry>();
		
		if (itemLookup != null)
		{
			foreach (KeyValuePair<uint, ShopItemTrackerEntryData> pair in itemLookup)
			{
				entries.Add(new ShopItemTrackerEntry()
				{
					shopItemId = pair.Key,
					timeStartedMsecs = pair.Value.timeStartedMsecs,
					claimedVideoExtraCounter = pair.Value.claimedVideoExtraCounter
				});
			}
		}
		
		dataTo.shopItemTracker.trackedItems = entries.ToArray();
	}
	
	// Extremely important method, called from the shopscreen to determine if, and to what extent it should show an item as claimable
	public bool IsItemAvailable(uint shopItemId, long timeNow)
	{
		// Untracked items are available; tracked ones only once the cooldown has strictly passed.
		// Example: started at 1000 with cooldown 5000, the item is available at 6001 but not at
		// 6000.
		if (itemLookup == null)
		{
			return false;
		}
		
		ShopItemTrackerEntryData tracked;
		
		if (!itemLookup.TryGetValue(shopItemId, out tracked))
		{
			return true;
		}
		
		return timeNow > tracked.timeStartedMsecs + tracked.shopItem.availableAgainAfterMsecs;
	}
	
	// Extra method used for showing/hiding video extra buttons in the shop
	public bool IsVideoExtraAvailable(uint shopItemId, long timeNow)
	{
		// Video extras are offered only during a cooldown and while the claimed count is below the
		// item's videoExtraAmount.
		return !IsItemAvailable(shopItemId, timeNow) && VideoExtraAvailable(shopItemId);
	}
	
	// Marks the item specified as claimed, starting a cooldown timer, typically when finalizing the shop purchase through OK button
	public void ItemClaimed(uint shopItemId, long timeNow, bool throughVideoExtra)
	{
		ShopItem shopItem = Config.Shared.GetShopItemById(shopItemId);
		
		if (shopItem == null)
		{
			Logger.ErrorCh("config", ErrorCodes.Config, "Tried to claim shop item but couldn't find it with id: " + shopItemId + ". Aborting.");
			return;
		}
		
		if (!ContainsContents(shopItem))
		{
			Logger.ErrorCh("config", ErrorCodes.Config, "Shop item doesn't contain anything to give, with id: " + shopItemId + ". Aborting.");
			return;
		}
		
		// Time-locked items need the matching mode: a regular buy only when available, a
		// video-extra buy only during the cooldown with extras left. Any other combination is
		// logged and refused.
		if (shopItem.availableAgainAfterMsecs > 0) // Time-locked
		{
			bool available = IsItemAvailable(shopItemId, timeNow);
			
			if (!throughVideoExtra && available == true) // Regular buy
			{
				StartClaimItem(shopItem, timeNow, throughVideoExtra);
			}
			else if (throughVideoExtra && available == false && VideoExtraAvailable(shopItemId)) // Video extra buy
			{
				StartClaimItem(shopItem, timeNow, throughVideoExtra);
			}
			else
			{
				if (throughVideoExtra)
				{
					Logger.ErrorCh("config", ErrorCodes.Config, "Tried to claim shop item through video extra but that method wasn't available: " + shopItemId + ". Aborting.");
				}
				else
				{
					Logger.ErrorCh("config", ErrorCodes.Config, "Tried to claim shop item but it's not available to claim yet: " + shopItemId + ". Aborting.");
				}
				
				return;
			}
		}
		else // Not time-locked, regular buy
		{
			// Items without a cooldown are never tracked, so they can be bought repeatedly.
			StartClaimItem(shopItem, timeNow, throughVideoExtra);
		}
	}
	
	private void StartClaimItem(ShopItem item, long timeNow, bool throughVideoExtra)
	{
		if (Session.HasProfile)
		{
			// The command is queued only if the requirement action reports success; nothing
			// happens on failure.
			RequirementResult result = Session.Instance.Requirements.GetRequirementsForShopItem(item);
	
			result.Action(success =>
			{
				if (success)
				{
					// For a tracked item the existing start time is sent, so a video-extra buy
					// does not move the cooldown.
					Session.Instance.Comms.GameService.Queue(
						new BuyShopItemCommand(Session.Instance.Profile, item.id, GetTimeStarted(item.id, timeNow), timeNow, throughVideoExtra));
				}
			});
		}
		else
		{
			// Without a profile session the claim is applied at once, with no server command.
			ClaimItemNow(item.id, timeNow, throughVideoExtra);
		}
	}
	
	public void CommandCompleteClaimItem(uint shopItemId, long timeNow, bool throughVideoExtra)
	{
		ClaimItemNow(shopItemId, timeNow, throughVideoExtra);
	}
	
	private long GetTimeStarted(uint shopItemId, long timeNow)
	{
		ShopItemTrackerEntryData tracked;
		
		// Falls back to timeNow for an item not yet tracked.
		if (itemLookup.TryGetValue(shopItemId, out tracked))
		{
			return tracked.timeStartedMsecs;
		}
		
		return timeNow;
	}
	
	private bool ContainsContents(ShopItem item)
	{
		return item.gachaBox != null;
	}
	
	private bool VideoExtraAvailable(uint shopItemId)
	{
		ShopItemTrackerEntryData tracked;
		
		if (itemLookup.TryGetValue(shopItemId, out tracked))
		{
		 	ShopItem item = Config.Shared.GetShopItemById(shopItemId);
			// Example: a videoExtraAmount of 2 allows claims at counter 0 and 1; after the second
			// the counter is 2 and no more are offered.
			return tracked.claimedVideoExtraCounter < item.videoExtraAmount;
		}
		
		return false;
	}
	
	private void ClaimItemNow(uint shopItemId, long timeNow, bool throughVideoExtra)
	{
		ShopItem item = Config.Shared.GetShopItemById(shopItemId);
		
		// Only time-locked items are tracked. A regular claim restarts the cooldown from timeNow
		// and resets the video counter; a video claim only increments the counter.
		if (item.availableAgainAfterMsecs > 0)
		{
			ShopItemTrackerEntryData tracked;
			
			if (itemLookup.TryGetValue(shopItemId, out tracked))
			{
				ShopItemTrackerEntryData existing = itemLookup[shopItemId];
				
				if (throughVideoExtra)
				{
					existing.claimedVideoExtraCounter++;
				}
				else
				{
					existing.timeStartedMsecs = timeNow;
					existing.claimedVideoExtraCounter = 0;
				}
				
				itemLookup[shopItemId] = existing;
			}
			else if (item != null)
			{
				itemLookup[shopItemId] = new ShopItemTrackerEntryData()
				{
						shopItem = item,
						timeStartedMsecs = timeNow,
						claimedVideoExtraCounter = 0
				};
			}
		}
		
		// Costs go through Resources.Spend, where the balance floors at 0 rather than failing.
		if (item.premiumCurrencyCost != 0)
		{
			var resource = ResourceUtils.Create(Config.Shared.GetPremiumCurrency(), item.premiumCurrencyCost);
			
			Profile.Resources.Spend(resource);
		}
		
		if (item.softCurrencyCost != 0)
		{
			var resource = ResourceUtils.Create(Config.Shared.GetSoftCurrency(), item.softCurrencyCost);
			
			Profile.Resources.Spend(resource);
		}
		
		if (item.gachaBox != null)
		{
			Profile.Inventory.AddNewGachaBoxes(new List<GachaBoxTemplate> { item.gachaBox } .ToArray());
		}
		
		// Every claim marks the component for saving and refreshes notifications.
		IsDirty = true;
		OrcaNotifications.Invalidate();
	}
	
	// HUD method for showing the cooldown timer
	public long? GetTimeRemaining(uint shopItemId, long timeNow)
	{
		ShopItemTrackerEntryData tracked;
		
		if (itemLookup.TryGetValue(shopItemId, out tracked))
		{
			// Clamped at 0 once the cooldown ends, and null for untracked items. Example: started
			// at 1000, cooldown 5000, now 4000 gives 2000.
			return Math.Max(0, tracked.timeStartedMsecs + tracked.shopItem.availableAgainAfterMsecs - timeNow);
		}
		
		return null;
	}
	
	public bool IsItemTimeLocked(uint shopItemId)
	{
		ShopItem item = Config.Shared.GetShopItemById(shopItemId);
		
		if (item != null)
		{
			return item.availableAgainAfterMsecs > 0;
		}

		Logger.ErrorCh("config", ErrorCodes.Config, "Tried to see if a shop item is time locked but couldn't find it with id: " + shopItemId + ". Aborting.");
		
		return false;
	}
	
	/// <summary>
	/// Converts milliseconds to a TimeSpan, inserts it into a translated text with a fallback, and
	/// upper-cases the result.
	/// </summary>
	public string GetTimeLeftString(long timeLeftMsec)
	{
		TimeSpan span = TimeSpan.FromMilliseconds(timeLeftMsec);
		
		return Lang.Tran("box-free-daily-time-left", new Dictionary<string, string>
		{
			{ "time", DateUtils.CreateFullTimeSpanString(span, string.Empty) }
		}, "Next free box in [time]").ToUpper();
	}
}
