/*
 * Lists characters in a grid, one entry per visible character, or every character when
 * DeviceSettings.ShowHiddenContent is set. Entries are sorted by sortOrder and marked owned or
 * not. Repopulate clears the grid and rebuilds it; it runs in Awake and again whenever a character
 * unlocks or the debug toggle changes. Start staggers the entries' appear animations, and
 * OnDestroy removes both handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca.config;
using UnityEngine;

public class DriversTab : TabBase
{
	[SerializeField]
	private ToggleDebugShowHiddenBtn contentDebugBtn;

	public GameObject EntryPrefab;

	public float DriverDelayAppear = 0.4f;

	public float DriverStaggerAppear = 0.2f;

	private List<CharacterEntry> entries;

	public Transform GridContainer;

	private void Awake()
	{
		Repopulate();
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Characters.CharacterUnlocked += Repopulate;
		}
	}

	private void Repopulate()
	{
		// Children are cleared before the profile check, so the grid is empty even when rebuilding
		// stops.
		GameObjectUtils.DestroyChildren(GridContainer.gameObject, false);
		if (!Session.HasProfile)
		{
			Logger.ErrorCh("UI", "No profile to populate the Driver tab. Aborting.");
			return;
		}
		bool allVisible = DeviceSettings.ShowHiddenContent;
		List<CharacterTemplate> list = Config.Shared.CharacterDatabase.Where((CharacterTemplate k) => k.visible || allVisible).ToList();
		// Ascending by sortOrder; for example, sort orders 5, 1, 3 come out as 1, 3, 5.
		list.Sort((CharacterTemplate a, CharacterTemplate b) => a.sortOrder - b.sortOrder);
		entries = new List<CharacterEntry>();
		foreach (CharacterTemplate item in list)
		{
			if (!(EntryPrefab != null))
			{
				continue;
			}
			GameObject gameObject = AssetLoader.Instantiate<GameObject>(EntryPrefab);
			gameObject.transform.SetParentLocal(GridContainer);
			CharacterEntry component = gameObject.GetComponent<CharacterEntry>();
			component.Populate(item, Session.Instance.Profile.Characters.DoesOwnCharacter(item));
			entries.Add(component);
		}
	}

	private void Start()
	{
		if ((bool)contentDebugBtn)
		{
			contentDebugBtn.Changed += Repopulate;
		}
		// Assumes three columns, and delay grows with row plus column, so tiles on the same
		// diagonal appear together. For example, index 4 is row 1, column 1, giving 0.4 + 0.2 × 2
		// = 0.8 s. Entries rebuilt later by Repopulate are not animated by this tab.
		for (int i = 0; entries != null && i < entries.Count; i++)
		{
			int row = i / 3;
			int column = i % 3;
			entries[i].Animate(DriverDelayAppear + DriverStaggerAppear * (float)(row + column));
		}
	}

	private void OnDestroy()
	{
		if ((bool)contentDebugBtn)
		{
			contentDebugBtn.Changed -= Repopulate;
		}
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Characters.CharacterUnlocked -= Repopulate;
		}
	}
}
