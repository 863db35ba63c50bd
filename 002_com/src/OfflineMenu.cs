/*
 * Offline race setup screen: the player cycles kart, character, track, arena, AI rating and kart
 * level, previews the kart and character, and starts a practice or ghost race. The five selections
 * other than track are loaded from PlayerPrefs in Awake and written back by Save, which every
 * Populate method calls, so each change is persisted at once. Karts come from a local loadout
 * holding every kart at its minimum level, not from the player's own karts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;
using System.Collections.Generic;
using com.torvinex.orca;

public class OfflineMenu : MonoBehaviour
{
	private const string prefabPath = "UI/OfflineMenu";
	private const string OFFLINE_SELECTED_KART = "Offline_SelectedKart";
	private const string OFFLINE_SELECTED_CHARACTER = "Offline_SelectedCharacter";
	private const string OFFLINE_SELECTED_ELO = "Offline_Elo";
	private const string OFFLINE_KART_LEVEL = "Offline_KartLevel";
	private const string OFFLINE_ARENA = "Offline_Arena";

	private UserProfile profile;
  private KartCharacterUIRenderer kartPreviewRenderer;
  private KartLoadoutData loadout;
  /// <summary>
  /// Awake calls Load first, so the stored rating (0 when none was saved) replaces this initial
  /// value.
  /// </summary>
  private int eloNumber = 800;
	private int startingKartIndex;
	private int selectedCharacterIndex;
	private int prevCharacterIndex;
	private int selectedArenaIndex;
	private int kartLevelNumber;

	[SerializeField] Text arenaName = null;
	[SerializeField] Text kartName = null;
	[SerializeField] Text trackName = null;
	[SerializeField] Text charName = null;
	[SerializeField] RawImage kartPreview = null;
	[SerializeField] GameObject connecting = null;
	[SerializeField] Text aiLevel = null;
	[SerializeField] Text kartLevel = null;

	Multiplayer multiplayer;
	List<AiGroupTemplate> SortedAiGroups;

	public static OfflineMenu Show()
	{
		var prefab = AssetLoader.LoadResource<OfflineMenu>(prefabPath);
		if (prefab != null)
		{
			// put prefab in the HUD
			var instance = RootUI.Instance.AddPrefabToHud(prefab);
			Sound.SwitchMusic("MainMenu");
			return instance;
		}

		return null;
	}

  private void Awake()
  {
		// Load must run first: the checks below and the Populate calls read the indices it
		// restores.
		Load();

		profile = Session.Instance.Profile;
    loadout = new KartLoadoutData();
    foreach (var kart in Config.Shared.KartDatabase)
    {
      // add all karts at their minimum level
      loadout.AddKart(kart, OrcaConfigUtils.GetMinLevel(kart), 0, 0);
    }

		// A stored kart index past the end of the database falls back to the first kart, and
		// Math.Max below does the same for a negative one.
		if (startingKartIndex >= Config.Shared.KartDatabase.Length)
		{
			startingKartIndex = 0;
		}
    loadout.SetSelectedKart(Config.Shared.KartDatabase[Math.Max(startingKartIndex, 0)].id);

		// A stored character index outside the current list falls back to the first character.
		if (selectedCharacterIndex < 0 || selectedCharacterIndex >= Config.Shared.CharacterDatabase.Count())
		{
			selectedCharacterIndex = 0;
		}

		multiplayer = Session.Instance.Multiplayer;

    if (kartPreviewRenderer == null)
    {
      kartPreviewRenderer = gameObject.AddComponent<KartCharacterUIRenderer>();
      kartPreviewRenderer.Rotates = true;
    }

    kartPreviewRenderer.SetDestination(kartPreview);

    // These run after the loadout and renderer exist because each one ends in Save, which reads
    // the loadout's selected kart.
    PopulateKartAndCharacter();
		PopulateTrack();
		PopulateAILevel();
		PopulateKartLevel();
		PopulateArena();
  }

	public void PopulateKartAndCharacter()
  {
    if(kartPreviewRenderer == null)
    {
      kartPreviewRenderer = gameObject.AddComponent<KartCharacterUIRenderer>();
    }

    var character = Config.Shared.CharacterDatabase[selectedCharacterIndex];

		kartPreviewRenderer.SetKart(loadout.GetSelectedKart(), character, loadout.GetSelectedKartSkin(), loadout.GetSelectedKartTint(), transform, 0f, 0f, 1f);
		// The intro animation plays only when the character differs from the one last rendered, so
		// kart-only changes skip it.
		if (prevCharacterIndex != selectedCharacterIndex)
		{
			kartPreviewRenderer.PlayIntoAnimation();
		}

		var kartTemplate = loadout.GetSelectedKart();
		if (kartTemplate != null)
		{
			kartName.text = Lang.Tran(kartTemplate.name);
		}
		if (character != null && charName != null)
		{
			charName.text = Lang.Tran(character.name);
		}

		prevCharacterIndex = selectedCharacterIndex;

		// Rechecks the kart level against the newly selected kart through ClampKartLevel.
		PopulateKartLevel();
		Save();
  }

	public void PopulateArena()
	{
		if (selectedArenaIndex >= 0 && selectedArenaIndex < Config.Shared.ArenaDatabase.Length)
		{
			var arena = Config.Shared.ArenaDatabase[selectedArenaIndex];
			if (arena != null)
			{
				arenaName.text = Lang.Tran(arena.name);
			}
		}
		Save();
	}

	public void PopulateTrack()
	{
		var track = profile.Tracks.GetSelectedTrack();
		if (track != null)
		{
			trackName.text = Lang.Tran(track.name);
		}
		Save();
	}

	void PopulateAILevel()
	{
		aiLevel.text = string.Empty + eloNumber;
		Save();
	}

	void PopulateKartLevel()
	{
		kartLevelNumber = OrcaConfigUtils.ClampKartLevel(loadout.GetSelectedKart(), kartLevelNumber);
		if (kartLevel != null)
		{
			kartLevel.text = kartLevelNumber.ToString();
		}
		Save();
	}

	void Save()
	{
		// The kart is stored by its index in the kart database, which is how Awake restores it
		// through startingKartIndex.
		PlayerPrefs.SetInt(OFFLINE_SELECTED_KART, ArrayUtils.IndexOf(Config.Shared.KartDatabase, loadout.GetSelectedKart()));
		PlayerPrefs.SetInt(OFFLINE_SELECTED_CHARACTER, selectedCharacterIndex);
		PlayerPrefs.SetInt(OFFLINE_SELECTED_ELO, eloNumber);
		PlayerPrefs.SetInt(OFFLINE_KART_LEVEL, kartLevelNumber);
		PlayerPrefs.SetInt(OFFLINE_ARENA, selectedArenaIndex);
	}

	void Load()
	{
		startingKartIndex = GetSelectedKartIndex();
		selectedCharacterIndex = GetSelectedCharacterIndex();
		eloNumber = GetSelectedEloNumber();
		kartLevelNumber = GetKartLevel();
		selectedArenaIndex = GetArenaIndex();
	}

	/// <summary>
	/// The static getters let other code read the saved offline choices without an instance; each
	/// returns 0 when its key was never saved.
	/// </summary>
	public static int GetSelectedEloNumber()
	{
		return PlayerPrefs.GetInt(OFFLINE_SELECTED_ELO, 0);
	}

	public static int GetSelectedKartIndex()
	{
		return PlayerPrefs.GetInt(OFFLINE_SELECTED_KART, 0);
	}

	public static int GetSelectedCharacterIndex()
	{
		return PlayerPrefs.GetInt(OFFLINE_SELECTED_CHARACTER, 0);
	}

	public static int GetKartLevel()
	{
		return PlayerPrefs.GetInt(OFFLINE_KART_LEVEL, 0);
	}

	public static int GetArenaIndex()
	{
		return PlayerPrefs.GetInt(OFFLINE_ARENA, 0);
	}

  public void NextKart()
  {
    OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
    loadout.SelectNext();
		// Mirrors the choice into the profile's selected kart as well as the local loadout.
		profile.KartLevels.SetSelectedKart(loadout.GetSelectedKart().id);
    PopulateKartAndCharacter();
  }

  public void PrevKart()
  {
    OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
    loadout.SelectPrev();
		profile.KartLevels.SetSelectedKart(loadout.GetSelectedKart().id);
    PopulateKartAndCharacter();
  }

	public void NextTrack()
	{
		OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
		profile.Tracks.SelectNext(false);
		PopulateTrack();
	}

	public void PrevTrack()
	{
		OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
		profile.Tracks.SelectPrevious(false);
		PopulateTrack();
	}

	public void NextChar()
	{
		OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
		selectedCharacterIndex++;
		// Wraps forward, e.g. with 4 characters index 3 becomes 4 % 4 = 0.
		selectedCharacterIndex %= Config.Shared.CharacterDatabase.Count();
		PopulateKartAndCharacter();
	}

	public void PrevChar()
	{
		OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
		selectedCharacterIndex--;
		// Wraps backward, e.g. index 0 becomes Count - 1.
		if (selectedCharacterIndex < 0)
		{
			selectedCharacterIndex = Config.Shared.CharacterDatabase.Count() - 1;
		}
		selectedCharacterIndex %= Config.Shared.CharacterDatabase.Count();
		PopulateKartAndCharacter();
	}

	public void PracticeClick()
	{
		if (multiplayer.Room != null)
		{
			multiplayer.ExitRoom();
		}
		// Leaves any room first, then starts a race with the chosen kart, character, AI rating,
		// kart level and arena; GetArena gives null for an out-of-range index.
		Session.Instance.Scenes.GoToDebugRace(loadout.GetSelectedKart(), Config.Shared.CharacterDatabase[selectedCharacterIndex], eloNumber, kartLevelNumber, GetArena());
	}

	public void GhostClick()
	{
		if (multiplayer.Room != null)
		{
			multiplayer.ExitRoom();
		}
		// The ghost race takes its track from the profile's selection rather than an index kept
		// here.
		Session.Instance.Scenes.GoToGhostRace(profile.Tracks.GetSelectedTrack(), loadout.GetSelectedKart(), Config.Shared.CharacterDatabase[selectedCharacterIndex], kartLevelNumber);
	}

	private ArenaTemplate GetArena()
	{
		ArenaTemplate arena = null;
		if (selectedArenaIndex >= 0 && selectedArenaIndex < Config.Shared.ArenaDatabase.Length)
		{
			arena = Config.Shared.ArenaDatabase[selectedArenaIndex];
		}
		return arena;
	}

	public void PrevAILevel()
	{
		// Steps the AI rating by 50, e.g. 800 to 750, then shows and saves it.
		eloNumber -= 50;
		PopulateAILevel();
	}

	public void NextAILevel()
	{
		eloNumber += 50;
		PopulateAILevel();
	}

	public void PrevArena()
	{
		selectedArenaIndex--;
		// Wraps to the last arena, e.g. with 5 arenas index 0 becomes 4.
		if (selectedArenaIndex < 0)
		{
			selectedArenaIndex = Config.Shared.ArenaDatabase.Length - 1;
		}
		PopulateArena();
	}

	public void NextArena()
	{
		selectedArenaIndex++;
		// Wraps past the last arena back to 0.
		if (selectedArenaIndex >= Config.Shared.ArenaDatabase.Length)
		{
			selectedArenaIndex = 0;
		}
		PopulateArena();
	}

	public void PrevKartLevel()
	{
		// The raw step is checked by PopulateKartLevel against the selected kart.
		kartLevelNumber--;
		PopulateKartLevel();
	}

	public void NextKartLevel()
	{
		kartLevelNumber++;
		PopulateKartLevel();
	}

	public void GoOnlineClicked()
	{
		Session.Instance.StartLoginFlow();
	}

	private void Update()
	{
		// Shows the connecting object every frame exactly while the connection provider reports a
		// connection.
		connecting.SetActive(Session.Instance.ConnectionProvider.HasConnection);
	}

	void OnDestroy()
	{
		// Destroys the preview renderer added to this object.
		if(kartPreviewRenderer != null)
		{
			kartPreviewRenderer.Destroy();
		}
	}
}
