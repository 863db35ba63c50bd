/*
 * Drives the race HUD through a fixed set of screens: pre-race, kart intro, racing, photo finish,
 * custom message, results and rewards. Each screen is a spawned child panel that SetState shows or
 * hides. Start spawns every panel once, wires their continue, skip, quit and share events to this
 * class, creates one name tag per kart, and subscribes to world state changes. Progress comes from
 * panel events through OnContinue and OnSkip, from world events in OnWorldStateChanged, and from
 * Update polling the world and the photo finish flag. Leaving the race goes through OnQuitRace,
 * and OnDestroy removes the world subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using com.torvinex.orca;

public class RaceHud : MonoBehaviour
{
    /// <summary>
    /// Transitions between these values are decided by OnContinue, OnSkip, Update and RaceFinished,
    /// not by their numeric order.
    /// </summary>
    public enum State
    {
        PRERACE = 0,
        PRERACEKARTINTRO,
        RACING,
        PHOTOFINISH,
        CUSTOMMESSAGE,
        RESULTS,
        REWARDS
    }

    public GameObject PreRacePrefab;
    public GameObject PreRaceKartIntroPrefab;
    public GameObject RacePrefab;
    public GameObject PostRacePrefab;
    public GameObject PostRaceCustomMessagePrefab;
    public GameObject PhotoFinishPrefab;
    public GameObject RecordRaceButton;
    public GameObject ShareRaceResultPrefab;
    public CompetitorNameIndicator PlayerTrackingPrefab;
    /// <summary>
    /// Filled by InitPlayerTrackingLabels, then set to null once the player or all players finish,
    /// after its tags have been destroyed.
    /// </summary>
    private List<CompetitorNameIndicator> NameIndicators = new List<CompetitorNameIndicator>();

    public Transform PlayerTrackingParent;

    private RaceHudPreRace PreRace;
    private RaceHudPreRaceKartIntro PreRaceKartIntro;
    private RaceHudRace Race;
    private RaceHudPostRace PostRace;
    private RaceHudPostRaceCustomMessage PostRaceCustomMessage;
    private RaceHudPhotoFinish PhotoFinish;
    
    private KartEntity kart;
    private KartWorld world;

    /// <summary>
    /// Read by DoShare, and assigned only in TakePhotoFinishScreenShot.
    /// </summary>
    private Texture2D PhotoFinishTexture;

    private State state;

    /// <summary>
    /// The player kart and world are taken from the current world view when one exists.
    /// </summary>
    private void Start()
    {
        if (WorldView.Current != null)
        {
            kart = WorldView.Current.GetPlayerKart();
            world = WorldView.Current.World;
        }
        if (world != null)
        {
            world.OnStateChanged += OnWorldStateChanged;
        }

        InitPlayerTrackingLabels(kart);

        // Each panel is spawned into this HUD and given the same kart and world, and only the
        // events that panel exposes are hooked up.
        GameObject preRace = OrcaUtils.SpawnUIPrefabIntoContainer(PreRacePrefab, transform);
        PreRace = preRace.GetComponent<RaceHudPreRace>();
        PreRace.Init(kart, world);
        PreRace.EventOnContinue += OnContinue;
        PreRace.EventOnSkip += OnSkip;

        GameObject preRaceKartIntro = OrcaUtils.SpawnUIPrefabIntoContainer(PreRaceKartIntroPrefab, transform);
        PreRaceKartIntro = preRaceKartIntro.GetComponent<RaceHudPreRaceKartIntro>();
        PreRaceKartIntro.Init(kart, world);
        PreRaceKartIntro.EventOnContinue += OnContinue;
        PreRaceKartIntro.EventOnSkip += OnSkip;

        GameObject race = OrcaUtils.SpawnUIPrefabIntoContainer(RacePrefab, transform);
        Race = race.GetComponent<RaceHudRace>();
        Race.Init(kart, world);
        Race.EventOnContinue += OnContinue;
        Race.EventOnQuit += OnQuitRace;

        GameObject postRace = OrcaUtils.SpawnUIPrefabIntoContainer(PostRacePrefab, transform);
        PostRace = postRace.GetComponent<RaceHudPostRace>();
        PostRace.Init(kart, world);
        PostRace.EventOnContinue += OnContinue;
        PostRace.EventOnQuit += OnQuitRace;
        PostRace.EventOnShare += DoShare;

        GameObject postRaceCustomMessage = OrcaUtils.SpawnUIPrefabIntoContainer(PostRaceCustomMessagePrefab, transform);
        PostRaceCustomMessage = postRaceCustomMessage.GetComponent<RaceHudPostRaceCustomMessage>();
        PostRaceCustomMessage.Init(kart, world);
        PostRaceCustomMessage.EventOnContinue += OnContinue;

        // The photo finish panel wires no events; Update's polling moves the HUD out of that
        // state.
        GameObject photoFinish = OrcaUtils.SpawnUIPrefabIntoContainer(PhotoFinishPrefab, transform);
        PhotoFinish = photoFinish.GetComponent<RaceHudPhotoFinish>();
        PhotoFinish.Init(kart, world);

        // Both flags are cleared before the first SetState, and entering RACING sets
        // PreRaceIntroDone again. Without a world the HUD stays in PRERACE, as Update needs one.
        if (world != null)
        {
            world.PreRaceIntroDone = false;
            world.RaceCountdownDone = false;
        }

        SetState(State.PRERACE);

        // The record button stays visible only if it was active to begin with and recording is
        // possible but not already running. Moving it to the last sibling makes it draw above the
        // panels spawned before it.
        if (RecordRaceButton != null && RecordRaceButton.gameObject.activeSelf)
        {
            var value = SolraRo.ScreenRecording.CanRecordScreen && !SolraRo.ScreenRecording.IsRecording;
            RecordRaceButton.gameObject.SetActive(value);
            RecordRaceButton.transform.SetAsLastSibling();
        }
    }

    private void OnDestroy()
    {
        if (world != null)
        {
            world.OnStateChanged -= OnWorldStateChanged;
        }
    }

    /// <summary>
    /// Spawns a tag for every kart in the view, including the player's own, each inactive until the
    /// HUD enters RACING. The kart list is read from WorldView.Current, not from the argument.
    /// </summary>
    private void InitPlayerTrackingLabels(KartEntity playerKart)
    {
        if (PlayerTrackingPrefab != null) {
            if (WorldView.Current.Karts == null)
            {
                return;
            }
            foreach (KartView kartView in WorldView.Current.Karts)
            {
                GameObject trackingGO = Instantiate(PlayerTrackingPrefab.gameObject, PlayerTrackingParent != null ? PlayerTrackingParent : transform) as GameObject;
                if (trackingGO != null)
                {
                    trackingGO.transform.localScale = Vector3.one;

                    CompetitorNameIndicator comp = trackingGO.GetComponent<CompetitorNameIndicator>();
                    if (comp != null)
                    {
                        comp.Init(kartView, playerKart);
                    }
                    if (NameIndicators == null)
                    {
                        NameIndicators = new List<CompetitorNameIndicator>();
                    }
                    NameIndicators.Add(comp);
                    trackingGO.gameObject.SetActive(false);
                }

            }

        }
    }

    /// <summary>
    /// A countdown start is forwarded to the race panel in any HUD state, while AllPlayersFinished
    /// only ends the race from RACING. From PHOTOFINISH, Update handles the finish once the photo
    /// finish has ended.
    /// </summary>
    private void OnWorldStateChanged(KartWorldState prev, KartWorldState next)
    {
        if (next == KartWorldState.RaceCountdown && Race != null)
        {
            Race.StartCountdownIntro();
        }
        else if (next == KartWorldState.AllPlayersFinished && state == State.RACING)
        {
            RaceFinished();
        }
    }

    /// <summary>
    /// Applies a HUD state to every panel. The pre-race panel is destroyed the first time any other
    /// state is set, and the rest are toggled so that only the matching one is active, with RESULTS
    /// and REWARDS sharing PostRace. PreRace, Race and PostRace are also told the new state.
    /// Entering RACING shows every name tag and marks the world's pre-race intro as done.
    /// </summary>
    private void SetState(State newState)
    {
        state = newState;

        if (PreRace != null) {
            if (state == State.PRERACE)
            {
                PreRace.gameObject.SetActive(true);
            }
            else
            {
                Destroy(PreRace.gameObject);
            }
        }

        if (PreRaceKartIntro != null)
        {
            PreRaceKartIntro.gameObject.SetActive(state == State.PRERACEKARTINTRO);
        }

        if (Race != null)
        {
            if (state == State.RACING)
            {
                foreach (var nameIndicator in NameIndicators) {
                    nameIndicator.gameObject.SetActive(true);
                }
                this.world.PreRaceIntroDone = true;
            }

            Race.gameObject.SetActive(state == State.RACING);
        }

        if (PhotoFinish != null)
        {
            PhotoFinish.gameObject.SetActive(state == State.PHOTOFINISH);
        }

        if (PostRace != null)
        {
            PostRace.gameObject.SetActive(state == State.RESULTS || state == State.REWARDS);
        }

        // Tell each hud to update states based on new hud state
        PreRace.SetState(newState);
        Race.SetState(newState);
        PostRace.SetState(newState);

        if (PostRaceCustomMessage != null)
        {
            PostRaceCustomMessage.gameObject.SetActive(state == State.CUSTOMMESSAGE);
        }
    }

    /// <summary>
    /// Moves one step forward from the current state, and states not listed, such as RACING and
    /// PHOTOFINISH, ignore continue. With ResultsBeforeRewards the order is results, then rewards,
    /// then quit; without it the order is rewards, then results, then quit, which matches the first
    /// screen RaceFinished picks.
    /// </summary>
    private void OnContinue()
    {
        switch (state)
        {
            case State.PRERACE:
                // A tutorial that turns off the lineup camera goes straight to racing, while no
                // setup or no tutorial shows the kart intro.
                if (world.Setup != null && world.Setup.Tutorial != null && !world.Setup.Tutorial.showPreRaceLineupCamera)
                {
                    SetState(State.RACING);
                }
                else
                {
                    SetState(State.PRERACEKARTINTRO);
                }
                break;
            case State.PRERACEKARTINTRO:
                SetState(State.RACING);
                break;
            case State.CUSTOMMESSAGE:
                OnQuitRace();
                break;
            case State.REWARDS:
                if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ResultsBeforeRewards))
                {
                    OnQuitRace();
                }
                else
                {
                    SetState(State.RESULTS);
                }
                break;
            case State.RESULTS:
                if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ResultsBeforeRewards))
                {
                    SetState(State.REWARDS);
                }
                else
                {
                    OnQuitRace();
                }
                break;
        }
    }

    /// <summary>
    /// Skip jumps from either pre-race screen straight to racing and does nothing in any other
    /// state.
    /// </summary>
    private void OnSkip()
    {
        if (state == State.PRERACE || state == State.PRERACEKARTINTRO)
        {
            SetState(State.RACING);
        }
    }

    /// <summary>
    /// Each exit from the multiplayer room is guarded by a non-null room check. An exit can follow
    /// stopping an active recording, queuing an honor reward dialog, or queuing an arena level
    /// dialog.
    /// </summary>
    private void OnQuitRace()
    {
        world.Director.quitRace = true;

        if (SolraRo.ScreenRecording.CanRecordScreen && SolraRo.ScreenRecording.IsRecording)
        {
            SolraRo.ScreenRecording.StopScreenRecordingAndPreview();

            if (Session.Instance.Multiplayer != null && Session.Instance.Multiplayer.Room != null) {
                Session.Instance.Multiplayer.ExitRoom();
            }
        }

        // Both dialogs are given the honor held before the race and the profile's current honor,
        // and report whether they were queued.
        bool isHonorRewardQueued = HonorRewardDialog.ConsiderQueuing(world.Setup.GetPreRaceHonor(), Session.Instance.Profile.Resources.GetHonor());
        if (isHonorRewardQueued && Session.Instance.Multiplayer != null && Session.Instance.Multiplayer.Room != null)
        {
            Session.Instance.Multiplayer.ExitRoom();
        }

        bool isArenaLevelQueued = ArenaLevelProgressDialog.ConsiderQueuing(world.Setup.GetPreRaceHonor(), Session.Instance.Profile.Resources.GetHonor());
        if (isArenaLevelQueued && Session.Instance.Multiplayer != null && Session.Instance.Multiplayer.Room != null)
        {
            Session.Instance.Multiplayer.ExitRoom();
        }
    }

    /// <summary>
    /// The panels are ticked from here: each state updates its own panel, and RACING and
    /// PHOTOFINISH switch on the view's photo finish flag. No state work runs unless both kart and
    /// world are set.
    /// </summary>
    private void Update()
    {
        if (kart != null && world != null)
        {
            switch (state)
            {
                case State.PRERACE:
                    PreRace.DoUpdate();
                    break;
                case State.PRERACEKARTINTRO:
                    PreRaceKartIntro.DoUpdate();
                    break;
                case State.RACING:
                    Race.DoUpdate();
                    if (WorldView.Current.IsPhotoFinishing)
                    {
                        SetState(State.PHOTOFINISH);
                    }
                    break;
                case State.PHOTOFINISH:
                    // The finish is taken only once the photo finish has ended and the world
                    // reports that the player or all players finished; until then the HUD waits in
                    // this state.
                    if (!WorldView.Current.IsPhotoFinishing)
                    {
                        if (world.State == KartWorldState.PlayerFinished || world.State == KartWorldState.AllPlayersFinished)
                        {
                            RaceFinished();
                        }
                    }
                    break;
                case State.CUSTOMMESSAGE:
                    if (PostRaceCustomMessage != null)
                    {
                        PostRaceCustomMessage.DoUpdate();
                    }
                    break;
                case State.RESULTS:
                    PostRace.UpdateResults();
                    break;
                case State.REWARDS:
                    PostRace.UpdateRewards();
                    break;
            }

            // Name tags are destroyed once on finishing, and setting the list to null marks this
            // as done.
            if (world.State == KartWorldState.AllPlayersFinished || world.State == KartWorldState.PlayerFinished)
            {
                if (NameIndicators != null)
                {
                    foreach (var comp in NameIndicators)
                    {
                        Destroy(comp.gameObject);
                    }
                    NameIndicators = null;
                }
            }
        }
            

        if (RecordRaceButton != null && RecordRaceButton.gameObject.activeSelf)
        {
            // Once visible, the record button hides when the world leaves the pre-race, sync and
            // countdown states, and nothing here shows it again.
            RecordRaceButton.gameObject.SetActive(world != null && (world.State == KartWorldState.PreRace || world.State == KartWorldState.PreRaceSync || world.State == KartWorldState.RaceCountdown));
        }
    }

    /// <summary>
    /// Chooses the first post-race screen. With no tutorial, no custom message panel, or a tutorial
    /// that has neither a message nor meta progress, it opens results or rewards according to the
    /// ResultsBeforeRewards flag.
    /// </summary>
    private void RaceFinished()
    {
        // Regular race - use the standard results flow
        if (world.Setup.Tutorial == null || PostRaceCustomMessage == null || (world.Setup.Tutorial.raceResultsCustomMessage == null && !world.Setup.Tutorial.raceResultsShowMetaProgress))
        {
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.ResultsBeforeRewards))
            {
                SetState(State.RESULTS);
            }
            else
            {
                SetState(State.REWARDS);
            }
        }
        // Custom completion message if tutorial - takes precedence over results in all cases
        else
        {
            // Meta progress uses the regular state flow
            if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta) && world.Setup.Tutorial.raceResultsShowMetaProgress)
            {
                SetState(State.REWARDS);
            }
            // Otherwise, custom message if provided
            else
            {
                // Reached when meta progress is off, or when it is on but MapMeta is disabled. The
                // panel then shows meta progress, the translated message, or both, and continuing
                // from CUSTOMMESSAGE quits the race.
                if (world.Setup.Tutorial.raceResultsShowMetaProgress)
                {
                    PostRaceCustomMessage.ShowMetaProgress();
                }
                if (world.Setup.Tutorial.raceResultsCustomMessage != null)
                {
                    PostRaceCustomMessage.SetMessage(Lang.Tran(world.Setup.Tutorial.raceResultsCustomMessage));
                }

                SetState(State.CUSTOMMESSAGE);
            }
        }
    }

    /// <summary>
    /// Renders the main camera once into a screen-sized temporary texture and copies it into
    /// PhotoFinishTexture. Making tmp active before rendering lets ReadPixels read from it. The
    /// previous active texture, the rendering path and the camera target are restored afterwards.
    /// </summary>
    private void TakePhotoFinishScreenShot()
    {
        Camera cam = Camera.main;

        if (cam != null)
        {
            RenderTexture prevTargetTexture = RenderTexture.active;

            RenderTexture tmp = RenderTexture.GetTemporary(Screen.width, Screen.height);

            cam.targetTexture = tmp;
            RenderTexture.active = tmp;

            RenderingPath renderingPath = cam.renderingPath;
            cam.renderingPath = RenderingPath.DeferredLighting;

            cam.Render();

            cam.renderingPath = renderingPath;

            PhotoFinishTexture = new Texture2D(tmp.width, tmp.height, TextureFormat.RGB24, false);
            PhotoFinishTexture.ReadPixels(new Rect(0, 0, PhotoFinishTexture.width, PhotoFinishTexture.height), 0, 0);
            PhotoFinishTexture.Apply(false);

            RenderTexture.active = prevTargetTexture;
            cam.targetTexture = null;
            RenderTexture.ReleaseTemporary(tmp);
        }
    }

    /// <summary>
    /// Hiding the button also takes it out of Update's visibility check, which only acts while the
    /// button is active.
    /// </summary>
    public void DoRecord()
    {
        if (RecordRaceButton != null)
        {
            RecordRaceButton.gameObject.SetActive(false);
        }
        SolraRo.ScreenRecording.StartScreenRecording();
    }

    /// <summary>
    /// Builds a share canvas from the photo finish texture and the world, hands it to the share
    /// call, then destroys it within the same call. Nothing happens without the prefab.
    /// </summary>
    public void DoShare()
    {
        if (ShareRaceResultPrefab != null)
        {
            GameObject obj = Instantiate(ShareRaceResultPrefab);
            obj.transform.position = new Vector3(888888, -999999, 999999);

            RaceHudShareRace comp = obj.GetComponent<RaceHudShareRace>();
            if (comp != null)
            {
                comp.Init(PhotoFinishTexture, world);
            }

            Canvas canvas = obj.GetComponent<Canvas>();
            if (canvas != null)
            {
                TelvaLix.ShareCanvas(Lang.Tran("share-race", "Race Result"), canvas);
            }

            Destroy(obj);
        }
    }

    private GUIStyle _trackStyle;
    /// <summary>
    /// Built on first use, because GUI.skin can only be read inside OnGUI. The 1x1 half-transparent
    /// black texture gives the debug label its backdrop.
    /// </summary>
    private GUIStyle TrackStyle
    {
        get
        {
            if (_trackStyle == null)
            {
                _trackStyle = new GUIStyle(GUI.skin.button);
                _trackStyle.fontSize = 15;
                _trackStyle.stretchWidth = true;
                _trackStyle.normal.textColor = new Color(1, 1, 1);
                _trackStyle.alignment = TextAnchor.UpperRight;

                Texture2D bgTexture = new Texture2D(1, 1);
                bgTexture.SetPixel(0, 0, new Color(0, 0, 0, 0.5f));
                bgTexture.Apply();

                _trackStyle.normal.background = bgTexture;
            }

            return _trackStyle;
        }
    }

    /// <summary>
    /// Debug overlay, shown only when the device setting is on. The race percentage is total
    /// travelled over spline length times laps, so 1500 travelled on a 1000-long spline over 3 laps
    /// gives 50.
    /// </summary>
    public void OnGUI()
    {
        if (DeviceSettings.ShowTrackInfo)
        {
            StringBuilder builder = new StringBuilder();
            if (world != null && kart != null)
            {
                builder.Append("Track: ");
                builder.AppendLine(world.Setup.Track.id);
                builder.Append("Node: ");
                builder.AppendLine(string.Empty + kart.GetTrackRunner().GetCurrentNode().Id);
                builder.Append("Dist Around lap: ");
                builder.AppendLine(StringUtils.AddCommasToFloat(kart.GetTravelledOnLap(), 1));
                builder.Append("World Pos: ");
                builder.AppendLine(string.Empty + kart.WorldPosition.ToString());
                builder.Append("% of race dist: ");
                builder.Append(StringUtils.AddCommasToFloat((100 * kart.GetTotalTravelled()) / (kart.World.Spline.GetTotalSplineLength() * kart.World.Setup.NumLaps), 1));
            }

            GUILayout.Label(builder.ToString(), TrackStyle, GUILayout.Width(Screen.width));
        }
    }
}
