/*
 * Fills one competitor's row of a race results display: icon, position, name, kart and level,
 * time, score and reward markers. Each field is an array, so one value can appear in several
 * elements. Honor-based progression and the profile's session goal state decide which reward
 * markers show. lastReward stops the daily challenge icons from being reset when the same reward
 * is passed twice in a row.
 */
using com.torvinex.orca.config;

using System;

using UnityEngine;
using UnityEngine.UI;

public class RaceFinishedPlayerSymbol : MonoBehaviour
{
    public Text[] Position;
    public Text[] Name;
    public Text[] Time;
    public Text[] Score;
    public Text[] Kart;
    public Image[] PlayerImage;
    public Image[] TrophyReward;
    public SessionGoalItemSymbol[] SessionGoalReward;
    public Image[] DailyChallengeReward;
	public GameObject PlayerDisplay;
	public GameObject OtherDisplay;
	public GameObject OtherPodiumDisplay;
    
	GenericRewardTemplate lastReward;

    public void SetResult(CompetitorSetup owner, int pos, string playerName, float time, bool isFinished, bool isPlayer, int score, bool scoreAsDelta, bool showScore = true, GenericRewardTemplate reward = null, bool hideHonor = false)
    {
        if (PlayerImage != null && owner != null && owner.Character != null)
        {
            foreach (var icon in PlayerImage)
            {
                UiUtils.SetIconAsset(icon, owner.Character.icon);
            }
        }

        foreach (var positionText in Position)
        {
            positionText.text = "" + pos;
        }

        foreach (var nameText in Name)
        {
            nameText.text = playerName;
        }

        if (Kart != null && owner != null && owner.Kart != null)
        {
            // The dictionary supplies the kart and lvl values named in brackets in the last
            // argument's pattern.
            var kartAndLevelTranslation = Lang.Tran("kart-with-lvl", new System.Collections.Generic.Dictionary<string, string>
            {
                { "kart", Lang.Tran(owner.Kart.name) },
                { "lvl", "" + owner.KartLevel }
            }, "[kart] lvl [lvl]");

            foreach (var sign in Kart)
            {
                sign.text = kartAndLevelTranslation;
            }
            
        }

        foreach (var timeText in Time)
        {
            if (!isFinished)
            {
                timeText.text = Lang.Tran("end_race_racing", "racing...");
            }
            else
            {
                // time is in seconds; AppUtils formats the resulting TimeSpan for display.
                var timeSpan = TimeSpan.FromSeconds(time);
                var finalTimeString = AppUtils.CreateRaceResultTimeSpanString(timeSpan);
                timeText.text = finalTimeString;
            }
        }

        foreach (var scoreText in Score)
        {
            // With scoreAsDelta, zero and positive scores get a plus sign: 5 shows +5 and -3 shows
            // -3. Without it, 5 shows 5.
            scoreText.text = ((scoreAsDelta && score >= 0) ? "+" : "" ) + score;
            scoreText.gameObject.SetActive(showScore);
        }

        bool reachedPodiumPositionFlag = PlayerSessionGoals.PositionConsideredPodium(pos);
        var honorBasedProgressionFlag = FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression);

        foreach (var trophyReward in TrophyReward)
        {
            if (trophyReward != null)
            {
                // The trophy marker shows only with honor-based progression on, no reward passed
                // and hideHonor false.
                if (honorBasedProgressionFlag && reward == null && !hideHonor)
                    trophyReward.gameObject.SetActive(true);
                else
                    trophyReward.gameObject.SetActive(false);
            }
        }

        foreach (var sessionGoalReward in SessionGoalReward)
        {
            if(sessionGoalReward != null) {

                var shouldHideSessionGoal = !Session.HasProfile ||
                        Session.Instance.Profile.SessionGoals.AreSessionGoalsDisabled() ||
                        !Session.Instance.Profile.SessionGoals.IsSessionGoalActive();



                // Honor-based progression, or a missing, disabled or inactive session goal, turns
                // the goal marker off. Otherwise it is on only for a podium position.
                if (honorBasedProgressionFlag || shouldHideSessionGoal)
                {
                    sessionGoalReward.CurrentState = SessionGoalItemSymbol.State.INACTIVE;
                }

                else
                    sessionGoalReward.CurrentState = (reachedPodiumPositionFlag)
                    ? SessionGoalItemSymbol.State.ACTIVE
                    : SessionGoalItemSymbol.State.INACTIVE;
            }
        }
        if (reward != null)
        {
            // Icons are set only when the reward object differs from the one passed in the
            // previous call.
            if (DailyChallengeReward != null && reward != lastReward)
            {
                foreach (var dailyChallRewardImage in DailyChallengeReward)
                {
                    UiUtils.SetIconReward(dailyChallRewardImage, reward);
                }
            }
        }
        else
        {
            if (DailyChallengeReward != null) {
                foreach (var dailyChallRewardImage in DailyChallengeReward)
                {
                    if(dailyChallRewardImage != null) {
                        dailyChallRewardImage.gameObject.SetActive(false);
                    }
                }
            } 
        }

		// Recorded even when null, so any reward that follows a call without one counts as new.
		lastReward = reward;

        // Exactly one of the three flags is true: the player layout, the podium layout for other
        // racers, or the remaining layout.
        GameObjectUtils.SetActiveIfExists(PlayerDisplay, isPlayer);
		GameObjectUtils.SetActiveIfExists(OtherPodiumDisplay, (isPlayer?false:reachedPodiumPositionFlag));
		GameObjectUtils.SetActiveIfExists(OtherDisplay, !isPlayer && !reachedPodiumPositionFlag);
	}
}
