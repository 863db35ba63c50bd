/*
 * Shows and hides tutorial GameObjects for the player's current control mode. The serializer fills
 * Entries with one entry per control mode. EnsureActiveEntry picks the first entry whose
 * ControlType matches TutorialUtils.GetCurrentControlMode and caches it. Every public Show, Is and
 * Has method calls EnsureActiveEntry first, so they work even before Start has run. Each does
 * nothing, or returns false, when no entry matched or the needed object is unassigned.
 */
using System;
using UnityEngine;

#pragma warning disable 0649 // assigned by a serializer

public class RaceHudControlTutorial : MonoBehaviour
{
	[Serializable]
	public class RaceHudControlTutorialEntry
	{
		public TutorialUtils.ControlMode ControlType;
		public GameObject ControlTutorial;
		public GameObject HeavyControlTutorial;
		public GameObject BoostPadTutorialFirst;
		public GameObject BoostPadTutorialSecond;
		public GameObject BoostPadTutorialCommonFirst;
		public GameObject BoostPadTutorialCommonSecond;
		public GameObject WeaponBoxTutorial;
	}

	public RaceHudControlTutorialEntry[] Entries; // list of tutorials for each control type
	/// <summary>
	/// Stays null until a match is found; once set it is never looked up again, so a later change
	/// of control mode keeps the first entry.
	/// </summary>
	private RaceHudControlTutorialEntry ActiveEntry; // the active entry matching the input mode we are in

	private void Start()
	{
		EnsureActiveEntry();
	}

    /// <summary>
    /// Find the tutorial entry for our io type if we haven't already.
    /// </summary>
	private void EnsureActiveEntry()
	{
		// A null cache repeats the search on each call, so an unmatched mode logs the error below
		// every time a public method runs.
		if( ActiveEntry == null )
		{
			TutorialUtils.ControlMode controlMode = TutorialUtils.GetCurrentControlMode();
			// find the tutorial entry for our current control 
			foreach( RaceHudControlTutorialEntry entry in Entries )
			{
				if( entry.ControlType == controlMode )
				{
					ActiveEntry = entry;
					// With duplicate entries for one mode, the first in array order wins.
					break;
				}
			}
		}
		
		// error if we didn't find one
		if( ActiveEntry == null )
		{
			Logger.ErrorCh( "UI", "Couldn't find tutorial entry for current control scheme.", TutorialUtils.GetCurrentControlMode() );
		}
	}

    public void ShowControlTutorial(bool show)
    {
        EnsureActiveEntry();
        if (ActiveEntry != null && ActiveEntry.ControlTutorial != null)
        {
            ActiveEntry.ControlTutorial.SetActive(show);
        }
    }
    
    public bool IsControlTutorialActive()
    {
        EnsureActiveEntry();
        // activeInHierarchy is false if any parent is inactive, even after SetActive(true) on this
        // object.
        return ActiveEntry != null && ActiveEntry.ControlTutorial != null && ActiveEntry.ControlTutorial.activeInHierarchy;
    }

	public void ShowHeavyControlTutorial(bool show)
	{
        EnsureActiveEntry();
		if (ActiveEntry != null && ActiveEntry.HeavyControlTutorial != null)
		{
			ActiveEntry.HeavyControlTutorial.SetActive(show);
		}
	}

	public bool IsHeavyControlActive()
	{
		EnsureActiveEntry();
		return ActiveEntry != null && ActiveEntry.HeavyControlTutorial != null && ActiveEntry.HeavyControlTutorial.activeInHierarchy;
	}

    public void ShowBoostPadTutorial(bool show, bool firstTutorial = true)
    {
        EnsureActiveEntry();
        if (ActiveEntry != null)
        {
            // firstTutorial chooses between the First and Second objects of both the
            // control-specific pair and the common boost pad pair.
            GameObject boostPadTutorialControls = firstTutorial ? ActiveEntry.BoostPadTutorialFirst : ActiveEntry.BoostPadTutorialSecond;
            if (boostPadTutorialControls != null)
            {
                boostPadTutorialControls.SetActive(show);
                OrcaTutorialEvents.Phase phase = firstTutorial ? OrcaTutorialEvents.Phase.FirstControlPass : OrcaTutorialEvents.Phase.SecondControlPass;
                // The analytics event is sent whenever the control-specific object exists, whether
                // show is true or false; the common object alone sends nothing.
                OrcaAnalytics.TrackTutorialEvent(phase);
            }

            GameObject boostPadTutorialCommon = firstTutorial ? ActiveEntry.BoostPadTutorialCommonFirst : ActiveEntry.BoostPadTutorialCommonSecond;
            if (boostPadTutorialCommon != null)
            {
                boostPadTutorialCommon.SetActive(show);
            }
        }
    }

    public bool HasBoostPadTutorial()
    {
        EnsureActiveEntry();
        // True if at least one pair, control-specific or common, has both its first and second
        // objects assigned; a pair with only one side set does not count.
        return ActiveEntry != null && 
                ((ActiveEntry.BoostPadTutorialFirst != null && ActiveEntry.BoostPadTutorialSecond != null) || 
                (ActiveEntry.BoostPadTutorialCommonFirst != null && ActiveEntry.BoostPadTutorialCommonSecond != null));
    }
	
	public void ShowWeaponBoxTutorial( bool show )
	{
		EnsureActiveEntry();
		if (ActiveEntry != null && ActiveEntry.WeaponBoxTutorial != null)
		{
			ActiveEntry.WeaponBoxTutorial.SetActive(show);
		}
	}
	
	public bool IsWeaponBoxTutorialActive()
	{
		EnsureActiveEntry();
		return ActiveEntry != null && ActiveEntry.WeaponBoxTutorial != null && ActiveEntry.WeaponBoxTutorial.activeInHierarchy;
	}
	
	public bool HasWeaponBoxTutorial()
	{
		EnsureActiveEntry();
		return ActiveEntry != null && ActiveEntry.WeaponBoxTutorial != null;
	}
	
}
