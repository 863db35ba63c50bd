/*
 * Drives the loadout screen for a multiplayer room, reading and writing the shared room state held
 * by the MultiplayerLoadoutState taken from the session on start. OnStart gets the loadout data
 * for the room's race type and, for the party host, seeds the party kart level. After that, Update
 * polls the room every frame and repopulates the track, kart level and pro mode label whenever
 * they differ from the locally cached copies; it also drives the countdown text and the host-only
 * buttons. Kart and character changes are reported through LoadoutChanged. Kart, character, track
 * and kart-level changes are ignored once ReadyClick has set readyClicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;
using com.torvinex.orca.model;

public class LoadOutMenuMultiplayer : LoadOutMenu
{
    private KartLoadoutData loadoutData;
    private MultiplayerLoadoutState loadoutState;
    /// <summary>
    /// Local copy of the room's party kart level. Update compares it with the room value to know
    /// when to refresh the level and kart display.
    /// </summary>
    private int partyKartLevel;
    /// <summary>
    /// Set by ReadyClick. It blocks further loadout edits and makes Update hide the host controls.
    /// </summary>
    private bool readyClicked;

    [SerializeField]
    private OrcaButton HomeButton;

    protected override void OnEnable()
    {
        // Re-enables the home button each time the menu is shown, because HomeClicked disables it.
        if (HomeButton != null)
        {
            HomeButton.interactable = true;
        }

        base.OnEnable();
    }

    protected override void ToggleDebugContent()
    {
        // The pro mode container is shown only when hidden content is enabled on the device.
        GameObjectUtils.SetActiveIfExists(ProModeContainer, DeviceSettings.ShowHiddenContent);
        base.ToggleDebugContent();
    }


    protected override void OnStart()
    {
        loadoutState = Session.Instance.Multiplayer.State as MultiplayerLoadoutState;
        // Without a loadout state there is no room to read, so the error is logged and the menu
        // deactivates itself instead of running.
        if (null == loadoutState)
        {
            Logger.ErrorCh("Multiplayer", ErrorCodes.MultiplayerInvalidState, "LoadOutMenu started outside of " + typeof(MultiplayerLoadoutState));
            this.gameObject.SetActive(false);
            return;
        }
        loadoutData = profile.Multiplayer.GetLoadoutData(loadoutState.Multiplayer.MultiplayerType);

        // Preselects a kart suited to the room's track.
        loadoutData.SelectMatchingKart(loadoutState.Room.Track);


        // Only the party host sets the party kart level. It uses the current arena's value when an
        // arena exists and otherwise the configured default; other clients pick the value up from
        // the room in Update.
        if (loadoutState.Multiplayer.MultiplayerType == RaceType.Party &&  loadoutState.Multiplayer.IsMasterClient)
        {
            var arena = Session.Instance.Profile.Arena.GetCurrentArena();
            if (null != arena)
            {
                loadoutState.Room.PartyKartLevel = arena.partyKartLevel;
            }
            else
            {
                loadoutState.Room.PartyKartLevel = Config.Shared.Settings.Multiplayer.partyModeKartLevel;
            }
        }
        // With zero or one kart, the switch buttons stay visible but are made non-interactive.
        if (loadoutData.GetNumAvailableKarts() <= 1)
        {
            foreach (var kartSelectButton in KartSelectButtons)
            {
                kartSelectButton.interactable = false;
            }
        }

        this.PopulateProMode();
    }

    public override void PopulateKartAndCharacter()
    {
        PopulateKartAndCharacter(loadoutData);

        foreach (var p in PassiveSymbols)
        {
            p.Populate(loadoutData, null);
        }

        if (PowerLevel != null)
        {
            var kart = loadoutData.GetSelectedKart();

            // Party races use the cached partyKartLevel, which PopulateKartLevel refreshes from
            // the room, instead of the level held in the loadout data.
            if (loadoutState.Multiplayer.MultiplayerType == RaceType.Party)
            {
                PowerLevel.Populate(kart.id, partyKartLevel);
            }
            else
            {
                PowerLevel.Populate(loadoutData, kart.id);
            }
        }
    }

    public void HomeClicked()
    {
        // Disabled first so that repeated taps do not ask to leave the room again.
        HomeButton.interactable = false;
        Session.Instance.Multiplayer.ExitRoom();
    }

    public override void PopulateTrack()
    {
        PopulateTrack(loadoutState.Room.Track);
    }

    public void NextKart()
    {
        if (!readyClicked)
        {
            NextKart(loadoutData);
            loadoutState.LoadoutChanged(loadoutData);
        }
    }

    public void PrevKart()
    {
        if (!readyClicked)
        {
            PrevKart(loadoutData);
            loadoutState.LoadoutChanged(loadoutData);
        }
    }


    void Update()
    {
        // The room can be missing when OnStart has bailed out, so nothing is polled then.
        if (null == profile || null == loadoutState || null == loadoutState.Room)
        {
            return;
        }

        // Redraws the track whenever the room's track no longer matches the one shown, whether
        // this client or another changed it.
        if (this.selectedTrack != loadoutState.Room.Track)
        {
            this.PopulateTrack(loadoutState.Room.Track);
        }

        // PopulateKartLevel copies the room value into partyKartLevel, so this branch runs once
        // per change, not every frame.
        if (this.partyKartLevel != loadoutState.Room.PartyKartLevel)
        {
            this.PopulateKartLevel();
            this.PopulateKartAndCharacter();
        }

        if (this.proModeEnabled != loadoutState.Room.ProModeEnabled)
        {
            this.proModeEnabled = loadoutState.Room.ProModeEnabled;
            this.PopulateProMode();
        }

        // The countdown is hidden each frame and shown again only while the room has a loadout end
        // time. Once the remaining time reaches zero, the label stays visible but empty.
        this.startsIn.gameObject.SetActive(false);
        if (loadoutState.Room.LoadOutEndTime != null)
        {
            this.startsIn.gameObject.SetActive(true);

            long msecs = MsecsRemaining();
            startsIn.gameObject.SetActive(true);

            if (msecs > 0)
            {
                // The remaining milliseconds are turned into a TimeSpan, formatted as a short
                // string and substituted for [time] in the translated text.
                var time = DateUtils.CreateShortTimeSpanString(System.TimeSpan.FromMilliseconds(msecs), "");
                var str = Lang.Tran("loadout.startsin", new System.Collections.Generic.Dictionary<string, string>
                {
                    { "time", time }
                }, "STARTS IN [time]");

                this.startsIn.text = str;
            }
            else
            {
                this.startsIn.text = "";
            }
        }

        // Track buttons are shown only to a party host who has not pressed ready. The IsActive
        // checks avoid calling SetActive when nothing would change.
        if (!readyClicked && loadoutState.IsMasterClient && loadoutState.Multiplayer.MultiplayerType == RaceType.Party)
        {
            if (!PrevTrackButton.IsActive())
            {
                PrevTrackButton.gameObject.SetActive(true);

            }
            if (!NextTrackButton.IsActive())
            {
                NextTrackButton.gameObject.SetActive(true);
            }
        }
        else
        {
            if (PrevTrackButton.IsActive())
            {
                PrevTrackButton.gameObject.SetActive(false);

            }
            if (NextTrackButton.IsActive())
            {
                NextTrackButton.gameObject.SetActive(false);
            }
        }

        // The same condition controls the kart level and pro mode buttons.
        if (!readyClicked && loadoutState.IsMasterClient && loadoutState.Multiplayer.MultiplayerType == RaceType.Party)
        {
            if (IncKartLvlButton != null)
            {
                this.IncKartLvlButton.gameObject.SetActive(true);
            }

            if (DecKartLvlButton != null)
            {
                this.DecKartLvlButton.gameObject.SetActive(true);
            }

            if (ProModeButton != null)
            {
                this.ProModeButton.gameObject.SetActive(true);
            }
        }
        else
        {
            if (IncKartLvlButton != null)
            {
                this.IncKartLvlButton.gameObject.SetActive(false);
            }

            if (DecKartLvlButton != null)
            {
                this.DecKartLvlButton.gameObject.SetActive(false);
            }

            if (ProModeButton != null)
            {
                this.ProModeButton.gameObject.SetActive(false);
            }
        }
    }

    public override void NextChar()
    {
        if (!readyClicked)
        {
            base.NextChar();
            loadoutState.LoadoutChanged(loadoutData);
        }
    }

    public override void PrevChar()
    {
        if (!readyClicked)
        {
            base.PrevChar();
            loadoutState.LoadoutChanged(loadoutData);
        }
    }

    private long MsecsRemaining()
    {
        return loadoutState.Room.TimeRemainingLoadingOutMsecs();
    }

    public override void ReadyClick()
    {
        if (!this.readyClicked)
        {
            if (profile == null)
            {
                Logger.WarnCh("comms", "Loadout menu ready clicked - profile was null");
                return;
            }

            if (loadoutState.Room == null)
            {
                Logger.WarnCh("comms", "Loadout menu ready clicked - Room was null");
                return;
            }

            // Set before SetUserReady so that any edit after this point is rejected.
            readyClicked = true;
            loadoutState.SetUserReady(loadoutData);

            // The button is disabled and relabelled to show that the menu is now waiting on the
            // other players.
            if (ReadyButton.interactable)
            {
                ReadyButton.interactable = false;
            }

            if (ReadyButton)
            {
                ReadyButton.text = Lang.Tran("wait.for.players", "Waiting...");
            }
        }


    }

    [SerializeField]
    private GameObject ProModeContainer;
    [SerializeField]
    private Text ProModeText;
    [SerializeField]
    private Button ProModeButton;
    /// <summary>
    /// Local copy of the room's pro mode flag. Update compares it with Room.ProModeEnabled and
    /// refreshes the label when they differ.
    /// </summary>
    private bool proModeEnabled;

    public void NextTrack()
    {
        if (!this.readyClicked)
        {
            // The profile's track selection steps forward with the room's pro mode flag passed
            // along. The result becomes the room's track and is redrawn at once.
            var nextTrack = this.profile.Tracks.SelectNext(this.loadoutState.Room.ProModeEnabled);
            this.loadoutState.Room.Track = nextTrack;
            this.PopulateTrack();
        }
    }

    public void PrevTrack()
    {
        if (!this.readyClicked)
        {
            var prevTrack = this.profile.Tracks.SelectPrevious(this.loadoutState.Room.ProModeEnabled);
            this.loadoutState.Room.Track = prevTrack;
            this.PopulateTrack();
        }
    }

    /// <summary>
    /// Wraps around: stepping above the selected kart's maximum level returns to its minimum, so
    /// with levels 1 to 10, level 10 becomes 1. The new value is written to the room, and the
    /// display is refreshed immediately instead of waiting for Update.
    /// </summary>
    public void IncKartLevel()
    {
        if (this.readyClicked)
        {
            return;
        }

        OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
        var l = this.loadoutState.Room.PartyKartLevel;
        l++;
        if (l > OrcaConfigUtils.GetMaxLevel(this.loadoutData.GetSelectedKart()))
        {
            l = OrcaConfigUtils.GetMinLevel(this.loadoutData.GetSelectedKart());
        }
        this.loadoutState.Room.PartyKartLevel = l;
        this.PopulateKartLevel();
        this.PopulateKartAndCharacter();
    }

    /// <summary>
    /// Mirror of IncKartLevel: stepping below the minimum wraps to the maximum, so with levels 1 to
    /// 10, level 1 becomes 10.
    /// </summary>
    public void DecKartLvl()
    {
        if (this.readyClicked)
        {
            return;
        }

        OrcaButton.PlaySound(OrcaButtonSoundType.Minor);
        var l = this.loadoutState.Room.PartyKartLevel;
        l--;
        if (l < OrcaConfigUtils.GetMinLevel(this.loadoutData.GetSelectedKart()))
        {
            l = OrcaConfigUtils.GetMaxLevel(this.loadoutData.GetSelectedKart());
        }
        this.loadoutState.Room.PartyKartLevel = l;
        this.PopulateKartLevel();
        this.PopulateKartAndCharacter();
    }

    protected override void PopulateKartLevel()
    {
        // Caching the room value here is what stops Update from refreshing the level every frame.
        this.partyKartLevel = this.loadoutState.Room.PartyKartLevel;

        if (loadoutState.Multiplayer.MultiplayerType == RaceType.Party)
        {
            if (KartLvlLabel != null)
            {
                this.KartLvlLabel.text = Lang.Tran("prty-krt-lvl", new Dictionary<string, string>
                {
                    { "lvl", string.Empty + this.loadoutState.Room.PartyKartLevel }
                },
                "Level [lvl]");
            }
        }
        else
        {
            base.PopulateKartLevel();
        }
    }

    public void ToggleProMode()
    {
        // The flag is written to the room before the track step, so NextTrack or PrevTrack passes
        // the new mode to the track selection.
        var current = this.loadoutState.Room.ProModeEnabled;
        this.loadoutState.Room.ProModeEnabled = !current;

        if (current) // We are now disabled pro mode
        {
            NextTrack();
        }
        else // We are now enabling pro mode
        {
            PrevTrack();
        }
    }

    private void PopulateProMode()
    {
        // The label follows the local proModeEnabled copy, which Update syncs from the room.
        if (this.ProModeText != null)
        {
            if (this.proModeEnabled)
            {
                this.ProModeText.text = "Pro Mode Enabled";
            }
            else
            {
                this.ProModeText.text = "Pro Mode Disabled";
            }
        }
    }

    public static void Show()
    {
        RootUI.Instance.AddDialogAsset<LoadOutMenuTutorial>(Config.Shared.Settings.UI.tutorialLoadoutMenu);
    }
}
