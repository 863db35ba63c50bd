/*
 * Runs scene changes for the session. Each public GoTo method records analytics and calls
 * PrepForTravel, which stops earlier coroutines, marks Travelling, records the destination and
 * disables touch. It then starts a coroutine that shows the transition screen, unloads assets,
 * loads the target scene, and builds either the menu or the race world. FinishUpTravel undoes the
 * travel state. StopForDestroy and OnDestroy restore touch when a trip is cut short. Race loads
 * can fetch new CMS config while the track loads, and if new config arrives the app restarts
 * instead of racing.
 */
using com.torvinex.eta.config;
using com.torvinex.metahost;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using com.torvinex.unityui;

using DG.Tweening;

using JsonFx.Json;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using com.torvinex.orca;

public class SceneTransitions : MonoBehaviour
{
    public bool Travelling { get; private set; }
    /// <summary>
    /// True while a trip is running here or while the root UI's transition is still animating.
    /// </summary>
    public bool TravellingOrTransitioning { get { return Travelling || RootUI.Instance.Transitions.Transitioning; } }

    /// <summary>
    /// Shared across trips. StartTransition reuses it while it is held and asks for a new one only
    /// once it is null or released.
    /// </summary>
    private SAUITransitionLock transitionLock;
    private SceneFlightPlan flightPlan = new SceneFlightPlan();

    private SceneFlightPlan.SceneData PrepForTravel(SceneType targetSceneType)
    {
        // Stops any earlier trip's coroutine on this component, so an old load cannot keep running
        // beside the new one.
        StopAllCoroutines();

        Travelling = true;

        // The previous destination becomes From. UnloadUnusedAssetsIfRequired relies on this to
        // skip unloading on the first trip.
        flightPlan.SwitchDestination( targetSceneType );

        RootUI.Instance.TouchControlsEnabled = false;
        Logger.Info( "Prepping for scene flight: " + targetSceneType );

        return flightPlan.To;
    }

    private void FinishUpTravel( string transition )
    {
        Travelling = false;

        RootUI.Instance.TouchControlsEnabled = true;
        Logger.Info( "Finished up scene travel" );

        // Closes the timing that StartTransition opened under the same transition name.
        OrcaAnalytics.PerfAnalytics.CompleteSceneTransition( transition );
    }

    public void StopForDestroy()
    {
        StopAllCoroutines();

        // Touch is restored only when a trip was actually in progress and the root UI still
        // exists.
        if ( Travelling && RootUI.Exists )
        {
            Travelling = false;
            RootUI.Instance.TouchControlsEnabled = true;
        }
    }

    void OnDestroy()
    {
        // Re-enables touch if this component dies mid-trip, which would otherwise leave input
        // disabled.
        if ( Travelling && RootUI.Exists )
            RootUI.Instance.TouchControlsEnabled = true;

    }

    void StartTransition(string transition)
    {
        OrcaAnalytics.PerfAnalytics.StartSceneTransition( transition );

        // A lock that is still held is kept, so a trip started while the screen is already up does
        // not stack a second lock.
        if (transitionLock == null || transitionLock.IsReleased)
            transitionLock = RootUI.Instance.Transitions.Show();
    }

    public Coroutine GoToMainMenu()
    {
        OrcaAnalytics.TrackAppEvent("GoToMainMenu");
        AppCrashDetection.MarkAppScreen("Main Menu");
        PrepForTravel( SceneType.MainMenu );

        return StartCoroutine( LoadMainMenuTask() );
    }

    private IEnumerator LoadMainMenuTask()
    {
        RootUI.Instance.CloseAllDialogs();
        Sound.PreUnloadScene();

        // Unused assets are freed before the Blank scene replaces the current one.
        yield return StartCoroutine( UnloadUnusedAssetsIfRequired() );

        // Load an empty scene to ensure all original unity scene stuff is destroyed
        yield return SceneManager.LoadSceneAsync("Blank", LoadSceneMode.Single);

        string transition = "MainMenu";
        StartTransition( transition );

        // The menu is built only after the transition screen has finished fading in.
        while ( transitionLock.FadingIn )
            yield return null;

        // Offline mode picks the offline menu. Either way the lock is released only after the menu
        // has been shown.
        if (Session.Instance.ConnectionProvider.OfflineMode)
        {
            OfflineMenu.Show();
        }
        else
        {
            MainMenu.Show();
        }

        transitionLock.Release();

        FinishUpTravel( transition );

        // This will check if we need to show the upgrade dialog
        Session.Instance.Comms.ShowUpgradeIfRequired();
    }

    private IEnumerator UnloadUnusedAssetsIfRequired()
    {
        // The first trip of a session has no From, so no unload happens then.
        if (flightPlan.From != null)
        {
            var operation = Resources.UnloadUnusedAssets();

            while (!operation.isDone)
                yield return null;
        }
    }

    /// <summary>
    /// The parameters of this ctr are used for when we want to override parameters from WorldSetup
    /// to help with debugging race issues. Considering this is only a debugging tool, it doesn't
    /// matter that we might bypass various business rules and checks.
    /// </summary>
    public Coroutine GoToDebugRace(
        KartTemplate kart = null, 
        CharacterTemplate character = null, 
        int? eloOverride = null, 
        int? kartLevelOverride = null,
        ArenaTemplate arena = null
        )
    {
        OrcaAnalytics.TrackAppEvent("GoToDebugRace");

        // Multiplayer is disconnected before the debug setup is built from the current session and
        // shared config.
        Session.Instance.Multiplayer.Disconnect();

        WorldSetup setup = WorldSetup.CreateDebugSetup(Session.Instance, Config.Shared
            , kart, character, eloOverride, kartLevelOverride, arena);
            
        return GoToRaceWithSetup(setup);
    }

    public Coroutine GoToRaceWithSetup(WorldSetup setup)
    {
        TutorialUtils.DestroyPointer();
        AppCrashDetection.MarkAppScreen("Race");
        // Every race path that builds its setup first comes through here. The screen is marked as
        // "Race" and the world loads under the "Race" transition name.
        PrepForTravel(SceneType.Race);

        return StartCoroutine(LoadWorldTask(setup, "Race"));
    }

    public Coroutine GoToMultiplayerPartyRace()
    {
        OrcaAnalytics.TrackAppEvent("GoToPartyRace");
        AppCrashDetection.MarkAppScreen("PartyRace");
        // Party and arena races call PrepForTravel before building their setup, so travel is
        // already marked if building the setup fails.
        PrepForTravel(SceneType.Race);

        WorldSetup setup = WorldSetup.CreateMultiplayerPartySetup(Session.Instance);

        return StartCoroutine(LoadWorldTask(setup, "PartyRace"));
    }

    //arena online race
    public Coroutine GoToMultiplayerArenaRace()
    {
        OrcaAnalytics.TrackAppEvent("GoToArenaRace");
        AppCrashDetection.MarkAppScreen("ArenaRace");
        PrepForTravel(SceneType.Race);

        WorldSetup setup = WorldSetup.CreateMultiplayerArenaSetup(Session.Instance);

        return StartCoroutine(LoadWorldTask(setup, "ArenaRace"));
    }

    public Coroutine GoToOfflineRace(UserProfile profile, TrackTemplate track)
    {
        OrcaAnalytics.TrackAppEvent("GoToOfflineRace");

        // Does not disconnect multiplayer, unlike the daily challenge, map node, tutorial and
        // ghost paths.
        WorldSetup setup = WorldSetup.CreateOfflineSetup(profile, track);

        return GoToRaceWithSetup(setup);
    }

    public Coroutine GoToDailyChallengeRace(UserProfile profile, DailyChallengeTemplate challengeTemplate, DailyChallengeDifficulty difficulty)
    {
        OrcaAnalytics.TrackAppEvent("GoToDailyChallengeRace");
        AppCrashDetection.MarkAppScreen("DailyChallengeRace");

        Session.Instance.Multiplayer.Disconnect();

        WorldSetup setup = WorldSetup.CreateDailyChallengeSetup(profile, challengeTemplate, difficulty);

        // A null setup returns before PrepForTravel, so travel state is untouched and the caller
        // gets null instead of a coroutine.
        if ( setup == null ) return null;

        return GoToRaceWithSetup(setup);
    }

    public Coroutine GoToNodeRace(UserProfile profile, MapNodeTemplate nodeTemplate)
    {
        OrcaAnalytics.TrackAppEvent("GoToMapNodeRace");
        AppCrashDetection.MarkAppScreen("GoToMapNodeRace");

        Session.Instance.Multiplayer.Disconnect();

        WorldSetup setup = WorldSetup.CreateMapNodeSetup(profile, nodeTemplate);

        if ( setup == null ) return null;

        return GoToRaceWithSetup(setup);
    }

    private IEnumerator LoadWorldTask(WorldSetup setup, string transition)
    {
        // Progress is reset to 0 before the transition shows. It then moves to 0.2 for the track
        // load and 0.3 for the content fetch.
        RootUI.Instance.Transitions.Progress = 0.0f;
        StartTransition( transition );
        RootUI.Instance.CloseAllDialogs();
        TutorialUtils.DestroyPointer();
        Sound.PreUnloadScene();

        // Waits for the fade-in to finish, then one more frame, before unloading and loading.
        while ( transitionLock != null && transitionLock.FadingIn )
            yield return null;

        yield return null;

        yield return StartCoroutine( UnloadUnusedAssetsIfRequired() );

        Coroutine newCMSFetch = null;
        //this is async and will allow it to load in background
        //let's wait until the new track appers so we loading screen kicks in
        //then we can see if there's new CMS to fetch and not wait until
        
        bool newCMSAvailable = false;

        // The CMS check is started before the track load so it runs in the background. Its
        // callback only raises a local flag, which is read after the fetch finishes.
        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.LoadCMSOnLoadingTrack) && setup.ShouldDoCmsFetch()) 
        {
            newCMSFetch = Session.Instance.ConnectionProvider.NewCMSAvailable((result) =>
            {
                Logger.InfoCh("config", "There's new CMS available whilst we are loading.");
                newCMSAvailable = true;
            });
        }
        
        RootUI.Instance.Transitions.Progress = 0.2f;
        RootUI.Instance.Transitions.SetText( Lang.Tran("trackloading", "Loading Track..."), 0 );

        // Without a setup or track the load is skipped. The default Scene then reports not loaded,
        // and the error branch logs it.
        if (setup != null && setup.Track != null)
            yield return App.LoadSceneAsync(setup.Track.sceneName);

        // Without a track the scene stays unset and is reported as not loaded.
        Scene scene = (setup != null && setup.Track != null) ? SceneManager.GetSceneByName(setup.Track.sceneName) : default(Scene);

        if ( scene.isLoaded )
        {
            if(newCMSFetch != null)
            { 
                RootUI.Instance.Transitions.Progress = 0.3f;
                RootUI.Instance.Transitions.SetText( Lang.Tran("cmsloading", "Loading Content..."), 0 );

                // The fetch is awaited only after the track has loaded, so the loading screen is
                // already up while it completes.
                yield return newCMSFetch;

                // When new config arrived, the track is replaced by Blank, the restart prompt is
                // shown, the transition is finished, and the race setup below never runs.
                if(newCMSAvailable)
                {
                    // Load an empty scene to ensure all original unity scene stuff is destroyed
                    yield return SceneManager.LoadSceneAsync("Blank", LoadSceneMode.Single);
                    NewCMSAvailable();
                    Finish(transition);
                    yield break;
                }
            }

            // Runtime optimisation runs only on a scene that actually loaded.
            TrackOptimizer prep = new TrackOptimizer();

            prep.PerformRuntimeOptimisation( scene );
        }
        else
        {
            // The failure is only logged; race type setup and the world view still run after it.
            Logger.ErrorCh("Assets", ErrorCodes.WorldError, "Scene '" + (setup != null && setup.Track != null ? setup.Track.sceneName : "") + "' was not loaded!");
        }

        if (setup.Type == WorldSetup.SetupType.DailyChallenge)
        {
            Session.Instance.Multiplayer.MultiplayerType = RaceType.DailyChallenge;
            // The start is audited under the race id that setting the type made, so that the try
            // is charged and counted.
            Session.Instance.Comms.GameService.Queue(new StartRaceCommand(Session.Instance.Profile, Session.Instance.Multiplayer.GetRaceID(), setup.DailyChallengeEventId, setup.DlyChallengeDifficultyTemplate, setup.DailyChallengeDifficulty));
        }
        else if (setup.Type == WorldSetup.SetupType.Tutorial)
        {
            // Each of these setup types sets the matching multiplayer race type. Any other type
            // leaves the current race type as it is.
            Session.Instance.Multiplayer.MultiplayerType = RaceType.Tutorial;
        }
        else if (setup.Type == WorldSetup.SetupType.MapNode)
        {
            Session.Instance.Multiplayer.MultiplayerType = RaceType.MapNode;
        }

        // The world view is built before the transition lock is released in Finish.
        WorldView.LoadWorldView(setup);

        Finish(transition);
    }

    private void Finish(string transition)
    {
        // Assumes StartTransition has already set the lock during this trip.
        transitionLock.Release();

        FinishUpTravel( transition );
    }

    public Coroutine GoToTutorialRace(UserProfile profile)
    { 
        OrcaAnalytics.TrackAppEvent("GoToTutorialRace");

        Session.Instance.Multiplayer.Disconnect();

        var setup = WorldSetup.CreateTutorialSetup(profile);
        return GoToRaceWithSetup(setup);
    }

    public Coroutine GoToGhostRace(TrackTemplate track, KartTemplate kart, CharacterTemplate character, int kartLevel)
    { 
        OrcaAnalytics.TrackAppEvent("GoToDebugRace");

        Session.Instance.Multiplayer.Disconnect();

        var setup = WorldSetup.CreateGhostSetup( track, kart, kartLevel, character );
        return GoToRaceWithSetup(setup);
    }

    public Coroutine GoToGhostRace()
    { 
        OrcaAnalytics.TrackAppEvent("GoToGhostRace");

        Session.Instance.Multiplayer.Disconnect();

        var setup = WorldSetup.CreateRandomGhostSetup();
        return GoToRaceWithSetup(setup);
    }

    private void NewCMSAvailable()
    {
        Logger.InfoCh("config", "Restarting due to new config being available.");
        // Multiplayer is put into its inactive state before the restart prompt appears.
        Session.Instance.Multiplayer.SetState<MultiplayerInactiveState>();

        var dialog = GenericCharacterDialog.Show( Config.Shared.Settings.UI.newCMSAvailableWhenStartingRace, null, string.Empty, Lang.Tran("new-cms-available-message", "There's new content available. Restart required."), Lang.Tran("go", "GO"), null);
        // When a dialog is shown, the restart waits for its primary button. Without a dialog the
        // app restarts immediately.
        if(dialog != null)
        {
            dialog.ClickedPrimary += () => App.Instance.Restart();
        }
        else
        {
            App.Instance.Restart();
        }
    }
}
