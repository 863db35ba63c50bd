/*
 * Plays a list of OrcaAnimSequenceStep entries as a chain, started on Awake, OnEnable or OnClick
 * depending on Trigger. Each step receives DoTrigger as its next callback, so a step starts the
 * following one when it triggers next. listIndex tracks the position reached in the list. Finished
 * steps are counted, and eventOnComplete fires once every step has reported completion.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OrcaAnimationSequencer : MonoBehaviour
{
	public TriggerType Trigger;
	public enum TriggerType
	{
		OnAwake,
		OnEnable,
		OnClick,
	}
	
	public event Action eventOnComplete;

    public event Action eventOnSequenceStart;
	
	[SerializeField]
	private List<OrcaAnimSequenceStep> Sequence;
	private int listIndex = 0;
	/// <summary>
	/// Reset when a run starts, so eventOnComplete fires on each run once the count reaches
	/// Sequence.Count.
	/// </summary>
	private int completeCounter = 0;

    public bool SetAllTargetsInActiveOnAwake;
    public GameObject[] SetInActiveOnAwake;
    public void Awake()
    {
        // Hiding happens before any trigger, so an OnAwake run begins from inactive targets that
        // the steps then reveal.
        if (SetInActiveOnAwake != null)
        {
            foreach (GameObject g in SetInActiveOnAwake)
            {
                if(g != null)
                    g.SetActive(false);
            }
        }

        if(SetAllTargetsInActiveOnAwake && Sequence != null)
        {
            foreach (OrcaAnimSequenceStep step in Sequence)
            {
                if (step.Target != null)
                {
                    step.Target.SetActive(false);
                }
            }
        }

		if(Trigger == TriggerType.OnAwake)
        {
			listIndex = 0;
            DoTrigger();
        }
	}

	public void OnEnable()
	{
		if(Trigger == TriggerType.OnEnable)
		{
			listIndex = 0;
			DoTrigger();
		}
	}

	public void OnClick()
	{
		if(Trigger == TriggerType.OnClick)
		{
			listIndex = 0;
			DoTrigger();
		}
	}

	private void DoTrigger()
	{
        if (Sequence != null && Sequence.Count > listIndex)
        {
            if (listIndex == 0)
                completeCounter = 0;
            // listIndex is advanced before Start because an immediate step calls DoTrigger
            // synchronously from inside Start, and that call must see the next index.
            int currentIndex = listIndex++;
            Sequence[currentIndex].Start(DoTrigger, SequenceOnComplete, SequenceOnStarted, this);
        }
	}

	private void SequenceOnComplete()
    {
        completeCounter++;
        if (completeCounter == Sequence.Count && eventOnComplete != null)
            eventOnComplete();
    }

    private void SequenceOnStarted()
    {
        if (eventOnSequenceStart != null)
            eventOnSequenceStart();
    }

    /// <summary>
    /// Returns the first step that matches predicate, in list order, or null when none match.
    /// </summary>
    public OrcaAnimSequenceStep FindSequenceItem(Predicate<OrcaAnimSequenceStep> predicate)
    {
        foreach (OrcaAnimSequenceStep i in Sequence)
        {
            if (predicate(i))
                return i;
        }
        return null;
    }




} // class OrcaAnimationSequencer
