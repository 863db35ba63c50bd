/*
 * Holds one kart's race-simulation state and routes every per-kart event through it. The
 * constructor builds a pro or standard handling model from the competitor, a track-entity collider
 * and an ordered list of components, then initialises each component. Tick runs the collider, then
 * the controller, then each component, then copies the runner's pose into the public fields and
 * updates per-node analytics timing. Checkpoints save and restore the entity-set surface, every
 * component and the handling, and kart syncs reuse them. Weapon, obstacle, track-edge and
 * collision events feed buffs and handling, raise visuals through DoViewAction and, for the local
 * player, send analytics.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Implements ICheckpointable through SaveToCheckpoint and RestoreFromCheckpoint, and both methods
/// visit the same parts in the same order.
/// </summary>
public class KartEntity : ICheckpointable
    {
        /// <summary>
        /// Components are ticked, initialised, saved and restored in insertion order: Buffs,
        /// status, Weapons, StartLine, then the optional kart collider and ghost recorder. The
        /// track-entity Collider is not in this list and is ticked separately.
        /// </summary>
        private readonly List<KartComponent> components = new List<KartComponent>();
        
        /// <summary>
        /// Every raise of this callback is guarded by a null check, so with no subscriber the
        /// visual events are silently dropped.
        /// </summary>
        public Action<KartViewEventTemplate> DoViewAction;
        public Action OnReturnFromFallOff;

        public CompetitorSetup Owner;
        public int KartId;

        /// <summary>
        /// WorldPosition, WorldForward and Orientation are cached from the handling's runner. They
        /// are refreshed at construction when handling exists, at the end of each Tick and in
        /// ReturnFromFallOff, but not by RestoreFromCheckpoint.
        /// </summary>
        public Vector3 WorldPosition;
        public Vector3 WorldForward;
        public Quaternion Orientation;

        /// <summary>
        /// Template, Skin, Tint and Level keep their defaults when the kart is built without a
        /// competitor.
        /// </summary>
        public readonly KartTemplate Template;
        public readonly KartSkinTemplate Skin;
        public readonly KartTintTemplate Tint;
        public readonly int Level;

        public readonly KartWorld World;

        /// <summary>
        /// Handling and controller are only created when a competitor is given. TickPreRace
        /// null-checks the controller, but Tick and most accessors do not, so those need a kart
        /// built with a competitor.
        /// </summary>
        private readonly KartController controller;
        private readonly KartHandling handling;

        public readonly KartRaceStatus status;
        public readonly KartWeapons Weapons;
        public readonly KartTrackEntityCollider Collider;
        public readonly KartBuffs Buffs;
        public readonly KartOnKartCollider KartCollider;
        public readonly KartGhostRecorder Ghost;
        public readonly KartStartLine StartLine;

        public float VisualInputPitch;
        /// <summary>
        /// NA means no track entity is forcing a surface. Any other value takes priority over the
        /// runner's surface string, and it is the only surface value stored in checkpoints.
        /// </summary>
        private TrackEntitySurfaceType trackSurfaceFromEntity = TrackEntitySurfaceType.NA;
        /// <summary>
        /// Parsed form of trackRunnerSurfaceString. It is re-parsed when it is NA or when the
        /// runner reports a different string.
        /// </summary>
        private TrackEntitySurfaceType trackRunnerSurfaceType = TrackEntitySurfaceType.NA;
        private string trackRunnerSurfaceString;

        /// <summary>
        /// Set by another kart through SetAttachedBy; this class only tests it for null.
        /// </summary>
        private KartEntity attachedByKart;
        /// <summary>
        /// Seconds spent on lastNode. Compared by reference in UpdateNodeForAnalytics and reset to
        /// zero on each node change.
        /// </summary>
        private float timeOnThisNode = 0.0f;
        private SplinePoint lastNode = null;

        /// <summary>
        /// Memo for ShouldDoNodeEvent: the result is computed once and then reused for the kart's
        /// lifetime.
        /// </summary>
        private bool hasCheckedShouldDo;
        private bool shouldDo;

        /// <summary>
        /// Construction order matters: handling must exist before the pose is cached, and OnInit
        /// runs only after every component has been added.
        /// </summary>
        public KartEntity(CompetitorSetup competitor, SplineMap spline, KartWorld world, int id)
        {
            World = world;
            KartId = id;
            Owner = competitor;
            if (competitor != null)
            {
                Template = competitor.Kart;
                Skin = competitor.KartSkin;
                Tint = competitor.KartTint;
                Level = competitor.KartLevel;
          
                // Pro mode only swaps the handling class; the rest of the construction is the same
                // in both modes.
                if (world.Setup.IsProMode())
                {
                    handling = new ProKartHandling();
                }
                else
                {
                    handling = new KartHandling();
                }
                // Handling is initialised with the competitor's start slot on the given spline.
                handling.Init(this, spline, competitor.StartPosition);
            }

            Collider = new KartTrackEntityCollider();
            // The collider receives the kart directly instead of through AddComponent, so it is
            // not in the component list and is not saved in checkpoints.
            Collider.SetKart(this);

            Buffs = new KartBuffs();
            AddComponent(Buffs);

            status = new KartRaceStatus();
            AddComponent(status);
            if (competitor != null)
            {
                // The start slot is shifted by one, so StartPosition 0 becomes race position 1.
                status.SetPosition(competitor.StartPosition + 1);
            }

            Weapons = new KartWeapons();
            AddComponent(Weapons);

            StartLine = new KartStartLine();
            AddComponent(StartLine);

            // The kart-on-kart collider exists only when the shared collision settings are
            // present, kart collisions are enabled there, and the world setup allows them;
            // otherwise KartCollider stays null.
            if (Config.Shared.Settings.Collision != null && Config.Shared.Settings.Collision.kartCollisionsEnabled && world.Setup.HasKartCollision())
            {   
                KartCollider = new KartOnKartCollider();
                AddComponent(KartCollider);
            }

            if (competitor != null)
            {
                controller = ControllerFactory.CreateController(this, world,competitor.Player);
            }

            // Seeds the cached pose so it is valid before the first Tick.
            if (handling != null)
            {
                WorldPosition = handling.GetRunner().GetWorldPosition();
                WorldForward = handling.GetRunner().GetForward(false);
                Orientation = handling.GetOrientation();
            }

            // The ghost recorder is added last and only for Ghost setups; otherwise Ghost stays
            // null.
            if (world.Setup.Type == WorldSetup.SetupType.Ghost)
            {
                Ghost = new KartGhostRecorder();
                AddComponent(Ghost);
            }

            // Runs after all components are registered, so any component can reach its siblings
            // through the kart during OnInit.
            foreach (KartComponent component in components)
            {
                component.OnInit();
            }
        }

        /// <summary>
        /// SetKart is called before the component is listed, so it already knows its kart before
        /// any OnInit or Tick.
        /// </summary>
        private void AddComponent(KartComponent component)
        {
            component.SetKart(this);
            components.Add(component);
        }

        /// <summary>
        /// Order per tick: collider, then the controller applied to this kart, then components in
        /// list order, then the pose cache and node timing, so the public pose reflects this tick's
        /// handling.
        /// </summary>
        public void Tick(float deltaTime)
        {
            Collider.Tick(deltaTime);
            controller.ApplyToKart(this, deltaTime);

            foreach (var component in components)
            {
                component.Tick(deltaTime);
            }
            
            UpdatePosAndOrientation();
            UpdateNodeForAnalytics(deltaTime);
        }

        private void UpdatePosAndOrientation()
        {
            WorldPosition = handling.GetRunner().GetWorldPosition();
            WorldForward = handling.GetRunner().GetForward(false);
            Orientation = handling.GetOrientation();
        }
        
        public TrackRunner GetTrackRunner()
        {
            return handling.GetRunner();
        }

        public float GetSteerDirection()
        {
            return handling.GetSteerDirection();
        }
        public float GetSteerInputDirection()
        {
            return handling.GetSteerInputDirection();
        }

        /// <summary>
        /// Stamps the checkpoint with the world's offset server time and replaces kartData with a
        /// fresh object holding only the entity surface. Components then write their parts in list
        /// order, and handling writes last when it exists.
        /// </summary>
        public void SaveToCheckpoint(KartCheckpoint checkpoint)
        {
            checkpoint.timeMs = World.GetServerTimeMsAtTickWithOffset();
            
            checkpoint.kartData = new KartCheckpoint.KartEntityCheckpointData
            {
                surface = trackSurfaceFromEntity,
            };
            
            foreach (var component in components)
            {
                component.SaveToCheckpoint(checkpoint);
            }
            
            if (handling != null)
            {
                handling.SaveToCheckpoint(checkpoint);
            }
        }

        /// <summary>
        /// Mirrors SaveToCheckpoint in the same order. The cached pose fields are not refreshed
        /// here; the next Tick or ReturnFromFallOff updates them.
        /// </summary>
        public void RestoreFromCheckpoint(KartCheckpoint checkpoint)
        {
            trackSurfaceFromEntity = checkpoint.kartData.surface;
            trackRunnerSurfaceType = TrackEntitySurfaceType.NA; // Force dirty attempt to check track surface

            foreach (var component in components)
            {
                component.RestoreFromCheckpoint(checkpoint);
            }

            if (handling != null)
            {
                handling.RestoreFromCheckpoint(checkpoint);
            }
        }

        /// <summary>
        /// Before the race only the controller's pre-race input and each component's pre-race tick
        /// run. The collider, pose cache and node analytics are not updated.
        /// </summary>
        public void TickPreRace(float deltaTime)
        {
            if (controller != null)
            {
                controller.ApplyPreRaceKart(this, deltaTime);
            }

            foreach (var component in components)
            {
                component.TickPreRace(deltaTime);
            }
        }

        public void TickPostRace(float deltaTime)
        {
            
        }

        public int GetLap()
        {
            return status.GetLap();
        }

        public float GetCurrentLapTime()
        {
            return status.GetCurrentLapTime();
        }

        public float GetBestLapTime()
        {
            return status.GetBestLap();
        }

        public float GetLastLapTime()
        {
            return status.GetPrevLap();
        }

        public int GetcurrentPosition()
        {
            return status.GetPosition();
        }

        public float GetSpeedInMetresPerSec()
        {
            return handling.GetSpeed();
        }

        public float GetTotalTravelled()
        {
            return GetTrackRunner().GetTotalTravelled();
        }

        public float GetTravelledOnLap()
        {
            return GetTrackRunner().GetTravelledOnLap();
        }

        public void SetRacePosition(int pos)
        {
            status.SetPosition(pos);
        }

        public void SetDistanceFromLeader(float dist)
        {
            status.SetDistanceBehindLeader(dist);
        }

        public void SetDistanceFromCarInFront(float dist)
        {
            status.SetDistanceBehindCarInFront(dist);
        }

        /// <summary>
        /// Input must be set before Tick so this step's physics uses it.
        /// </summary>
        public void UpdateHandling(int throttle, int steering, float deltaTime)
        {
            handling.SetInput(throttle, steering);
            handling.Tick(deltaTime);
        }

        /// <summary>
        /// Unlike UpdateHandling, this only records input and does not advance the handling.
        /// </summary>
        public void UpdatePreRaceHandling(int throttle, int steering, float deltaTime)
        {
            handling.SetPreRaceInput(throttle, steering);
        }

        /// <summary>
        /// A sync is applied purely as a checkpoint restore of its snapshot.
        /// </summary>
        public void ResetToSync(KartSync kartSync)
        {
            RestoreFromCheckpoint(kartSync.KartSnapshot);
        }

        public KartController GetController()
        {
            return controller;
        }

        /// <summary>
        /// Builds a new checkpoint for each call, so every sync owns its own snapshot.
        /// </summary>
        public KartSync CreateKartSync()
        {
            KartSync sync = new KartSync
            {
                KartSnapshot = new KartCheckpoint()
            };
            this.SaveToCheckpoint(sync.KartSnapshot);
            return sync;
        }

        #region Kart Actions

        /// <summary>
        /// Returns true when a shield or smash effect blocked the hit, and false for a null weapon
        /// or an unblocked hit. If the kart can smash obstacles, a mine is consumed by
        /// SmashedObstacle and none of its buffs apply. Otherwise each buff is checked on its own.
        /// For example, if a weapon carries a shieldable buff and a non-shieldable one while the
        /// shield is up, the shieldable one is blocked but the other is still applied, and the
        /// whole hit counts as blocked.
        /// </summary>
        public bool HitByWeapon(WeaponTemplate weaponTemplate)
        {
            if (weaponTemplate != null)
            {
                bool shieldBlocked = false;
                bool anyShieldableBuffs = false;
                
                if (OrcaConfigUtils.IsMine(weaponTemplate) && Buffs.SmashesObstacles())
                {
                    shieldBlocked = true;
                    Buffs.SmashedObstacle();
                }
                else if (weaponTemplate.buffs != null)
                {
                    foreach (BuffTemplate weaponBuff in weaponTemplate.buffs)
                    {
                        // A shieldable buff gates clearing the handling state below.
                        bool buffCanBeShielded = OrcaConfigUtils.BuffCanBuffBeShielded(weaponBuff);
                        
                        if (buffCanBeShielded)
                        {
                            anyShieldableBuffs = true;
                        }
                        
                        if (buffCanBeShielded && Buffs.GetShieldActive())
                        {
                            shieldBlocked = true;
                        }
                        else
                        {
                            Buffs.ApplyBuff(weaponBuff);
                        }
                    }
                }

                // Hit visuals play only for an unblocked hit. A blocked hit instead plays the kart
                // template's shield-hit visuals below.
                if (weaponTemplate.visualsOnApply != null && !shieldBlocked && DoViewAction != null)
                {
                    DoViewAction(weaponTemplate.visualsOnApply);
                }

                if (shieldBlocked && Template.view != null && Template.view.visualsOnShieldHit != null && DoViewAction != null)
                {
                    DoViewAction(Template.view.visualsOnShieldHit);
                }

                // Handling is only interrupted when the hit was not blocked and the weapon carried
                // at least one shieldable buff. A weapon with only non-shieldable buffs applies
                // them without interrupting handling.
                if (!shieldBlocked)
                {
                    if (anyShieldableBuffs)
                    {
                        // clear any drift, boosting etc
                        GetHandling().HitByWeapon();
                    }
                }

                // Hit analytics are sent only for the local player and only for unblocked hits.
                if (!shieldBlocked && IsPlayerControlled())
                {
                    OrcaAnalytics.TrackRaceDeployOrHitEvent(OrcaAnalyticEvents.Race.PlayerHit, this, weaponTemplate.id, "weapon");
                }
                
                return shieldBlocked;
            }

            return false;
        }

        public bool IsDrifting()
        {
            return handling.IsDrifting();
        }

        public bool IsDriftingBoosting()
        {
            return handling.IsDriftBoosting();
        }

        public float GetDriftTime()
        {
            return handling.GetDriftTime();
        }

        public int GetBoostIndex()
        {
            return handling.GetBoostIndex();
        }

        public bool HasFinishedRace()
        {
            return status.HasCompletedRace();
        }

        public float GetDistanceFromLeader()
        {
            return status.GetDistanceBehindLeader();
        }

        public float GetDistanceFromCarInFront()
        {
            return status.GetDistanceBehindCarInFront();
        }

        public float GetTotalTime()
        {
            return status.GetTotalTime();
        }

        public KartHandling GetHandling()
        {
            return handling;
        } 

        public float GetNormalizedSpeed()
        {
            return handling.GetNormalizedSpeed();
        }

        public int GetThrottleInput()
        {
            return handling.GetThrottleInput();
        }

        public bool IsBoosting()
        {
            return handling.IsBoosting();
        }

        public bool IsBoostingOverPad()
        {
            return handling.IsBoostingOverPad();
        }

        public bool IsOffroad()
        {
            return handling.IsOffroad();
        }

        /// <summary>
        /// Only localPlayer counts; AI, remote and other competitor types return false. Owner must
        /// be non-null.
        /// </summary>
        public bool IsPlayerControlled()
        {
            return Owner.Type == CompetitorType.localPlayer;
        }

        public void SetSurfaceFromEntity(TrackEntitySurfaceType type)
        {
            trackSurfaceFromEntity = type;
        }

        /// <summary>
        /// Clears only when the given type matches the current one, so leaving one entity does not
        /// erase a surface set by a different entity entered later.
        /// </summary>
        public void ClearSurfaceFromEntity(TrackEntitySurfaceType type)
        {
            if (trackSurfaceFromEntity != type)
            {
                return;
            }

            trackSurfaceFromEntity = TrackEntitySurfaceType.NA;
        }

        /// <summary>
        /// Maps NA to null so callers can tell "no override" apart from a real surface.
        /// </summary>
        private TrackEntitySurfaceType? GetCurrentTrackSurfaceFromEntity()
        {
            return trackSurfaceFromEntity == TrackEntitySurfaceType.NA ? (TrackEntitySurfaceType?) null : trackSurfaceFromEntity;
        }

        public string GetCurrentTrackRunnerSurface()
        {
            return GetTrackRunner().GetCurrentTrackSurface();
        }

        /// <summary>
        /// Priority: being off the ground returns Jump, then any non-NA surface from buffs, then
        /// the actual ground surface.
        /// </summary>
        public TrackEntitySurfaceType GetCurrentSurfaceType()
        {
            if (IsHeightOffGround())
            {
                return TrackEntitySurfaceType.Jump;
            }

            TrackEntitySurfaceType buffSurfaceType = Buffs.GetSurfaceType();
            if (buffSurfaceType != TrackEntitySurfaceType.NA)
            {
                return buffSurfaceType;
            }
            
            return GetActualGroundSurface();
        }

        /// <summary>
        /// An entity-set surface wins outright. Otherwise the runner's string is parsed and cached.
        /// If the kart is offroad, the result becomes Offtrack unless the surface is Jump; the
        /// cache keeps the parsed value. For example, a cached Ontrack with IsOffroad true returns
        /// Offtrack. A lookup that yields NA keeps the cache dirty, so it is re-parsed on every
        /// call.
        /// </summary>
        public TrackEntitySurfaceType GetActualGroundSurface()
        {
            TrackEntitySurfaceType? trackEntitySurfaceType = GetCurrentTrackSurfaceFromEntity();

            if (trackEntitySurfaceType.HasValue)
            {
                return trackEntitySurfaceType.Value;
            }

            string trackSurface = GetCurrentTrackRunnerSurface();

            if (trackRunnerSurfaceType == TrackEntitySurfaceType.NA || trackSurface != trackRunnerSurfaceString)
            {
                trackRunnerSurfaceType = GetSurfaceTypeFromString(trackSurface);
                trackRunnerSurfaceString = trackSurface;
            }

            if (trackRunnerSurfaceType != TrackEntitySurfaceType.Jump && IsOffroad())
            {
                return TrackEntitySurfaceType.Offtrack;
            }

            return trackRunnerSurfaceType;
        }

        /// <summary>
        /// Linear scan of the configured lookups; the first matching id wins. Any id without a
        /// match, null included, falls back to Ontrack.
        /// </summary>
        public static TrackEntitySurfaceType GetSurfaceTypeFromString(string surfaceTypeId)
        {
            foreach (TrackSurfaceLookup entry in Config.Shared.Settings.Gameplay.trackSurfaceLookups)
            {
                if (entry.trackSurfaceId == surfaceTypeId)
                {
                    return entry.surfaceType;
                }
            }
            
            return TrackEntitySurfaceType.Ontrack;
        }

        public float GetDriftFillLevel()
        {
            return handling.GetDriftFillLevel();
        }

        public int GetBoostIndexFromDriftTime(float time)
        {
            return handling.GetBoostIndexFromDriftTime(time);
        }

        public bool IsNearEndOfLap()
        {
            return handling.IsNearEndOfLap();
        }

        /// <summary>
        /// Buffs granted by firing go to the firing kart itself. The visuals use the same
        /// null-guarded callback, and deploy analytics go only to the local player.
        /// </summary>
        public void FiredWeapon(WeaponTemplate weaponTemplate)
        {
            if (weaponTemplate.casterBuffsOnFire != null)
            {
                foreach (BuffTemplate fireTemplate in weaponTemplate.casterBuffsOnFire)
                {
                     Buffs.ApplyBuff(fireTemplate);
                }
            }

            if (weaponTemplate.visualsOnFire != null && DoViewAction != null)
            {
                DoViewAction(weaponTemplate.visualsOnFire);
            }

            if (IsPlayerControlled())
            {
                OrcaAnalytics.TrackRaceDeployOrHitEvent(OrcaAnalyticEvents.Race.Deploy, this, weaponTemplate.id, "weapon");
            }
        }

        public float GetViewAcceleration()
        {
            return handling.GetViewAcceleration();
        }

        public float GetLateralPosition()
        {
            return handling.GetLateralPosition();
        }

        public float GetHeightOffset()
        {
            return handling.GetHeightOffset();
        }

        public bool IsHeightOffGround()
        {
            return handling.IsHeightOffGround();
        }

        /// <summary>
        /// True only when the controller is a RemoteAIKartController; a null controller gives
        /// false.
        /// </summary>
        public bool IsRemoteAIControlled()
        {
            return GetController() is RemoteAIKartController;
        }

        #endregion

        /// <summary>
        /// Handling and collider debug text, joined by a newline.
        /// </summary>
        public string GetDebugHandleString()
        {
            return handling.GetDebugHandleString() + "\n" + Collider.GetDebugHandleString();
        }

        public string GetControllerDebugString()
        {
            return controller.GetDebugString();
        }

        /// <summary>
        /// Handling draws first, then each component in list order.
        /// </summary>
        public void DrawHandles()
        {
            handling.DrawHandles();

            foreach (var component in components)
            {
                component.DrawHandles();
            }
        }
        
        #region DebugStuff

        public void DebugFinishPosition(int pos)
        {
            status.DebugFinishRace(pos);
        }

        /// <summary>
        /// True only while the lap reported by status equals the setup's lap count.
        /// </summary>
        public bool IsOnLastLap()
        {
            return GetLap() == World.Setup.NumLaps;
        }
        
        /// <summary>
        /// Marked Conditional on UNITY_EDITOR, so calls to these overloads are removed from
        /// non-editor builds; the bodies are empty anyway.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public void AddDebugInfo(string key, float value)
        {
        }
        
        [Conditional("UNITY_EDITOR")]
        public void AddDebugInfo(string key, Vector3 value)
        {
        }
        
        [Conditional("UNITY_EDITOR")]
        public void AddDebugInfo(string key, string value)
        {

        }

        #endregion

        #region Events

        /// <summary>
        /// Entering and leaving obstacles is tracked by handling; this only forwards the obstacle.
        /// </summary>
        public void OnHitObstacle(Obstacle obst)
        {
            handling.SetCurrentObstacle(obst);
        }

        public void OnLeftObstacle(Obstacle obst)
        {
            handling.RemoveObstacle(obst);
        }

        /// <summary>
        /// With a smash-capable buff the obstacle is smashed and SmashedObstacle is told about it,
        /// and neither its visuals nor its buff apply. Otherwise the obstacle's template, if any,
        /// provides hit visuals and an optional buff.
        /// </summary>
        public void OnImpactedObstacle(Obstacle obst)
        {
            if (Buffs.SmashesObstacles())
            {
                obst.Smash();
                Buffs.SmashedObstacle();
            }
            else
            {
                ObstacleTemplate obstacleTemplate = obst.GetTemplate();
                if (obstacleTemplate != null)
                {
                    KartViewEventTemplate visuals = obstacleTemplate.visualsOnHit;

                    if (visuals != null && DoViewAction != null)
                    {
                        DoViewAction(visuals);
                    }

                    BuffTemplate buff = obstacleTemplate.buffOnHit;

                    if (buff != null)
                    {
                        Buffs.ApplyBuff(buff);
                    }
                }
            }
        }

        /// <summary>
        /// Visuals come from the kart's own template view. Analytics use the fixed id "trackEdge"
        /// and go only to the local player.
        /// </summary>
        public void OnHitTrackEdge()
        {
            if (Template.view != null)
            {
                if (Template.view.visualsOnHitTrackEdge != null && DoViewAction != null)
                {
                    DoViewAction(Template.view.visualsOnHitTrackEdge);
                }
            }

            if (IsPlayerControlled())
            {
                OrcaAnalytics.TrackRaceDeployOrHitEvent(OrcaAnalyticEvents.Race.PlayerHit, this, "trackEdge", "trackEdge");
            }
        }


        /// <summary>
        /// The jump trigger is passed to handling without the SmallJump argument.
        /// </summary>
        public void OnTriggerJump(SmallJump smallJump)
        {
            handling.OnTriggerJump();


        }

        #endregion

        public bool IsOnPositiveSurface()
        {
            return handling.IsOnPositiveSurface();
        }

        public bool IsOnNegativeSurface()
        {
            return handling.IsOnNegativeSurface();
        }

        #region Falling Off

        public bool IsFallingOff()
        {
            return handling.IsFallingOff();
        }

        public float FallOffTimeRemaining()
        {
            return handling.FallOffTimeRemaining();
        }

        public float FallOffTimePassed()
        {
            return handling.FallOffTimePassed();
        }

        /// <summary>
        /// The pose is refreshed before the callback, so subscribers see the returned position
        /// rather than the last pre-fall one.
        /// </summary>
        public void ReturnFromFallOff()
        {
            UpdatePosAndOrientation();

            if (OnReturnFromFallOff != null)
            {
                OnReturnFromFallOff();
            }
        }

        #endregion

        #region AI APIS

        /// <summary>
        /// Takes the current curve's left road edge and converts it to a world position through the
        /// runner; GetTrackEdgeRight does the same for the right edge.
        /// </summary>
        public Vector3 GetTrackEdgeLeft()
        {
            return handling.GetRunner().GetPositionForSteering(handling.GetRunner().GetCurrentCurve().CalcRoadEdgeLeft(), 0f);
        }

        public Vector3 GetTrackEdgeRight()
        {
            return handling.GetRunner().GetPositionForSteering(handling.GetRunner().GetCurrentCurve().CalcRoadEdgeRight(), 0f);
        }

        public float GetMaxSpeed()
        {
            return handling.GetMaxSpeed();
        }

        /// <summary>
        /// Pairs with IsAttachedByKart; passing null clears the link.
        /// </summary>
        public void SetAttachedBy(KartEntity kart)
        {
            attachedByKart = kart;
        }

        public bool IsAttachedByKart()
        {
            return attachedByKart != null;
        }

        public bool IsAttachedToKart()
        {
            return handling.IsAttachedToKart();
        }

        #endregion

        /// <summary>
        /// Kart-on-kart contact reuses the track-edge visuals. The other kart is only null-checked
        /// and nothing else is done with it.
        /// </summary>
        public void CollidedWith(KartEntity kart, bool doView)
        {
            if (doView && kart != null)
            {
                if (Template.view != null && Template.view.visualsOnHitTrackEdge != null && DoViewAction != null)
                {
                    DoViewAction(Template.view.visualsOnHitTrackEdge);
                }
            }
        }

        public void ForceLateralPos(float lat)
        {
            handling.ForceLateralPos(lat);
        }

        /// <summary>
        /// A world with no setup counts as having rubber banding.
        /// </summary>
        public bool ShouldDoRubberBanding()
        {
            return World.Setup == null || World.Setup.HasRubberBanding();
        }

        public void TriggerViewAction(KartViewEventTemplate viewAction)
        {
            if (viewAction != null && DoViewAction != null)
            {
                DoViewAction(viewAction);
            }
        }
        
        /// <summary>
        /// Returns 0 until a first node has been recorded.
        /// </summary>
        public int GetCurrentTrackNode()
        {
            return (lastNode != null) ? lastNode.Id : 0;
        }

        public float GetTrackNodeTime()
        {
            return timeOnThisNode;
        }

        /// <summary>
        /// When the runner's current node changes by reference, an event fires for the previous
        /// node if there was one and the flag allows it, and the timer restarts at zero without
        /// adding this tick's time. For example, a node held for three ticks of 0.016 s reads
        /// 0.032. With null handling or runner, time simply keeps accumulating.
        /// </summary>
        public void UpdateNodeForAnalytics(float deltaTime)
        {
            if (handling != null && handling.GetRunner() != null && !ReferenceEquals(handling.GetRunner().GetCurrentNode(),lastNode))
            {
                if (lastNode != null && ShouldDoNodeEvent())
                {
                    OrcaAnalytics.TrackRaceEvent(OrcaAnalyticEvents.Race.TrackNodeTime);
                }
                
                lastNode = handling.GetRunner().GetCurrentNode();
                timeOnThisNode = 0f;
            }
            else
            {
                timeOnThisNode += deltaTime;
            }
        }

        /// <summary>
        /// Player control and the feature flag are read only on the first call. Later changes to
        /// either are not seen.
        /// </summary>
        private bool ShouldDoNodeEvent()
        {
            if (!hasCheckedShouldDo)
            {
                hasCheckedShouldDo = true;
                shouldDo = IsPlayerControlled() && FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.VerboseRaceAnalytics);
            }

            return shouldDo;
        }
    }
