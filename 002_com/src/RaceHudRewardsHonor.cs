/*
 * Animates the arena rewards screen: coin and honor totals count up from pre-race to post-race
 * values, and the next-arena icon and fill bar track the honor as it rises. Init(kart, world)
 * computes start and end amounts from the arena reward for the kart's position. The private Init
 * then sets up the next-arena visuals and the +amount labels, and Refresh draws the first frame.
 * Start records the animation start time; each Update calls Refresh and switches session goals to
 * their final view once all players finish.
 */
using UnityEngine;
using UnityEngine.UI;

using com.torvinex.orca.config;

public class RaceHudRewardsHonor : RaceHudBase 
{
	/// <summary>
	/// Seconds after Start bounding the coin and honor count-up windows; the defaults run coins in
	/// the first second and honor in the next.
	/// </summary>
	public float CoinsTotalAddTimeStart = 0.0f;
	public float CoinsTotalAddTimeEnd = 1.0f;
	public float HonorTotalAddTimeStart = 1.0f;
	public float HonorTotalAddTimeEnd = 2.0f;

	public OrcaTextSymbol CoinsTotal;
	public OrcaTextSymbol CoinsAdd;

	public OrcaTextSymbol HonorTotal;
	public OrcaTextSymbol HonorAdd;

	public Image FillableNextArena;
	public Image FilledNextArena;
	public Image FillBar;
	public float FillBarFullWidth;

	public GameObject GoalsContainer;
	public SessionGoalSymbol Goals;
	
	bool waitingForPlayers = false;
	int startCoins = 0;
	int endCoins = 0;
	int startHonor = 0;
	int endHonor = 0;
	int coinsAdd = 0;
	int honorAdd = 0;
	/// <summary>
	/// Negative until Start runs, which Refresh treats as zero elapsed time.
	/// </summary>
	float startTime = -1.0f;

	ArenaTemplate nextArena;

	DesaturateFill imageFill = null;

	public override void Init(KartEntity kart, KartWorld world)
	{
		base.Init(kart, world);

		WorldSetup setup = world.Setup;
		if (setup != null && setup.GetArena () != null) {
			startHonor = setup.GetPreRaceHonor();
			startCoins = setup.GetPreRaceSoft();
			
			ArenaRaceRewardTemplate reward = ProgressionUtils.GetRewardForPosition(setup.GetArena(), kart.GetcurrentPosition());
			if(reward != null) {
				coinsAdd = reward.softCurrency;
				honorAdd = reward.honor;
			}

			// Honor is capped by the honor resource cap when that cap is positive, so 950 + 100
			// with cap 1000 ends at 1000; coins are not capped here.
			endHonor = startHonor + honorAdd;
			if(Config.Shared.Settings.Currencies.honor.resourceCap > 0 && endHonor > Config.Shared.Settings.Currencies.honor.resourceCap) {
				endHonor = Config.Shared.Settings.Currencies.honor.resourceCap;
			}
			
			endCoins = startCoins + coinsAdd;
		}

		this.Init ();
		this.Refresh ();

		if (this.GoalsContainer != null && setup != null && !setup.GetPreRaceSessionGoalActive()) {
			this.GoalsContainer.SetActive(false);
		}

		if (this.Goals != null) {
			if(setup != null && world.State != KartWorldState.AllPlayersFinished) {
				this.Goals.Populate(Session.Instance.Profile.SessionGoals, setup.GetPreRaceSessionGoalProgress(), kart.GetcurrentPosition());
				waitingForPlayers = true;
			} else {
				this.Goals.Populate(Session.Instance.Profile.SessionGoals, -1, -1);
			}
		}
	}

	private void Init() {
		// The next arena is looked up from the lower of the start and end honor values.
		if(startHonor < endHonor) {
			this.nextArena = ProgressionUtils.GetNextArena(startHonor);
		} else {
			this.nextArena = ProgressionUtils.GetNextArena(endHonor);
		}

		if(this.FillableNextArena != null) {
			if(this.nextArena != null) {
				UiUtils.SetIconAsset(FillableNextArena, this.nextArena.uiIcon);
			
				float a = ProgressionUtils.GetArenaProgressFill(this.nextArena, startHonor);
				// A DesaturateFill is added at runtime and starts at the pre-race fill; Refresh
				// then moves it with the animated honor.
				imageFill = FillableNextArena.gameObject.AddComponent<DesaturateFill>();
				imageFill.Set(a);
			} else {
				FillableNextArena.gameObject.SetActive(false);
			}
		}

		if(this.FilledNextArena != null) {
			if(this.nextArena != null) {
				UiUtils.SetIconAsset(this.FilledNextArena, this.nextArena.uiIcon);	
			} else {
				FilledNextArena.gameObject.SetActive(false);
			}
		}

		if(this.HonorAdd != null) {
			// Positive honor gets a plus sign; zero or negative amounts are shown without one.
			if(honorAdd > 0) {
				this.HonorAdd.text = "+" + StringUtils.AddCommasToInt(this.honorAdd);
			} else {
				this.HonorAdd.text = StringUtils.AddCommasToInt(this.honorAdd);
			}
		}

		if(this.CoinsAdd != null) {
			this.CoinsAdd.text = "+" + StringUtils.AddCommasToInt(this.coinsAdd);
		}
		
	}

	private void Refresh() {
		float timePassed = Time.time - this.startTime;
		if(this.startTime < 0) {
			timePassed = 0;
		}

		// Mathf.Lerp clamps its factor to 0..1, so the total holds at the start value before the
		// window and at the end value after it; with the defaults, 1.5 s elapsed gives (1.5 - 1) *
		// 1 = 0.5, halfway.
		float honorPct = (timePassed - this.HonorTotalAddTimeStart) * (this.HonorTotalAddTimeEnd - this.HonorTotalAddTimeStart);
		float currentHonor = Mathf.Lerp(this.startHonor, this.endHonor, honorPct);
		
		if(this.HonorTotal != null) {
			this.HonorTotal.text = StringUtils.AddCommasToInt(Mathf.RoundToInt(currentHonor));
		}

		if(this.nextArena != null) {
			// Fill is recomputed from the animated, unrounded honor so the bar and desaturation
			// follow the count-up.
			float fillPct = ProgressionUtils.GetArenaProgressFill(this.nextArena, currentHonor);
			if(this.FillBar != null) {
				this.FillBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.FillBarFullWidth * fillPct);
			}

			if(imageFill != null) {
				imageFill.Set(fillPct);
			}
		}

		float coinsPct = (timePassed - this.CoinsTotalAddTimeStart) * (this.CoinsTotalAddTimeEnd - this.CoinsTotalAddTimeStart);
		int currentCoins = Mathf.RoundToInt(Mathf.Lerp(this.startCoins, this.endCoins, coinsPct));
		
		if(this.CoinsTotal != null) {
			this.CoinsTotal.text = StringUtils.AddCommasToInt(currentCoins);
		}
	}

	void Start()
	{
		this.startTime = Time.time;
	}
	private void Update() {
		// One-time switch of the goals to their final view once all players finish, then the
		// per-frame animation step.
		if(this.Goals != null && this.waitingForPlayers && this.world != null && this.world.State == KartWorldState.AllPlayersFinished) {
			this.Goals.Populate(Session.Instance.Profile.SessionGoals, -1, -1);
			this.waitingForPlayers = false;
		}

		this.Refresh ();
	}
}
