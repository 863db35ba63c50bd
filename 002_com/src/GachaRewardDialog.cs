/*
 * Builds a scrolling list of reward tabs from a list of reward objects and shows it as a dialog.
 * Show adds the dialog asset through RootUI and calls Init only when that succeeds. Init walks
 * each reward and adds one RewardPrefab tab for each positive resource amount, and for each
 * character, kart skin and kart tint id that resolves in the shared config. Tabs follow the reward
 * list order; within a reward they go resources, characters, kart skins, then kart tints. Optional
 * custom display strings are matched to rewards by index and reach only the currency tabs.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

public class GachaRewardDialog : OrcaDialog
{
    public RewardTabItem RewardPrefab;
    public TabScroller Scroller;

    /// <summary>
    /// Optional text overrides handed to SetCurrency for one reward's currency tabs; any field left
    /// null is passed on as null.
    /// </summary>
    public class CustomDisplayStrings
    {
        public string customType;
        public string customName;
        public string customDescription;
    }

    /// <summary>
    /// Returns null when the dialog asset could not be added, and then no tabs are built.
    /// customStrings may be null or shorter than rewards.
    /// </summary>
    public static GachaRewardDialog Show(List<RewardTO> rewards, List<CustomDisplayStrings> customStrings = null)
    {
        GachaRewardDialog dialog = RootUI.Instance.AddDialogAsset<GachaRewardDialog>(Config.Shared.Settings.UI.gachaRwdDlg);

        if (dialog != null)
        {
            dialog.Init(rewards, customStrings);
        }

        return dialog;
    }

    void Init(List<RewardTO> rewards, List<CustomDisplayStrings> customStrings = null)
    {
        if (rewards != null)
        {
            for (int i = 0, iMax = rewards.Count; i < iMax; i++)
            {
                RewardTO reward = rewards[i];

                if (reward.resources != null)
                {
                    foreach (Resource resource in reward.resources)
                    {
                        // Resources with a zero or negative amount get no tab.
                        if (resource.amount > 0)
                        {
                            // The override is picked by the reward index i, not per resource, so
                            // every resource of reward i shares customStrings[i]. For example,
                            // with 3 rewards and 1 entry, only reward 0 gets overrides and rewards
                            // 1 and 2 get null.
                            CustomDisplayStrings customStr = (customStrings == null || i >= customStrings.Count) ? null : customStrings[i];
                            
                            GameObject tabObj = Scroller.AddTab(RewardPrefab);
    
                            if (tabObj != null)                   
                            {
                                RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
    
                                tabItem.SetCurrency(Config.Shared.GetResourceTypeDatabaseById(resource.type), 
                                    resource.amount, 
                                    (customStr == null ? null : customStr.customType),
                                    (customStr == null ? null : customStr.customName),
                                    (customStr == null ? null : customStr.customDescription)
                                    );
                            }
                        }
                    }
                }

                if (reward.characterIds != null)
                {
                    foreach (string characterId in reward.characterIds)
                    {
                        // Ids that resolve to no config template are skipped without a tab, so the
                        // tab count can be lower than the id count.
                        CharacterTemplate character = Config.Shared.GetCharacterDatabaseById(characterId);

                        if (character != null)
                        {
                            GameObject tabObj = Scroller.AddTab(RewardPrefab);

                            if (tabObj != null)
                            {
                                RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                                tabItem.SetCharacter(character);
                            }
                        }
                    }
                }

                if (reward.kartSkinIds != null)
                {
                    foreach (uint kartSkinId in reward.kartSkinIds)
                    {
                        KartSkinTemplate kartSkin = Config.Shared.GetKartSkinById(kartSkinId);

                        if (kartSkin != null)
                        {
                            GameObject tabObj = Scroller.AddTab(RewardPrefab);

                            if (tabObj != null)
                            {
                                RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                                tabItem.SetKartSkin(kartSkin);
                            }
                        }
                    }
                }

                if (reward.kartTintIds != null)
                {
                    foreach (uint kartTintId in reward.kartTintIds)
                    {
                        KartTintTemplate kartTint = Config.Shared.GetKartTintById(kartTintId);

                        if (kartTint != null)
                        {
                            GameObject tabObj = Scroller.AddTab(RewardPrefab);

                            if (tabObj != null)
                            {
                                RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                                tabItem.SetKartTint(kartTint);
                            }
                        }
                    }
                }
            }
        }
    }

}
