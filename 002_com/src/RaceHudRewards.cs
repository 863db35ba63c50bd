/*
 * Builds the reward panel shown after a race and keeps the session goals display in step with the
 * race state. When enabled with an arena setup, it spawns one row for each nonzero soft or premium
 * reward, plus an honor row when honor progression is on, each counting up from the pre-race
 * amount to the new total. Other setups fill the panel with a row for every resource type in the
 * database. The goals widget shows interim progress while other players are still racing, and
 * Update switches it to the final view once all have finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using com.torvinex.orca.config;

public class RaceHudRewards : RaceHudBase
{
	public GameObject rewardPanel;
	public GameObject rewardPrefab;
	
	public SessionGoalSymbol Goals;

	/// <summary>
	/// True while goals show interim progress; Update clears it after its one-time final refresh.
	/// </summary>
	bool waitingForPlayers = false;
	KartEntity kart;
	KartWorld world;

	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);
		this.kart = kart;
		this.world = world;
	}

	private void OnEnable() {
		// OnEnable can run before Init has stored kart and world; then nothing is built on that
		// activation.
		if(this.world == null || this.kart == null) {
			return;
		}

		WorldSetup setup = this.world.Setup;
		if (setup != null && setup.GetArena () != null) {
			int position = this.kart.GetcurrentPosition();

			ArenaRaceRewardTemplate reward = ProgressionUtils.GetRewardForPosition(setup.GetArena(), position);
			if(reward != null) {
				if(reward.softCurrency > 0) {
					AddReward (Config.Shared.Settings.Currencies.soft, setup.GetPreRaceSoft(), reward.softCurrency);
				}
				
				if(reward.premium > 0) {
				 	AddReward (Config.Shared.Settings.Currencies.premium, setup.GetPreRacePremium(), reward.premium);
				}

				// The honor row is added whenever the feature is on, even for a zero honor reward,
				// unlike the soft and premium rows.
				if(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.HonorBasedProgression)) {
					AddReward (Config.Shared.Settings.Currencies.honor, setup.GetPreRaceHonor(), reward.honor);
				}
			}
		} else {
			foreach(ResourceTemplate resourceTemplate in Config.Shared.ResourceTypeDatabase) {
				GameObject gameObject = AssetLoader.Instantiate<GameObject>(this.rewardPrefab);
				gameObject.transform.SetParent(this.rewardPanel.transform);
				gameObject.transform.localScale = Vector3.one;
				
				ResourceSymbol rs = gameObject.GetComponent<ResourceSymbol>();
				Sprite icon = AssetLoader.GetInstance().Load(resourceTemplate.icon) as Sprite;
				int value = UnityEngine.Random.Range(1, 12) * 1000;
				rs.Populate(icon, Lang.Tran(resourceTemplate.name), value, Mathf.Max(value, UnityEngine.Random.Range(1, 4) * 1000));
				rs.AddAnimationIncreaseData(200, value);
			}
		}

		if (this.Goals != null) {
			// Goals are hidden when no session goal was active before the race, shown with
			// pre-race progress and this kart's position while others still race, and otherwise
			// shown with -1 values, the same final view Update uses.
			if(setup != null && !setup.GetPreRaceSessionGoalActive()) {
				this.Goals.gameObject.SetActive(false);
			} else if (setup != null && this.world.State != KartWorldState.AllPlayersFinished) {
				this.Goals.Populate(Session.Instance.Profile.SessionGoals, setup.GetPreRaceSessionGoalProgress(), kart.GetcurrentPosition());
				this.waitingForPlayers = true;
			} else {
				this.Goals.Populate(Session.Instance.Profile.SessionGoals, -1, -1);
			}
		}

		// shift the goals into the reward panel
		if(this.Goals != null && this.rewardPanel != null) {
			// Reparented after population so the goals sit inside the reward panel.
			this.Goals.transform.parent = this.rewardPanel.transform;
		}
	}

	void Update() {
		if(this.Goals != null && this.waitingForPlayers && 
		   this.world != null && 
		   this.world.State == KartWorldState.AllPlayersFinished) {
			this.Goals.Populate(Session.Instance.Profile.SessionGoals, -1, -1);
			this.waitingForPlayers = false;
		}
	}

	/// <summary>
	/// Spawns the row as the panel's first child. The target total is capped by the resource cap
	/// when that cap is positive: previous 900, reward 300 and cap 1000 give 1000.
	/// </summary>
	private void AddReward(ResourceTemplate template, int previous, int rewardAmount) {
		GameObject gameObject = OrcaUtils.SpawnUIPrefabIntoContainer(this.rewardPrefab, this.rewardPanel.transform, OrcaUtils.SetSiblingType.FIRST, OrcaUtils.SetScaleType.STRETCH_TO_PARENT);
		ResourceSymbol rs = gameObject.GetComponent<ResourceSymbol>();

		int newAmount = previous + rewardAmount;
		if(template.resourceCap > 0 && newAmount > template.resourceCap) {
			newAmount = template.resourceCap;
		}
				
		rs.Populate(AssetLoader.GetInstance().Load(template.icon) as Sprite, Lang.Tran(template.name), previous, rewardAmount);
	
		this.StartCoroutine(IncrementText(rs.quantity, previous, newAmount, 1.0f));
	}

	
	/// <summary>
	/// Coroutine that lerps the shown number from previous to newAmount over totalTime seconds,
	/// updating at each frame end, then writes the exact final integer. The this check stops
	/// updates once the component is destroyed.
	/// </summary>
	private IEnumerator IncrementText(UnityEngine.UI.Text quantity, int previous, int newAmount, float totalTime) {
		float startTime = Time.time;
		float timePassed = 0;
		while(timePassed < totalTime) {
			yield return new WaitForEndOfFrame();
			timePassed = Time.time - startTime;
			float ratio = timePassed / totalTime;
			if(this && quantity != null) {
				quantity.text = StringUtils.AddCommasToFloat(Mathf.Lerp(previous, newAmount, ratio), 0);
			}
		}
		
		if(quantity != null) {
			quantity.text = StringUtils.AddCommasToInt(newAmount);
		}
	}
}
