/*
 * Fills the daily challenge reward panel once, in Init: the challenge name and difficulty text,
 * and the icon and text of the reward that this kart's finishing position earns from the
 * difficulty's reward set. Each widget is optional and skipped when unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

using com.torvinex.orca.config;

public class RaceHudRewardsChallenge : RaceHudBase 
{
	public OrcaTextSymbol ChallengeName;
	public OrcaTextSymbol ChallengeDifficulty;
	public OrcaTextSymbol RewardName;
	public Image RewardImage;
	
	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);

		WorldSetup setup = world.Setup;
		if (setup != null) {
			if(setup.DlyChallengeTemplate != null && this.ChallengeName != null) {
				this.ChallengeName.text = Lang.Tran (setup.DlyChallengeTemplate.name);
			}

			if(setup.DlyChallengeDifficultyTemplate != null) {
				if(this.ChallengeDifficulty != null) {
					this.ChallengeDifficulty.text = Lang.Tran(setup.DlyChallengeDifficultyTemplate.name);
				}

				if(setup.DlyChallengeDifficultyTemplate.rewards != null) {
					// The position is read once here, so later position changes are not reflected
					// in the reward shown.
					GenericRewardTemplate reward = DailyChallenge.GetRewardForPosition(setup.DlyChallengeDifficultyTemplate.rewards, kart.GetcurrentPosition());

					if(this.RewardImage != null) {
						UiUtils.SetIconReward(RewardImage, reward);
					}

					if(this.RewardName != null) {
						UiUtils.SetTextReward(RewardName, reward, false);
					}
				}
			}
		}
	}
}
