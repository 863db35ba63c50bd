/*
 * Shows the result of a map node race once, in Init. If the kart finished at or within the node's
 * win position, the won container shows the node, its bonus reward and its soft reward. Otherwise
 * the lost container shows the required position and any soft amount for losing. RetryClicked
 * reuses the stored node to start the same race again when a profile exists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using com.torvinex.orca.config;

public class RaceHudRewardsMapNode : RaceHudBase 
{
	public GameObject WonContainer;
	public GameObject LostContainer;

	public GameObject RetryButton;

	public OrcaTextSymbol NodeName;
	public OrcaTextSymbol NodeNumber;

	public OrcaTextSymbol RewardName;
	public Image RewardImage;
	public OrcaTextSymbol CoinsAmount;

	public OrcaTextSymbol LossReason;
	public OrcaTextSymbol LossWinnings;

	MapNodeTemplate mapNode;

	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);

		WorldSetup setup = world.Setup;
		if (setup != null) {
			mapNode = setup.MapTemplate;
			if(mapNode != null) {
				// Lower positions are better, so winPosition 3 counts positions 1 to 3 as a win.
				if(kart.GetcurrentPosition() <= mapNode.winPosition) {
					// Show Win
					if(this.WonContainer != null) {
						this.WonContainer.gameObject.SetActive (true);
					}

					if(LostContainer != null) {
						this.LostContainer.gameObject.SetActive (false);
					}

					if(this.NodeName != null) {
						this.NodeName.text = Lang.Tran("you-won-map-node", new Dictionary<string, string>{ { "node", string.Empty + mapNode.id } }, "Completed Race [node]");
					}

					if(this.NodeNumber != null) {
						this.NodeNumber.text = string.Empty + mapNode.id;
					}

					// Without a bonus reward, the reward image and name are hidden.
					if(mapNode.bonusReward != null) {
						if(RewardImage != null) {
							UiUtils.SetIconReward(RewardImage, mapNode.bonusReward);
						}
						
						if(RewardName != null) {
							UiUtils.SetTextReward(RewardName, mapNode.bonusReward, false);
						}
					} else {
						if(RewardImage != null) {
							this.RewardImage.gameObject.SetActive(false);
						}

						if(RewardName != null) {
							this.RewardName.gameObject.SetActive(false);
						}
					}

					if(this.CoinsAmount != null) {
						CoinsAmount.text = StringUtils.AddCommasToInt(mapNode.softReward);
					}
				} else {
					// Show Loss
					if(this.LostContainer != null) {
						this.LostContainer.SetActive (true);
					}

					if(this.WonContainer != null) {
						this.WonContainer.SetActive (false);
					}

					if(this.LossReason != null && mapNode != null) {
						// The required place is shown as the number followed by its localized
						// ordinal suffix.
						this.LossReason.text = Lang.Tran("node-loss-reason", new Dictionary<string, string>{ {"pos", mapNode.winPosition + StringUtils.GetOrdinalLoc(mapNode.winPosition)}}, "You need to finish [pos] to pass");
					}

					if(this.LossWinnings != null) {
						// Coins for losing appear only when softForLosing is positive; otherwise
						// the label is hidden.
						if(mapNode != null && mapNode.softForLosing > 0) {
							this.LossWinnings.text = StringUtils.AddCommasToInt(mapNode.softForLosing);
						} else {
							this.LossWinnings.gameObject.SetActive (false);
						}
					}
				}
			}
		}
	}
	
	public void RetryClicked() {
		// mapNode is set only by Init when the setup has a map template, so retry does nothing
		// before that.
		if(this.mapNode != null && Session.HasProfile) {
			Session.Instance.Scenes.GoToNodeRace(Session.Instance.Profile, this.mapNode);
		}

	}
}
