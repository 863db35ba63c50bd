/*
 * Keeps gacha box counts by box id and the claimed honor reward ids, loading and saving them
 * through the inventory block of UserProfileTO. Adding boxes and completing an opening raise
 * Changed. Opening a box lowers its count locally, pauses autosave and runs an OpenGachaCommand,
 * and the command's rewards are applied and autosave resumed only in its completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca.config;

public class PlayerInventory : PlayerComponent
{
    private Dictionary<uint, int> gachaBoxes;
    private HashSet<uint> claimedHonorRewards;

    public event Action Changed;

    public override void PopulateFromTO(com.torvinex.orca.model.UserProfileTO dataTo)
    {
        // Both collections are rebuilt on every load, and AddNewGachaBoxes relies on gachaBoxes
        // existing once this has run.
        this.claimedHonorRewards = new HashSet<uint>();
        this.gachaBoxes = new Dictionary<uint, int>();

        if (dataTo != null && dataTo.inventory != null)
        {
            foreach (var item in dataTo.inventory.gachaBoxes)
            {
                // Entries whose id is missing from config are logged and dropped, and repeated ids
                // are summed: entries (7, 2) and (7, 3) load as a single count of 5.
                GachaBoxTemplate box = Config.Shared.GetGachaBoxById(item.itemId);
                if (box == null)
                {
                    Logger.ErrorCh("config", "Gacha box with id " + item.itemId + " does not exist");
                    continue;
                }
                if (this.gachaBoxes.ContainsKey(item.itemId))
                {
                    this.gachaBoxes[item.itemId] += item.itemCount;
                }
                else
                {
                    this.gachaBoxes[item.itemId] = item.itemCount;
                }
            }

            foreach (uint reward in dataTo.inventory.claimedHonorRewards)
            {
                this.claimedHonorRewards.Add(reward);
            }
        }
    }

    public override void PopulateToTO(com.torvinex.orca.model.UserProfileTO dataTo)
    {
        if (dataTo != null)
        {
            dataTo.inventory = new com.torvinex.orca.model.UserInventoryTO();

            // Boxes with a count of zero are still written, since opening lowers the count without
            // removing the key.
            List<com.torvinex.orca.model.UserInventoryItem> toArray = new List<com.torvinex.orca.model.UserInventoryItem>();
            if (this.gachaBoxes != null)
            {
                foreach (var item in this.gachaBoxes)
                {
                    toArray.Add(new com.torvinex.orca.model.UserInventoryItem { itemCount = item.Value, itemId = item.Key });
                }
            }
            dataTo.inventory.gachaBoxes = toArray.ToArray();

            // With no claimed set, the field keeps whatever the new UserInventoryTO starts with.
            if (this.claimedHonorRewards != null)
            {
                dataTo.inventory.claimedHonorRewards = this.claimedHonorRewards.ToArray();
            }

        }
    }

    private void SignalChange()
    {
        if (this.Changed != null)
        {
            this.Changed();
        }
    }

    public void AddNewGachaBoxes(GachaBoxTemplate[] gachaBoxReward)
    {
        if (gachaBoxReward != null)
        {
            foreach (GachaBoxTemplate t in gachaBoxReward)
            {
                if (t != null)
                {
                    // Each non-null template adds exactly one box and raises Changed once, so an
                    // array of three boxes fires three events; null entries are skipped.
                    if (this.gachaBoxes.ContainsKey(t.id))
                    {
                        //adding a new gacha box that we already own
                        this.gachaBoxes[t.id] = this.gachaBoxes[t.id] + 1;
                    }
                    else
                    {
                        //adding a new gachabox to us
                        this.gachaBoxes[t.id] = 1;
                    }
                    this.SignalChange();
                }
            }
        }
    }

    public GachaBoxTemplate GetAnyOwnedGachaBox()
    {
        if (this.gachaBoxes != null)
        {
            foreach (var item in this.gachaBoxes)
            {
                if (item.Value > 0)
                {
                    return Config.Shared.GetGachaBoxById(item.Key);
                }
            }
        }
        return null;
    }

    public void OpenGachaBox(GachaBoxTemplate box)
    {
        if (box != null && this.gachaBoxes != null)
        {
            foreach (var item in this.gachaBoxes)
            {
                // Only one box is taken, and the break below leaves the loop right after the
                // dictionary is written, before the enumeration moves on.
                if (item.Key == box.id && item.Value > 0)
                {
                    //we've opened it, don't let others work with it
                    this.gachaBoxes[item.Key] = item.Value - 1;

                    // This prevents us making another server binding just to roll the random client side and discard it for the server result.
                    UserProfileAutoSave.AutosavePaused = true;

                    OpenGachaCommand cmd = new OpenGachaCommand(box);
                    // Autosave stays paused until this callback runs; SaveIfRequired keeps
                    // rescheduling the save while the flag is set.
                    Session.Instance.StartCoroutineAndGetCallback(Session.Instance.Comms.GameService.ExecuteCoroutine(cmd),
                        delegate
                        {
                            this.Profile.ApplyRewards(cmd.Rewards);
                            this.SignalChange();
                            GachaRewardDialog.Show(cmd.Rewards);

                            UserProfileAutoSave.AutosavePaused = false;
                        });

                    break;
                }
            }
        }
    }

    public bool HasClaimedHonorReward(HonorRewardTemplate reward)
    {
        // A null reward, or no set yet, reads as not claimed.
        return this.claimedHonorRewards != null && reward != null && this.claimedHonorRewards.Contains(reward.id);
    }

    public void ClaimHonorReward(HonorRewardTemplate reward)
    {
        if (reward != null)
        {
            if (this.claimedHonorRewards == null)
            {
                this.claimedHonorRewards = new HashSet<uint>();
            }

            // The id is recorded first, then premium, soft currency and any boxes are granted,
            // with the boxes raising Changed one by one.
            this.claimedHonorRewards.Add(reward.id);

            this.Profile.Resources.AddPremium(reward.premiumReward);
            this.Profile.Resources.AddSoft(reward.softReward);
            this.AddNewGachaBoxes(reward.gachaBoxReward);
        }
    }
}
