using System;
using UnityEngine;
using com.torvinex.unityui;

/// <summary>
/// Shows the tutorial objects for the current weapon control mode, with one configured entry per
/// mode.
/// </summary>
public class RaceHudWeaponTutorial : MonoBehaviour
{
	[Serializable]
	public class RaceHudWeaponTutorialEntry
	{
		public TutorialUtils.WeaponMode WeaponType;
		public GameObject WeaponTutorial;
		public GameObject WeaponWhenPausedTutorial;
	}

	public RaceHudWeaponTutorialEntry[] Entries;

	// The active weapon scheme entry.
	private RaceHudWeaponTutorialEntry ActiveEntry;

	private void Start()
	{
		// Make sure we have something to enable or disable.
		EnsureActiveEntry();
	}

	/// <summary>
	/// The entry is looked up once and cached. A later change of weapon mode is not picked up after
	/// a match is found.
	/// </summary>
	private void EnsureActiveEntry()
	{
		if (ActiveEntry == null)
		{
			// Get the active scheme.
			var weaponType = TutorialUtils.GetCurrentWeaponMode();
			// Search for it.
			foreach (var entry in Entries)
			{
				// If several entries share a mode, the first one wins.
				if (entry.WeaponType == weaponType)
				{
					ActiveEntry = entry;
					break;
				}
			}
		}
		// While no entry matches, this logs on every call, and all show and query methods do
		// nothing or return false.
		if (ActiveEntry == null)
		{
			Logger.ErrorCh("UI", "Couldn't find tutorial entry for current weapon scheme.", TutorialUtils.GetCurrentWeaponMode());
		}
	}

	public void ShowWeaponTutorial(bool show)
	{
		// Make sure we have something to enable or disable.
		EnsureActiveEntry();
		// Set the tutorial state.
		if (ActiveEntry != null && ActiveEntry.WeaponTutorial != null)
		{
			ActiveEntry.WeaponTutorial.SetActive(show);
		}
	}

	/// <summary>
	/// Returns true if the weapon tutorial is showing.
	/// </summary>
	public bool IsWeaponTutorialActive()
	{
		// Make sure we have something to enable or disable.
		EnsureActiveEntry();
		return ActiveEntry != null && ActiveEntry.WeaponTutorial != null && ActiveEntry.WeaponTutorial.activeInHierarchy;
	}

	public void ShowWeaponWhenPausedTutorial(bool show)
	{
		// Make sure we have something to enable or disable.
		EnsureActiveEntry();
		// Set the tutorial state.
		if (ActiveEntry != null && ActiveEntry.WeaponWhenPausedTutorial != null)
		{
			ActiveEntry.WeaponWhenPausedTutorial.SetActive(show);
			// The animation is skipped only when hiding; showing lets the sequence play.
			if (!show)
			{
				// If we're hiding, skip the animation.
				var sequence = ActiveEntry.WeaponWhenPausedTutorial.GetComponent<UIAnimSequence>();
				if (sequence != null)
				{
					sequence.Skip();
				}
			}
		}
	}

	public bool IsWeaponWhenPausedActive()
	{
		// Make sure we have something to enable or disable.
		EnsureActiveEntry();
		return ActiveEntry != null && ActiveEntry.WeaponWhenPausedTutorial != null && ActiveEntry.WeaponWhenPausedTutorial.activeInHierarchy;
	}

	public bool HasPausedTutorial()
	{
		// Make sure we have something to enable or disable.
		EnsureActiveEntry();
		return ActiveEntry != null && ActiveEntry.WeaponWhenPausedTutorial != null;
	}
}
