/*
 * Picks the player's current arena from the shared arena database and grants race rewards for a
 * finishing position, then refreshes the kart upgrade and purchase reminder checks.
 */
using UnityEngine;
using com.torvinex.orca.config;


public class PlayerArena : PlayerComponent
{
    public ArenaTemplate GetCurrentArena()
    {
        // The arena with the highest requirement value that the profile meets wins. For example,
        // if it meets values 0 and 100, the 100 arena is returned; a tie keeps the earlier arena,
        // and the result is null with no profile or no met arena.
        ArenaTemplate highestMetReq = null;
        if (Profile != null)
        {
            foreach (ArenaTemplate arena in Config.Shared.ArenaDatabase)
            {
                if (ProgressionUtils.MeetsRequirement(arena, Profile))
                {
                    // meets requirements
                    if (highestMetReq == null || ProgressionUtils.GetRequirementValue(highestMetReq) < ProgressionUtils.GetRequirementValue(arena))
                    {
                        highestMetReq = arena;
                    }
                }
            }
        }
        return highestMetReq;
    }

    public void ApplyRewardsForPosition(int position, ArenaTemplate arenaTemplate, bool suppressSoftCurrencyReward,
                                                        bool suppressHonorReward)
    {
        ArenaRaceRewardTemplate rewards = ProgressionUtils.GetRewardForPosition(arenaTemplate, position);
        if (rewards != null)
        {
            this.IsDirty = true;
            this.Profile.Resources.AddPremium(rewards.premium);

            // Premium and xp are always granted when a reward row exists; only soft currency and
            // honor can be suppressed.
            if (!suppressSoftCurrencyReward)
            {
                this.Profile.Resources.AddSoft(rewards.softCurrency);
            }

            this.Profile.Resources.AddXp(rewards.xp);

            if (!suppressHonorReward)
            {
                this.Profile.Resources.AddHonor(rewards.honor);
            }
        }


        // These checks run even when no reward row matched the position.
        KartUpgradeReminderDialog.CalculateShouldShow(false);
        KartPurchaseReminderDialog.CalculateShouldShow();

    }
}
