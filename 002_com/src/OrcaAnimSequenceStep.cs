/*
 * Runs one configurable UI animation step on a Target object, as a coroutine on the owning
 * OrcaAnimationSequencer. Start registers three callbacks: next starts the following step,
 * complete reports that this step finished, and sequence-started marks the first visible frame.
 * DoAnimation prepares or hides the target, waits Delay seconds, then dispatches on AnimationType
 * to a Do* routine. That routine tweens with DOTween, samples a clip, or steps values each frame.
 * Each routine calls TriggerNextAction, and the complete callback runs after the routine returns,
 * so with TriggerNext set to immediate the next step overlaps this one.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

[Serializable]
public class OrcaAnimSequenceStep
{
	public bool LogDebugEnabled = false;
	public GameObject Target;
	public AnimType AnimationType;
	/// <summary>
	/// Length in seconds of most animations. FollowAnimation treats a negative value as "play at
	/// the clip's own speed", and TextAmountIncrease divides by it to get a per-second rate.
	/// </summary>
	public float Duration = 0.8f;
	public float Delay = 0.0f;
    public float Value; // use this for any ammount required
    /// <summary>
    /// With immediate, the next step fires as soon as Start runs, before this step's delay. With
    /// whenDone, it waits until the Do* routine calls TriggerNextAction.
    /// </summary>
    public TriggerNextType TriggerNext = TriggerNextType.immediate;
	public enum TriggerNextType
	{
		immediate,
		whenDone
	}

	/// <summary>
	/// Used only by FollowAnimation, which clones this object's GameObject rather than animating it
	/// in place.
	/// </summary>
	public Animation Anim;
	public enum AnimType
	{
		FlyInFromTop,
		FlyInFromLeft,
		FlyInFromRight,
		FlyInFromBottom,
		FollowAnimation,
		TextAmountIncrease,
		RectSizeToParent,
		ScaleIn,
		BounceAppearIn,
        Appear,
        SubtleBounceIn,
        Disappear,
        FadeIn,
        FadeOut,
        MoveY
	}

	/// <summary>
	/// nextAction is invoked at most once and then cleared. completeAction and
	/// sequenceStartedAction stay registered across runs.
	/// </summary>
	private Action nextAction;
	private Action completeAction;
    private Action sequenceStartedAction;

    private OrcaAnimationSequencer seq;
	public void Start(Action next, Action complete, Action seqStart, OrcaAnimationSequencer seq)
	{
		if (next != null)
			nextAction += next;

		// Removing before adding keeps the same complete handler from being registered twice when
		// the step is started again on a later run.
		completeAction -= complete;
		if (complete != null)
			completeAction += complete;

        if (seqStart != null)
            sequenceStartedAction += seqStart;

		// With immediate, the sequencer's next step is started here, synchronously, before this
		// step's own coroutine is scheduled.
		if(TriggerNext == TriggerNextType.immediate)
			TriggerNextAction();

		// The sequencer is stored before the coroutine starts because DoAnimation and its error
		// paths read seq.gameObject.name.
		this.seq = seq;
		this.seq.StartCoroutine(this.DoAnimation());
	}

	private IEnumerator DoAnimation()
	{ 
		// A missing target advances the chain and returns without calling the complete callback.
		if(Target == null)
		{
			Logger.ErrorCh(LogChannels.GAME, "No target for animation - check the animation sequencer - " + seq.gameObject.name);
			TriggerNextAction();
			yield break;
		}

		if(LogDebugEnabled)
			Debug.Log("Animating "+Target.name+"-"+this.AnimationType);

		// Pre-delay work hides entering targets so they stay invisible during Delay. The nested
		// yield runs the chosen routine to its end before complete is called.
		DoPreDelay();
		yield return new WaitForSeconds(Delay);
		yield return DoPostDelay();

		if(completeAction != null)
			completeAction();
	}

	private void DoPreDelay()
	{
		switch(AnimationType)
		{
            case AnimType.FlyInFromTop:
            case AnimType.FlyInFromLeft:
            case AnimType.FlyInFromRight:
            case AnimType.FlyInFromBottom:
            case AnimType.ScaleIn:
            case AnimType.BounceAppearIn:
            case AnimType.Appear:
            case AnimType.SubtleBounceIn:
            case AnimType.FadeIn:
                Target.SetActive(false);
                break;
            // Disappear instead activates the target and signals the sequence start before the
            // delay; DoDisappear hides it afterwards.
            case AnimType.Disappear:
                PreDoDisappear();
                break;
		}
	}

	private IEnumerator DoPostDelay()
	{
        
		switch(AnimationType)
		{
            case AnimType.FlyInFromBottom:
                // DoFlyIn subtracts its argument from the resting position. So (0,10,0) starts 10
                // units below and rises into place; Left starts at x−10, Right at x+10, and Top 10
                // units above.
                yield return DoFlyIn(new Vector3(0, 10, 0));
                break;
            case AnimType.FlyInFromLeft:
                yield return DoFlyIn(new Vector3(10, 0, 0));
                break;
            case AnimType.FlyInFromRight:
                yield return DoFlyIn(new Vector3(-10, 0, 0));
                break;
            case AnimType.FlyInFromTop:
                yield return DoFlyIn(new Vector3(0, -10, 0));
                break;
            case AnimType.FollowAnimation:
                yield return DoFollowAnimation();
                break;
			case AnimType.TextAmountIncrease:
				yield return DoTextAmountIncrease();
				break;
			case AnimType.RectSizeToParent:
				yield return DoRectSizeToParent();
				break;
			case AnimType.ScaleIn:
				yield return DoScaleIn();
				break;
			case AnimType.BounceAppearIn:
				yield return DoBounceAppearIn();
				break;
			case AnimType.Appear:
				DoAppear();
				break;
			case AnimType.Disappear:
				DoDisappear();
				break;
			case AnimType.SubtleBounceIn:
				yield return DoSubtleBounceIn();
				break;
			case AnimType.FadeIn:
				yield return DoFadeIn();
				break;
			case AnimType.FadeOut:
				yield return DoFadeOut();
				break;
			case AnimType.MoveY:
				yield return DoMoveY();
				break;
            // Every named AnimType has a case above, so only an out-of-range value lands here, and
            // it still advances the chain.
            default:
                TriggerNextAction();
                break;
		}
	}

    private IEnumerator DoFollowAnimation()
    {
        if(Anim != null)
        {
            // duplicate animation - this gives us the benefits of animation
            // but let us apply scripts and monobehaviours
            Transform prevParent = Target.gameObject.transform.parent;
            // The world position is saved so the target can be put back exactly after the clip has
            // displaced it.
            Vector3 startPos = Target.transform.position;
            // The Anim object is cloned under the target's parent with a reset local transform.
            // The target is then parented to the clone, so sampling the clip moves the target with
            // it.
            GameObject anim = UnityEngine.Object.Instantiate(Anim.gameObject);
            anim.transform.parent = prevParent;
            anim.transform.localPosition = Vector3.zero;
            anim.transform.localRotation = Quaternion.identity;
            anim.transform.localScale = Vector3.one;
            
            Target.gameObject.SetActive(true);
            Target.gameObject.transform.SetParent(anim.transform);

            bool hasFiredSeqStart = false;
            float time = 0;
            Animation animation = anim.GetComponent<Animation>();
            if(animation != null)
            {
                AnimationClip clip = animation.clip;
                // This fits playback to Duration. A 2 s clip with Duration 0.5 gives a multiplier
                // of 4, so it ends in about 0.5 s; a negative Duration plays it at normal speed.
                float timeMultiplier = (Duration < 0)? 1 : (clip.length / Duration);
                while(clip != null && time < clip.length)
                {
                    // The clip is sampled by hand each frame rather than played, so progress
                    // follows the multiplied time.
                    clip.SampleAnimation(anim.gameObject, time);
                    time += Time.deltaTime * timeMultiplier;

                    // The sequence-start event fires once, on the first sampled frame.
                    if(!hasFiredSeqStart)
                    {
                        FireSeqStarted();
                        hasFiredSeqStart = true;
                    }
                    yield return new WaitForEndOfFrame();
                }
            }
            

            // un-bind from animation
            Target.transform.position = startPos;
            Target.transform.SetParent(prevParent);
            // The parent is restored before the clone is destroyed, so the target is not destroyed
            // along with it.
            UnityEngine.Object.Destroy(anim);

            TriggerNextAction();
        }
        else
        {
            Logger.ErrorCh(LogChannels.GAME, "No animation for Follow animation - " + seq.gameObject.name);
            TriggerNextAction();
        }
    }

    private IEnumerator DoMoveY()
    {
        if(LogDebugEnabled)
            Debug.Log("Move Y " + Target.name);

		RectTransform trans =  Target.GetComponent<RectTransform>();
        if(trans != null)
		{
			// Value is a relative offset: an anchored y of 50 with a Value of −20 tweens to 30.
			float targetY = trans.anchoredPosition.y + Value;
			Target.gameObject.SetActive(true);
			FireSeqStarted();
			bool done = false;
			// OnComplete sets a local flag that the loop polls once per frame, turning the tween
			// into a coroutine wait. The other tween routines use the same pattern.
			trans.DOAnchorPosY(targetY, Duration).OnComplete(()=>{
				done = true;
			});
			while(!done){
				yield return new WaitForEndOfFrame();
			}
			TriggerNextAction();
		}
	}

    private IEnumerator DoFlyIn(Vector3 from)
    {
        if (LogDebugEnabled)
            Debug.Log("Doing fly in " + Target.name);


        Target.gameObject.SetActive(true);
        Vector3 current = Target.transform.position;
        // The target jumps to the offset start first, so the tween back to its authored position
        // is visible.
        Vector3 start = current - from;

        Target.transform.position = start;

        FireSeqStarted();
        bool done = false;

        DOTween.To(() => Target.transform.position, x => Target.transform.position = x, current, Duration).OnComplete(() =>
        {
            if (LogDebugEnabled)
                Debug.Log("FlyInComplete " + Target.name);

            done = true;
        });

        while (!done)
        {
            yield return new WaitForEndOfFrame();
        }

        TriggerNextAction();
    }

    private IEnumerator DoTextAmountIncrease()
    {
        if (LogDebugEnabled)
            Debug.Log("Text Increase " + Target.name);

        Text text = Target.GetComponent<Text>();
        if(text == null)
        {
            Logger.ErrorCh(LogChannels.GAME, "No Text component on: " + Target.name);
            TriggerNextAction();
            yield break;
        }


        OrcaAnimTextIncreaseData data = Target.GetComponent<OrcaAnimTextIncreaseData>();
        if(data == null)
        {
            Logger.ErrorCh(LogChannels.GAME, "No OrcaAnimTextIncreaseData on: " + Target.name);
            TriggerNextAction();
            yield break;
        }
        
        

        FireSeqStarted();
        Target.gameObject.SetActive(true);
        int currentAmount = data.StartingAmount;
        // The rate per second is rounded up: 0 to 100 with a Duration of 2 gives 50 per second.
        int increaseAmount = Mathf.CeilToInt((data.FinishAmount - data.StartingAmount) / Duration);
        float time = 0;
        // The text is written before the end check, so FinishAmount is shown before moving on. If
        // FinishAmount is below StartingAmount, the body never runs and the text is left
        // unchanged.
        while (currentAmount <= data.FinishAmount)
        {
            text.text = (data.AddCommas) ? StringUtils.AddCommasToInt(currentAmount) : currentAmount.ToString();
            if (currentAmount >= data.FinishAmount)
                break;

            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();

            // Rounding up after adding rate × frame time advances by at least 1 per frame for a
            // positive rate (50 × 0.016 = 0.8, so +1). Min clamps the result to FinishAmount.
            currentAmount = Mathf.Min(Mathf.CeilToInt(currentAmount + increaseAmount * Time.deltaTime), data.FinishAmount);
        }
        TriggerNextAction();
    }
	
	private IEnumerator DoRectSizeToParent()
    {
        if (LogDebugEnabled)
            Debug.Log("Rect size to parent " + Target.name);

        // This searches Target and its children for the component holding the bar and its cached
        // full size.
        OrcaAnimRectSizeToParentData data = Target.GetComponentInChildren<OrcaAnimRectSizeToParentData>();
        if (data == null)
        {
            Logger.ErrorCh(LogChannels.GAME, "No OrcaAnimRectSizeToParentData on: " + Target.name);
            TriggerNextAction();
            yield break;
        }
        
        Target.gameObject.SetActive(true);
		FireSeqStarted();
        

        float time = 0;
        while (time < Duration)
        {
            // into runs from 0 toward 1 as time nears Duration; for example, 0.4 s of 0.8 s gives
            // 0.5.
            float into = time / Duration;
            data.SetIntoPercentage(into);
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        TriggerNextAction();
    }

    private IEnumerator DoScaleIn()
    {
        if (LogDebugEnabled)
            Debug.Log("Scale In " + Target.name);


        // The authored scale becomes the tween end point. Growing from zero with OutElastic
        // overshoots and then settles.
        Vector3 destinationScale = Target.transform.localScale;
        Target.transform.localScale = Vector3.zero;
        Target.gameObject.SetActive(true);

        FireSeqStarted();
        bool done = false;
        
        DOTween.To(() => Target.transform.localScale, x => Target.transform.localScale = x, destinationScale, Duration).SetEase(Ease.OutElastic).OnComplete(()=>
        {
            done = true;
        });
        
        while (!done)
        {
            yield return new WaitForEndOfFrame();
        }
        TriggerNextAction();
    }

    private IEnumerator DoBounceAppearIn()
    {
        if (LogDebugEnabled)
            Debug.Log("BounceIn " + Target.name);

        Vector3 startingPosition = Target.transform.position;
        // The target rises 1 world unit over the first half of Duration, then drops back to its
        // original position with an elastic ease over the second half.
        Vector3 upPosition = Target.transform.position + new Vector3(0, 1, 0);

        // An AlphaTween component is added to the target on each run, with its duration set to a
        // quarter of Duration.
        AlphaTween alpha = Target.gameObject.AddComponent<AlphaTween>();
        alpha.duration = Duration * 0.25f;

        Target.gameObject.SetActive(true);

        FireSeqStarted();
        bool done = false;


        DOTween.Sequence()
            .Append(DOTween.To(() => Target.transform.position, x => Target.transform.position = x, upPosition, Duration * 0.5f).SetEase(Ease.InOutCubic))
            .Append(DOTween.To(() => Target.transform.position, x => Target.transform.position = x, startingPosition, Duration * 0.5f).SetEase(Ease.OutElastic)).OnComplete(()=>
            {
                done = true;
            });


        while (!done)
        {
            yield return new WaitForEndOfFrame();
        }
        TriggerNextAction();
    }

    private IEnumerator DoFadeIn()
    {
        if (LogDebugEnabled)
            Debug.Log("FadeIn " + Target.name);

        Target.SetActive(true);
        FireSeqStarted();
        // FadeAll only starts CrossFadeAlpha on the graphics; the fixed wait below is what holds
        // the step open for Duration.
        FadeAll(Target, 0, 1);

        yield return new WaitForSeconds(Duration);
        TriggerNextAction();
    }

    void Fade(TMPro.TextMeshProUGUI[] textSymbols, float startAlpha, float targetAlpha)
    {
        foreach (TMPro.TextMeshProUGUI renderer in textSymbols)
        {
            // A zero-length cross-fade snaps the graphic to startAlpha whatever its current alpha.
            // The second call then animates to targetAlpha over Duration.
            renderer.CrossFadeAlpha(startAlpha, 0, true);
            if (LogDebugEnabled)
                Debug.Log("Fade " + renderer.name);

            renderer.CrossFadeAlpha(targetAlpha, Duration, false);
        }
    }

    void Fade(Text[] textSymbols, float startAlpha, float targetAlpha)
    {
        foreach (Text renderer in textSymbols)
        {
            renderer.CrossFadeAlpha(startAlpha, 0, true);
            if (LogDebugEnabled)
                Debug.Log("Fade " + renderer.name);

            renderer.CrossFadeAlpha(targetAlpha, Duration, false);
        }
    }

    void Fade(Image[] images, float startAlpha, float targetAlpha)
    {
        foreach (Image image in images)
        {
            image.CrossFadeAlpha(startAlpha, 0, true);
            if (LogDebugEnabled)
                Debug.Log("Fade " + image.name);

            image.CrossFadeAlpha(targetAlpha, Duration, false);
        }
    }

    void FadeAll(GameObject gameObject, float startAlpha, float targetAlpha)
    {
        // Each component type is gathered from the object and then from its hierarchy.
        // GetComponentsInChildren also returns the object's own components.
        Fade(gameObject.GetComponents<TMPro.TextMeshProUGUI>(), startAlpha, targetAlpha);
        Fade(gameObject.GetComponentsInChildren<TMPro.TextMeshProUGUI>(), startAlpha, targetAlpha);

        Fade(gameObject.GetComponents<Text>(), startAlpha, targetAlpha);
        Fade(gameObject.GetComponentsInChildren<Text>(), startAlpha, targetAlpha);

        Fade(gameObject.GetComponents<Image>(), startAlpha, targetAlpha);
        Fade(gameObject.GetComponentsInChildren<Image>(), startAlpha, targetAlpha);
    }

    private IEnumerator DoFadeOut()
    {
        if (LogDebugEnabled)
            Debug.Log("FadeOut " + Target.name);

        // The target is activated so the fade is visible. It stays active afterwards, with its
        // graphics at alpha 0.
        Target.gameObject.SetActive(true);
        FireSeqStarted();
        FadeAll(Target, 1, 0);

        yield return new WaitForSeconds(Duration);
        TriggerNextAction();
    }

    private void DoAppear()
    {
        if (LogDebugEnabled)
            Debug.Log("Appear " + Target.name);

        // Appear activates the target at once, with no tween, and does not fire the sequence-start
        // event.
        Target.gameObject.SetActive(true);
        TriggerNextAction();
    }

    private void DoDisappear()
    {
        if (LogDebugEnabled)
            Debug.Log("Disappear " + Target.name);

        FireSeqStarted();
        // PreDoDisappear activated the object so it stays visible through the delay; it is hidden
        // only now.
        Target.gameObject.SetActive(false);
        TriggerNextAction();
    }

    private void PreDoDisappear()
    {
        if (LogDebugEnabled)
            Debug.Log("PreDisappear " + Target.name);

        FireSeqStarted();
        Target.gameObject.SetActive(true);
    }

    private IEnumerator DoSubtleBounceIn()
    {
        if (LogDebugEnabled)
            Debug.Log("SubtleBounceIn " + Target.name);

        Vector3 startingPosition = Target.transform.position;
        // This uses the same two-part motion as BounceAppearIn, but only 0.25 units high,
        // returning with an OutBack ease that slightly overshoots.
        Vector3 upPosition = Target.transform.position + new Vector3(0, 0.25f, 0);

        AlphaTween alpha = Target.gameObject.AddComponent<AlphaTween>();
        alpha.duration = Duration * 0.25f;

        Target.gameObject.SetActive(true);

        FireSeqStarted();
        bool done = false;


        DOTween.Sequence()
            .Append(DOTween.To(() => Target.transform.position, x => Target.transform.position = x, upPosition, Duration * 0.5f).SetEase(Ease.InOutCubic))
            .Append(DOTween.To(() => Target.transform.position, x => Target.transform.position = x, startingPosition, Duration * 0.5f).SetEase(Ease.OutBack)).OnComplete(()=>
            {
                done = true;
            });


        while (!done)
        {
            yield return new WaitForEndOfFrame();
        }
        TriggerNextAction();
    }


    /// <summary>
    /// Clearing after invoking makes later calls no-ops. So with immediate, the call at the end of
    /// the animation does not start the next step a second time.
    /// </summary>
    private void TriggerNextAction()
    {
        if (nextAction != null)
        {
            if (LogDebugEnabled)
                Debug.Log("Next Action from ");

            nextAction();
            nextAction = null;
        }
    }

    /// <summary>
    /// Most routines call this on their first visible frame; every handler added by Start stays in
    /// sequenceStartedAction.
    /// </summary>
    private void FireSeqStarted()
    {
        if (sequenceStartedAction != null)
            sequenceStartedAction();
    }


} // class OrcaAnimSequenceStep
