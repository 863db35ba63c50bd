/*
 * Turns generic reward templates into reward tabs. For each template in list order it adds gacha
 * boxes, a character, a kart, then soft, honor and premium amounts above zero. A single template
 * uses the generic reward asset and a list uses the gacha reward asset. A static slot lets a map
 * node's bonus reward be shown later: QueueForMapNodeComplete stores the node, and ShowIFQueued
 * shows its bonus reward and clears the slot. When a dialog shown for a map node closes, it opens
 * any pending gacha boxes, and only if there are none it shows the map meta dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

public class GenericRewardDialog : OrcaDialog
{
    public RewardTabItem RewardPrefab;
    public TabScroller Scroller;

    /// <summary>
    /// Set only by ShowIFQueued; a non-null value marks a dialog that hands off to the gacha or map
    /// meta flow when it closes.
    /// </summary>
    MapNodeTemplate showedForMapNode;

    /// <summary>
    /// Holds at most one node, so a second QueueForMapNodeComplete before ShowIFQueued replaces the
    /// first.
    /// </summary>
    static MapNodeTemplate queuedMapNodeTemplate;

    public static GenericRewardDialog Show(List<GenericRewardTemplate> rewards)
    {
        GenericRewardDialog dialog = RootUI.Instance.AddDialogAsset<GenericRewardDialog>(Config.Shared.Settings.UI.gachaRwdDlg);

        if (dialog != null)
        {
            dialog.Init(rewards);
        }

        return dialog;
    }

    public static GenericRewardDialog Show(GenericRewardTemplate reward)
    {
        GenericRewardDialog dialog = RootUI.Instance.AddDialogAsset<GenericRewardDialog>(Config.Shared.Settings.UI.genericRwdDlg);

        if (dialog != null)
        {
            // Wraps the single reward in a list so both Show overloads share Init.
            dialog.Init(new List<GenericRewardTemplate>() { reward });
        }

        return dialog;
    }

    public static GenericRewardDialog ShowIFQueued()
    {
        GenericRewardDialog dialog = null;

        if (queuedMapNodeTemplate != null && queuedMapNodeTemplate.bonusReward != null)
        {
            dialog = Show(queuedMapNodeTemplate.bonusReward);

            if (dialog != null)
            {
                dialog.showedForMapNode = queuedMapNodeTemplate;
            }
        }

        // Cleared in every case, so a node without a bonus reward, or a failed asset load, still
        // drops the queued entry.
        queuedMapNodeTemplate = null;

        return dialog;
    }

    public static void QueueForMapNodeComplete(MapNodeTemplate template)
    {
        queuedMapNodeTemplate = template;
    }

    public override void Close()
    {
        base.Close();

        if (showedForMapNode != null && OpenGachaDialog.ShowIfHasAnyBoxes() == null) // we'll get the meta dialog after all gacha drops...
        {
            MapMetaDialog.QueueShow(true); // show from queue since this dialog usually appears AFTER the map node meta dialog
            MapMetaDialog.ShowIfQueued();
        }
    }

    void Init(List<GenericRewardTemplate> rewards)
    {
        if (rewards != null)
        {
            foreach(GenericRewardTemplate reward in rewards)
            {
                // Null and empty box arrays are both skipped.
                if (reward.gachaBox != null && reward.gachaBox.Length > 0)
                {
                    foreach(GachaBoxTemplate gacha in reward.gachaBox)
                    {
                        GameObject tabObj = Scroller.AddTab(RewardPrefab);
    
                        if (tabObj != null)                   
                        {
                            RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
    
                            tabItem.SetGachaBox(gacha);
                        }
                    }
                }

                if (reward.character != null)
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();

                        tabItem.SetCharacter(reward.character);
                    }
                }

                if (reward.kart != null)
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                        tabItem.SetKart(reward.kart);
                    }
                }

                if (reward.soft > 0)
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                        tabItem.SetCurrency(Config.Shared.Settings.Currencies.soft, reward.soft);
                    }
                }

                if (reward.honor > 0)
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                        tabItem.SetHonor(Config.Shared.Settings.Currencies.honor, reward.honor);
                    }
                }

                if (reward.premium > 0 )
                {
                    GameObject tabObj = Scroller.AddTab(RewardPrefab);

                    if (tabObj != null)
                    {
                        RewardTabItem tabItem = tabObj.GetComponent<RewardTabItem>();
                        tabItem.SetCurrency(Config.Shared.Settings.Currencies.premium, reward.premium);
                    }
                }
            }
        }
    }
}
