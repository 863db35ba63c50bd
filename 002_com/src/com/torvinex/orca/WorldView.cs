/*
 * Builds and drives the visual side of a race. LoadWorldView replaces any existing instance,
 * creates the KartWorld from the setup and the scene spline, and adds views for karts, track
 * entities, weapons and ghosts, plus input, camera, HUD and music. Update ticks the world with
 * scaled delta time, so photo-finish slow motion also slows the simulation. World events drive the
 * rest: state changes swap follow and photo-finish cameras, weapon events add or remove views, and
 * race end unhooks listeners and changes scene. Other code reaches it through the static Current
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.orca.config;

namespace com.torvinex.orca
{

    public class WorldView : MonoBehaviour
    {
        /// <summary>
        /// Null until SetUpWorld succeeds; stays null if the setup or the scene's SplineMapView is
        /// missing, and most methods below then do nothing.
        /// </summary>
        public KartWorld World;
        /// <summary>
        /// Views in the order of World.Karts.Karts; camera cycling and the debug finish both walk
        /// this order.
        /// </summary>
        public List<KartView> Karts;
        public List<WeaponView> Weapons;
        public List<TrackEntityView> TrackEntities;

        private PlayerControlsHandler inputHandler;
        private BaseRaceCamera raceCam;

        /// <summary>
        /// Either a camera found in the scene placement or one created at the start line; it is
        /// reused on later photo finishes.
        /// </summary>
        private GameObject photoFinishCam;
        private GameObject raceHud;
        /// <summary>
        /// The single ghost replay view; kept outside Karts, so player lookups and camera cycling
        /// never see it.
        /// </summary>
        private KartView GhostKart;

        /// <summary>
        /// Set only by LoadWorldView; a new load replaces it.
        /// </summary>
        public static WorldView Current { get; private set; }

        /// <summary>
        /// True from the start of the photo finish until its slow-motion phase two ends, before the
        /// regular camera returns.
        /// </summary>
        public bool IsPhotoFinishing { get; private set; }

        public static void LoadWorldView(WorldSetup setup)
        {
            // Unity destroys the old object at the end of the frame, so its OnDestroy (which
            // resets timeScale) runs after the new view is built.
            if (Current != null)
            {
                Destroy(Current.gameObject);
                Current = null;
            }

            var go = new GameObject("RaceWorld");
            Current = go.AddComponent<WorldView>();
            // The HUD is added after SetUpWorld because the HUD choice reads World.Setup; with no
            // world the regular race HUD is used.
            Current.SetUpWorld(setup);

            // Setup the HUD
            Current.AddRaceHud();
        }
        
        /// <summary>
        /// Add the Race HUD
        /// </summary>
        private void AddRaceHud()
        {
            // Ghost setups (time trials) get the time-trial HUD; every other setup type, or a
            // missing world, gets the race HUD.
            if (World != null && World.Setup != null && World.Setup.Type == WorldSetup.SetupType.Ghost)
            {
                raceHud = RootUI.Instance.AddPrefabToHud(AssetLoader.LoadResource<GameObject>("ui/hud/TimeTrialHud"));
            }
            else
            {
                raceHud = RootUI.Instance.AddPrefabToHud(AssetLoader.LoadResource<GameObject>("ui/hud/RaceHud"));
            }
        }

        /// <summary>
        /// Setup the world
        /// </summary>
        /// <param name="setup"></param>
        private void SetUpWorld(WorldSetup setup)
        {
            // Order below matters: kart views must exist before the camera looks for the player
            // view, and InitHud creates the input handler that InitControllers hands controllers
            // to.
            var splineMapView = SplineMapView.Instance;
            // Get the spline
            if (setup != null && splineMapView != null)
            {
                // Create the track
                var spline = splineMapView.CreateModelSpline(setup != null && setup.Track != null && setup.Track.reverseTrack);

                // Create the world
                World = WorldFactory.CreateWorld(setup, spline);

                AddWorldListeners();

                // Add views for everything in the world
                AddKartViews();

                AddGhostListeners();

                AddTrackEntityViews();

                // Create a camera that follows the player kart
                CreateCameraForPlayerKart(setup);

                InitHud();

                InitControllers();

                InitMusicListener();

            }
        }

        /// <summary>
        /// Only Ghost setups listen; each kart that has a Ghost can request a replay kart through
        /// OnSpawnGhost.
        /// </summary>
        private void AddGhostListeners()
        {
            if (World != null && World.Karts != null && World.Setup.Type == WorldSetup.SetupType.Ghost)
            {
                foreach (var kart in World.Karts.Karts)
                {
                    if (kart.Ghost != null)
                    {
                        kart.Ghost.OnSpawnGhost += DoSpawnGhost;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a ghost-replay competitor copying the ghosted kart's template, level and character,
        /// and feeds it the recorded lap syncs.
        /// </summary>
        private void DoSpawnGhost(List<KartSync> lapSyncs, KartEntity kartBeingGhosted)
        {
            var competitorSetup = new CompetitorSetup();
            competitorSetup.Kart = kartBeingGhosted.Template;
            competitorSetup.KartLevel = kartBeingGhosted.Level;
            competitorSetup.Character =  kartBeingGhosted.Owner.Character;
            competitorSetup.Type = com.torvinex.orca.model.CompetitorType.ghostReplay;
            var entity = World.Factory.Add(competitorSetup, 100); //goofy offset for now - only have one guest
            // The replay is only set when the new kart's controller is a
            // GhostReplayKartController; otherwise the kart exists without a replay.
            var ghostController = entity.GetController() as GhostReplayKartController;
            if (ghostController != null)
            {
                ghostController.SetReplay(lapSyncs);
            }

            // Only one ghost exists at a time: the previous ghost's entity is removed from the
            // world and its view destroyed before the new one is made.
            if (GhostKart != null)
            {
                World.Karts.Remove(GhostKart.Kart);
                Destroy(GhostKart.gameObject);
            }

            GhostKart = KartView.Create(entity);
            if (GhostKart != null)
            {
                GhostKart.transform.parent = transform;
            }
        }

        private void InitMusicListener()
        {
            var musicListener = new WorldMusicListener();
            World.Add(musicListener);
            musicListener.Init();
        }

        /// <summary>
        /// Setup kart controllers for player and ai
        /// </summary>
        private void InitControllers()
        {
            if (World != null && World.Karts != null)
            {
                // If more than one kart has a local player controller, each is passed to the input
                // handler and the last one becomes playerKart.
                KartEntity playerKart = null;
                //the local player is first
                foreach (var kart in World.Karts.Karts)
                {
                    var controller = kart.GetController();
                    if (controller is LocalPlayerKartController)
                    {
                        var kartControllerPlayer = (LocalPlayerKartController)(controller);
                        inputHandler.SetPlayerController(kartControllerPlayer);
                        playerKart = kart;
                    }
                }

                //if no player kart...don't care
                if (playerKart != null)
                {
                    //have the AI goto kart controller follow the player
                    float reactionTimeAdjust = 0.3f;
                    foreach (var kart in World.Karts.Karts)
                    {
                        var controller = kart.GetController();
                        if (controller is SimulatedRemotePlayerKartController)
                        {
                            var kartControllerGotoKart = (SimulatedRemotePlayerKartController)(controller);
                            kartControllerGotoKart.SetKartToCopy(playerKart, reactionTimeAdjust);
                            reactionTimeAdjust += 0.3f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add TrackEntity views to track.
        /// </summary>
        private void AddTrackEntityViews()
        {
            if (World != null && World.TrackEntities != null)
            {
                foreach (var te in World.TrackEntities.Entities)
                {
                    CreateViewForTrackEntity(te);
                }
            }
        }

        /// <summary>
        /// Create view for track entity.
        /// </summary>
        /// <param name="entity"></param>
        private void CreateViewForTrackEntity(TrackEntity entity)
        {
            // The list is created even when track entities are not displayed, so TrackEntities is
            // then empty rather than null.
            if (TrackEntities == null)
            {
                TrackEntities = new List<TrackEntityView>();
            }

            if (!GameFeatures.Instance.Display_TrackEntities)
                return;

            var teView = TrackEntityView.Create(entity);
            if (teView != null)
            {
                TrackEntities.Add(teView);
                teView.transform.parent = transform;
            }
        }

        /// <summary>
        /// Listen out for race end
        /// </summary>
        private void AddWorldListeners()
        {
            // Weapon events are only hooked when weapons are displayed; otherwise no weapon views
            // are ever created.
            if (World != null)
            {
                World.OnRaceEnded += OnRaceEnded;
                World.OnStateChanged += OnWorldStateChanged;

                if (World.Weapons != null && GameFeatures.Instance.Display_Weapons)
                {
                    World.Weapons.WeaponAdded += OnWeaponAdded;
                    World.Weapons.WeaponRemoved += OnWeaponRemoved;
                    World.Weapons.WeaponPickup += OnWeaponPickup;
                }
            }
        }

        /// <summary>
        /// Walks backwards so Remove does not shift unvisited items; every view bound to the weapon
        /// is destroyed, not just the first.
        /// </summary>
        private void OnWeaponRemoved(WeaponEntity weapon)
        {
            if (Weapons != null)
            {
                for (int i = (Weapons.Count) - 1; i >= 0; i--)
                {
                    var view = Weapons[i];
                    if (view.GetWeapon() == weapon)
                    {
                        Destroy(view.gameObject);
                        Weapons.Remove(view);
                    }
                }
            }
        }

        private void OnWeaponAdded(WeaponEntity weapon)
        {
            if (Weapons == null)
            {
                Weapons = new List<WeaponView>();
            }

            // The view is stored only if creation succeeds; the launch sound plays either way for
            // the player's own weapons.
            WeaponView weaponView = WeaponView.Create(weapon);
            if (weaponView != null)
            {
                Weapons.Add(weaponView);
            }

            if (weapon != null && weapon.source.GetKart() != null && weapon.source.GetKart().IsPlayerControlled())
            {
                Sound.PostEvent(weapon.weaponTemplate.launchSfx);
            }
        }

        /// <summary>
        /// Only the player-controlled kart's pickups play the weapon box's pickup sound.
        /// </summary>
        private void OnWeaponPickup(KartEntity kart, WeaponBox weaponBox, WeaponTemplate weapon)
        {
            if (kart.IsPlayerControlled())
            {
                Sound.PostEvent(weaponBox.Template.pickupSfx);
            }
        }

        /// <summary>
        /// Removing a handler that was never added is a no-op for C# events, so this also works
        /// when the weapon events were never hooked.
        /// </summary>
        private void RemoveWorldListeners()
        {
            if (World != null)
            {
                World.OnRaceEnded -= OnRaceEnded;
                World.OnStateChanged -= OnWorldStateChanged;
                if (World.Weapons != null)
                {
                    World.Weapons.WeaponAdded -= OnWeaponAdded;
                    World.Weapons.WeaponRemoved -= OnWeaponRemoved;
                    World.Weapons.WeaponPickup -= OnWeaponPickup;
                }
            }
        }
        
        /// <summary>
        /// PreRace hides the follow camera; PreRaceSync or RaceCountdown shows it, creating one if
        /// needed. Entering PhotoFinish starts it once, and leaving PhotoFinish for any other state
        /// starts the return.
        /// </summary>
        private void OnWorldStateChanged(KartWorldState fromState, KartWorldState toState)
        {
            if (toState == KartWorldState.PreRace)
            {
                DeactivateRegularCamera();
            }
            else if (toState == KartWorldState.PreRaceSync || toState == KartWorldState.RaceCountdown)
            {
                ActivateRegularCamera();
            }
            else if (toState == KartWorldState.PhotoFinish)
            {
                if (fromState != KartWorldState.PhotoFinish)
                {
                    SwitchToPhotoFinishCamera();
                }
            }
            else if (fromState == KartWorldState.PhotoFinish)
            {
                SwitchToRegularCamera();
            }
        }

        private void SwitchToRegularCamera()
        {
            StartCoroutine(DoSwitchToRegularCamera());
        }

        private void ActivateRegularCamera()
        {
            // With no camera yet, one is built without a setup, so it gets no colour correction.
            if (raceCam != null)
            {
                raceCam.gameObject.SetActive(true);
                Sound.RegisterCamera(raceCam.Cam);
            }
            else
            {
                CreateCameraForPlayerKart();
            }
        }

        private void DeactivateRegularCamera()
        {
            if (raceCam != null)
            {
                Sound.UnregisterCamera(raceCam.Cam);
                raceCam.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// WaitForSeconds uses scaled time. At phaseTwoSpeed 0.25 and phaseTwoTime 2, it waits 0.5
        /// scaled seconds, which takes 2 real seconds. Phase three then waits at normal speed
        /// before the follow camera returns.
        /// </summary>
        IEnumerator DoSwitchToRegularCamera()
        {
            Time.timeScale = Config.Shared.Settings.PhotoFinish.phaseTwoSpeed;
            yield return new WaitForSeconds(Config.Shared.Settings.PhotoFinish.phaseTwoSpeed * Config.Shared.Settings.PhotoFinish.phaseTwoTime);
            Time.timeScale = 1;
            IsPhotoFinishing = false;
            yield return new WaitForSeconds(Config.Shared.Settings.PhotoFinish.phaseThreeTime);
            ActivateRegularCamera();
            if (photoFinishCam != null)
            {
                photoFinishCam.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The photo-finish camera is tagged MainCamera and registered with Sound. The regular
        /// camera is then deactivated, which unregisters it from Sound.
        /// </summary>
        private void SwitchToPhotoFinishCamera()
        {
            IsPhotoFinishing = true;
            Time.timeScale = Config.Shared.Settings.PhotoFinish.phaseOneSpeed;

            if (photoFinishCam != null)
            {
                photoFinishCam.gameObject.SetActive(true);
                var cam = photoFinishCam.GetComponent<Camera>();
                if (cam != null)
                {
                    cam.tag = "MainCamera";
                    Sound.RegisterCamera(cam);
                }
            }
            else
            {
                CreatePhotoFinishCam();
            }
            DeactivateRegularCamera();
        }

        /// <summary>
        /// What to do when the race has finished
        /// </summary>
        private void OnRaceEnded()
        {
            // Time scale is reset first in case the race ended mid photo finish. Listeners are
            // removed so the scene change gets no further world events.
            Logger.InfoCh("World", "WorldView.OnRaceEnded() - returning to main menu");
            Time.timeScale = 1.0f;
            
            RemoveWorldListeners();

			// load next race for tutorials if there is one
            TutorialRace tutRace = TutorialUtils.GetTutorialRace(Session.Instance.Profile.TutorialProgress.GetTutorialRaceIndex());
            // The next tutorial race loads only when the current setup is a tutorial, allows
            // auto-loading, and the profile's progress index maps to an existing tutorial race.
            if (World.Setup.Tutorial != null &&
                World.Setup.Tutorial.autoLoadIntoNextTutorialRace &&
                tutRace != null)
            {
                Session.Instance.Scenes.GoToTutorialRace(Session.Instance.Profile);
            }
            else
            {
                Session.Instance.Scenes.GoToMainMenu();
            }
        }

        /// <summary>
        /// Setup the UI
        /// </summary>
        private void InitHud()
        {
            // Create the input handler
            var inputGO = new GameObject("PlayerInput");
            // The handler is parented to this view so it is destroyed with it, and shares the same
            // World.
            inputHandler = inputGO.AddComponent<PlayerControlsHandler>();
            inputHandler.world = this.World;
            inputGO.transform.parent = this.transform;
        }

        /// <summary>
        /// Go through the available karts and add views for them.
        /// </summary>
        private void AddKartViews()
        {
            if (World != null && World.Karts != null)
            {
                foreach (var kart in World.Karts.Karts)
                {
                    CreateViewForKart(kart);
                }
            }
        }

        // Create a follow cam on the player kart
        void CreateCameraForPlayerKart(WorldSetup setup = null)
        {
            var kartview = GetPlayerKartView();
            if (kartview != null)
            {
				string cameraPath = "RaceCamera";
				// The feature flag switches to the alternate camera prefab; both are expected to
				// carry a BaseRaceCamera.
				if(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.UseAlternateCamera))                    
				{
					cameraPath = "AltRaceCamera";
				}
                var cameraPrefab = AssetLoader.LoadResource(cameraPath) as GameObject;
                var cameraGo = AssetLoader.Instantiate<GameObject>(cameraPrefab);
                raceCam = cameraGo.GetComponent<BaseRaceCamera>();
                raceCam.SetTargetKart(kartview);
                raceCam.AddVFX(World.Setup.Track);
                Sound.RegisterCamera(raceCam.Cam);
                raceCam.transform.parent = this.transform;
                
                // Add colour correction
                if (setup != null)
                {
                    var trackTemplate = setup.Track;
                    if (trackTemplate != null && trackTemplate.colourCorrection)
                    {
                        var colourCorrection = cameraGo.AddComponent<ColourCorrection>();
                        colourCorrection.SetCurves(
                            trackTemplate.red.ToCurve(),
                            trackTemplate.green.ToCurve(),
                            trackTemplate.blue.ToCurve()
                        );
                    }
                }
            }
        }
        
        private void CreatePhotoFinishCam()
        {
            var spline = World.Spline;
            Camera cam = null;
            // Try and get it from the prefab placement
            if (PhotoFinishCameraPlacement.Instance != null && PhotoFinishCameraPlacement.Instance.PhotoFinishCamera != null) {
                cam = PhotoFinishCameraPlacement.Instance.PhotoFinishCamera;
                photoFinishCam = cam.gameObject;
                photoFinishCam.gameObject.SetActive(true);
            }
            else {
                // We just create the camera
                photoFinishCam = new GameObject("PhotoCam");
                cam = photoFinishCam.AddComponent<Camera>();
                // Otherwise the camera sits at the spline's first point, shifted CameraDistance
                // along its right vector and CameraHeight along its up vector, and looks back at
                // that point.
                photoFinishCam.transform.position = spline.GetFirstPoint().Position + (spline.GetFirstPoint().Right * Config.Shared.Settings.PhotoFinish.CameraDistance) + 
                                                                                      (spline.GetFirstPoint().Up * Config.Shared.Settings.PhotoFinish.CameraHeight);
                cam.fieldOfView = Config.Shared.Settings.PhotoFinish.CameraFov;
                photoFinishCam.transform.rotation = Quaternion.LookRotation(spline.GetFirstPoint().Position - photoFinishCam.transform.position,  spline.GetFirstPoint().Up);
                photoFinishCam.transform.parent = transform;
            }

            cam.tag = "MainCamera";
            Sound.RegisterCamera(cam);
        }

        /// <summary>
        /// Get the kart view the player is controlling
        /// </summary>
        /// <returns></returns>
        KartView GetPlayerKartView()
        {
            // Quit if we don't have anything to give
            if (Karts == null)
            {
                return null;
            }
            // Returns the first view whose kart reports itself player-controlled, or null.
            return Karts.Find((KartView view)=>view.Kart.IsPlayerControlled());
        }

        /// <summary>
        /// Add a kart view to the world, using the data from the kart entity
        /// </summary>
        /// <param name="kart"></param>
        private void CreateViewForKart(KartEntity kart)
        {
            if (Karts == null)
            {
                Karts = new List<KartView>();
            }

            // The list is created before this check, so a null kart still leaves Karts non-null.
            if (kart == null)
            {
                Logger.ErrorCh("World", ErrorCodes.WorldError, "Trying to create a view for the kart when the kart is null. Aborting - cannot continue.");
                return;
            }

            // Create the view
            KartView kartView = KartView.Create(kart);
            if (kartView != null)
            {
                kartView.transform.parent = transform;
                Karts.Add(kartView);

                // With kart display off, the view still exists and is tracked; only its renderers
                // are turned off.
                if (!GameFeatures.Instance.Display_Karts)
                {
                    kartView.gameObject.DisableRenderers();
                }
            }
        }

        void LateUpdate()
        {
            // LateUpdate runs after all Update calls, so the photo-finish camera aims at the
            // player kart's position for this frame.
            if (photoFinishCam != null && photoFinishCam.activeInHierarchy && Config.Shared.Settings.PhotoFinish.CameraFollows)
            {
                var view = GetPlayerKartView();
                if (view != null)
                {
                    photoFinishCam.transform.LookAt(view.transform);
                }
            }
        }

        void Update()
        {
            // Time.deltaTime is scaled by Time.timeScale, so the photo-finish speed changes slow
            // the whole race simulation.
            if (World != null)
            {
                World.Tick(Time.deltaTime);
            }
        }

        public KartEntity GetPlayerKart()
        {
            if (World != null)
            {
                // Unlike GetPlayerKartView, this matches on the owner's competitor type being
                // localPlayer, not on IsPlayerControlled.
                return World.Karts.Karts.Find((KartEntity kart) => { return kart.Owner.Type == com.torvinex.orca.model.CompetitorType.localPlayer; });
            }
            return null;
        }

        public void SpawnVfx(com.torvinex.assets.UnityAsset vfxAsset, GameObject parent)
        {
            if (vfxAsset == null || parent == null)
            {
                return;
            }
            // The prefab is taken from the object pool and parented under the given object;
            // nothing is returned to the caller.
            var vfxPrefab = AssetLoader.GetInstance().Load(vfxAsset) as GameObject;

            OrcaGameObjectPool.Instance.TryGet(vfxPrefab, !parent ? null : parent.transform);
        }

        /// <summary>
        /// A linear search by reference. A null kart, or one with no view (such as the ghost),
        /// gives null.
        /// </summary>
        public KartView GetKartView(KartEntity kart)
        {
            if (kart == null)
            {
                return null;
            }

            foreach (KartView view in Karts)
            {
                if (view.Kart == kart)
                {
                    return view;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the player finish position pos and the others the remaining places in Karts order.
        /// With pos 2 and order player, A, B, C: player 2, A 1, B 3 (skipping 2), C 4.
        /// </summary>
        public void DebugFinishRaceWithPlayerPosition(int pos)
        {
            if (World != null)
            {
                int i = 0;
                for (int j = 0; j < Karts.Count; ++j)
                {
                    KartView kv = Karts[j];
                    KartEntity kart = kv.Kart;
                    if (kart == GetPlayerKart())
                    {
                        kart.DebugFinishPosition(pos);
                    }
                    else
                    {
                        i += 1;
                        if (i == pos)
                        {
                            i += 1;
                        }
                        kart.DebugFinishPosition(i);
                    }
                }
                // After the positions are forced, the world is moved to AllPlayersFinished and
                // starts its finish-up.
                World.SetState(KartWorldState.AllPlayersFinished);
                World.StartRaceFinishingUp(true);
            }
        }

        /// <summary>
        /// Reloading with the same setup replaces this view as Current and destroys it. The HUD is
        /// destroyed here because LoadWorldView adds a new one.
        /// </summary>
        public void DebugRestartRace()
        {
            World.TimePassed = 0f;
            if (raceHud != null)
            {
                Destroy(raceHud);
            }
            LoadWorldView(World.Setup);
        }
        
        void OnDestroy()
        {
            // Any screen recording in progress is thrown away when the race view goes.
            if (SolraRo.ScreenRecording.CanRecordScreen && SolraRo.ScreenRecording.IsRecording)
            {
                SolraRo.ScreenRecording.DiscardScreenRecording();
            }
            
            //make sure time back to normal
            Time.timeScale = 1.0f;
        }

        /// <summary>
        /// Every matching view retargets the camera; with no match the target is unchanged.
        /// </summary>
        public void AttachRaceCameraToKart(KartEntity kart)
        {
            foreach (KartView view in Karts)
            {
                if (view.Kart == kart)
                {
                    this.raceCam.SetTargetKart(view);
                }
            }
        }

        /// <summary>
        /// Moves the camera target to the view after the current one, wrapping to the first. With
        /// three karts targeting the third, or a target not in Karts, the loop ends and Karts[0] is
        /// used.
        /// </summary>
        public void AttachRaceCameraToNextKart()
        {
            bool getNext = false;
            foreach (KartView view in Karts)
            {
                if (getNext)
                {
                    raceCam.SetTargetKart(view);
                    return;
                }

                if (raceCam.GetTargetKart() == view)
                {
                    getNext = true;
                }
            }

            raceCam.SetTargetKart(Karts[0]);
        }

        /// <summary>
        /// Returns null, not an empty list, when ents is null or none of them has a view.
        /// </summary>
        public List<KartView> GetKartViews(List<KartEntity> ents)
        {
            List<KartView> ret = null;
            if (ents != null)
            {
                foreach (KartEntity ent in ents)
                {
                    KartView view = GetKartView(ent);
                    if (view != null)
                    {
                        if (ret == null)
                        {
                            ret = new List<KartView>();
                        }
                        ret.Add(view);
                    }
                }
            }
            return ret;
        }

        public void OnApplicationPause(bool pause)
        {
            if(pause)
            {
                // Real time is used so a slow-motion timeScale does not shrink the measured pause.
                pauseTime = Time.realtimeSinceStartup;
            }
            else
            {
                if(World != null)
                {
                    // Only Multiplayer setups check the timeout; others resume with no catch-up.
                    if(World.Setup.Type == WorldSetup.SetupType.Multiplayer)
                    {
                        float timeElapsed = Time.realtimeSinceStartup - pauseTime;
                        pauseTime = Time.realtimeSinceStartup;
                        // The timeout is in milliseconds. With a 5000 limit, a 3.2-second pause
                        // gives 3200, so the race catches up by 3.2 seconds; 6 seconds gives 6000,
                        // which disconnects and returns to the main menu.
                        if(timeElapsed * 1000.0f > Config.Shared.Settings.Multiplayer.racePauseTimeOutMsecs)
                        {
                            //time for the user to leave the race
                            if (Session.Exists)
                            {
                                if (Session.Instance.Multiplayer != null)
                                {
                                    Session.Instance.Multiplayer.Disconnect();
                                }
                                Session.Instance.Scenes.GoToMainMenu();
                            }
                        }
                        else
                        {
                            // The world only catches up for a positive gap, while kart views and
                            // the camera are always told, even with zero.
                            if (timeElapsed > 0.0f)
                            {
                                World.HandleReturnFromPause(timeElapsed);
                            }
                            
                            if (Karts != null)
                            {
                                foreach (KartView k in Karts)
                                {
                                    k.HandleReturnFromPause(timeElapsed);
                                }
                            }

                            if (raceCam != null)
                            {
                                raceCam.HandleReturnFromPause(timeElapsed);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Real time of the last pause; reset on each multiplayer resume.
        /// </summary>
        float pauseTime = 0.0f;
    }
}
