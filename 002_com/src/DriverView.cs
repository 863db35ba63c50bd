/*
 * Switches a driver character between an in-race model and a cutscene model, and shows one of
 * several expression heads on the cutscene model. It listens to the world's state changes: it
 * enters race view at the race countdown and returns to cutscene view at the photo finish. An
 * expression set with a positive duration is counted down in Update and then reverted to the head
 * that showed before the timed run began. Heads are only visible while the cutscene model is
 * active.
 */
using UnityEngine;
using com.torvinex.orca;

public class DriverView : MonoBehaviour
{
    public enum HeadState { sad = 0, happy = 1, angry = 2, blink = 3, standard = 4 }
    public enum ActiveModel { Race = 0, Cutscene = 1 }
    public RuntimeAnimatorController UiController;
    public Animator DriverAnimator;
    public GameObject CharacterParent;
    public GameObject CharacterModel;
    public GameObject InRaceModel;
    public GameObject Body;
    public GameObject Hair;
    public GameObject Eyes;
    public GameObject BlinkHead;
    public GameObject HappyHead;
    public GameObject SadHead;
    public GameObject AngryHead;
    public GameObject StandardHead;
    private float revertHeadTime;
    private HeadState currentHead;
	private HeadState lastHead;
	private ActiveModel activeModel = ActiveModel.Cutscene;
    private bool CallbackRegistered = false;

	private bool InCutscene => activeModel == ActiveModel.Cutscene;
	private bool InRace => activeModel == ActiveModel.Race;

	private void OnEnable()
	{
		if(!CallbackRegistered && WorldView.Current && WorldView.Current.World != null) 
		{
			WorldView.Current.World.OnStateChanged += OnWorldStateChange;
		}
		CallbackRegistered = true;
	}

    private void OnDisable()
    {
		if(CallbackRegistered && WorldView.Current && WorldView.Current.World != null) 
		{
			WorldView.Current.World.OnStateChanged -= OnWorldStateChange;
		}
		CallbackRegistered = false;
    }

    private void OnWorldStateChange(KartWorldState oldState, KartWorldState newState)
    {
        if(newState == KartWorldState.RaceCountdown) 
        {
            SetActiveModel(ActiveModel.Race);
        }
        else if(newState == KartWorldState.PhotoFinish) 
        {
            SetActiveModel(ActiveModel.Cutscene);
        }
    }

    public void SetActiveModel(ActiveModel model, bool force = false) 
    {
        if(activeModel != model || force) 
        {
            // The whole switch is skipped when InRaceModel is unassigned, including recording the
            // new model, so activeModel stays as it was.
            if(InRaceModel) {
                activeModel = model;
                InRaceModel.SetActive(InRace);
                if(Body) { Body.SetActive(InCutscene); }
                if(Hair) { Hair.SetActive(InCutscene); }
                if(Eyes) { Eyes.SetActive(InCutscene); }
                UpdateHeads();
            }
        }
    }

    public void SetHeadState(HeadState state, float forTime = -1)
    {
        // lastHead is captured only when no timed state is running, so chained timed states revert
        // to the head from before the first one. For example, standard, then blink for 0.2, then
        // angry for 1 reverts to standard.
        if (revertHeadTime <= 0.0f)
        {
            lastHead = currentHead;
        }
        // A zero or negative time means the state persists, since Update only counts down positive
        // values.
        revertHeadTime = forTime;
        currentHead = state;
        UpdateHeads();
    }

    private void UpdateHeads()
    {
        if (BlinkHead != null)
        {
            BlinkHead.SetActive(currentHead == HeadState.blink && InCutscene);
        }
        if (HappyHead != null)
        {
            HappyHead.SetActive(currentHead == HeadState.happy && InCutscene);
        }
        if (SadHead != null)
        {
            SadHead.SetActive(currentHead == HeadState.sad && InCutscene);
        }
        if (AngryHead != null)
        {
            AngryHead.SetActive(currentHead == HeadState.angry && InCutscene);
        }
        if (StandardHead != null)
        {
            StandardHead.SetActive(currentHead == HeadState.standard && InCutscene);
        }
    }

    void Update()
    {
        if (revertHeadTime > 0.0f)
        {
            revertHeadTime -= Time.deltaTime;
            if (revertHeadTime <= 0.0f)
            {
                // revertHeadTime is already non-positive here, so SetHeadState first stores the
                // expiring head in lastHead and then restores the earlier head with no timeout.
                SetHeadState(lastHead);
            }
        }
    }

    void Awake()
    {
        SetHeadState(HeadState.standard);
		// Forced because activeModel already starts as Cutscene, and an unforced call would be
		// skipped as unchanged, leaving the model objects unset.
		SetActiveModel(ActiveModel.Cutscene, true);
    }

    public void SwitchToUiAnimController()
    {
        if(UiController != null) 
        {
            DriverAnimator.runtimeAnimatorController = UiController;
        }
    }
}
