/*
 * Builds the in-game developer console menu by registering named actions with JBConsole. The
 * constructor calls RegisterMenus once, and each entry is a delegate that runs only when it is
 * chosen in the console. Slash-separated names such as "menu/gfx/Low" appear to set where an entry
 * sits in the menu. The entries change shared static state (DeviceSettings, FeatureFlags,
 * WeaponBox, PhotonNetwork), or act on the live Session, WorldView and scene objects. Entries
 * built from config, for feature flags and weapons, are created from the data loaded at
 * construction time. RecursivePrint supports the hierarchy dump.
 */
using System;
using System.Text;
using System.Linq;
using TorviNex.Graphics;
using UnityEngine;
using System.Collections;
using JsonFx.Json;


using com.torvinex.orca;
using com.torvinex.orca.config;
using com.torvinex.rpc;

using Assets.Scripts.tests.Editor.apetesso;
using Amazon.Util.Internal;


public class DebugConsoleMenus {


    /// <summary>
    /// Registration happens here, so the console only gains these entries once an instance of this
    /// class is constructed.
    /// </summary>
    public DebugConsoleMenus () {
        RegisterMenus();
    }

    private void RegisterMenus () {
        // Sets the start mode to DevLogin before Restart so that the restarted app opens on the
        // dev login. It then hides the console.
        JBConsole.AddMenu("Logout", delegate() {
            AppConfig.EnvLogins.StartMode = LoginStartMode.DevLogin;
            App.Instance.Restart();
            JBConsole.instance.Visible = false;
        });
        JBConsole.AddMenu("Skip Tutorial", delegate() {
            // Without a profile nothing happens. With one, the tutorial is marked skipped and the
            // game returns to the main menu so that the change takes effect.
            if (Session.HasProfile) {
                Session.Instance.Profile.TutorialProgress.DebugSkip();
                Session.Instance.Scenes.GoToMainMenu();
            }
        });
        JBConsole.AddMenu("Toggle Tutorial", delegate() {
            // Flips the device setting first, then brings the profile's tutorial progress in line
            // with the new value. Without a profile, only the setting and the log line change.
            DeviceSettings.TutorialDisabled = !DeviceSettings.TutorialDisabled;
            if (Session.HasProfile) {
                if (DeviceSettings.TutorialDisabled) {
                    Session.Instance.Profile.TutorialProgress.DebugSkip();
                }
                else {
                    Session.Instance.Profile.TutorialProgress.DebugDontSkip();
                }
                Session.Instance.Scenes.GoToMainMenu();
            }
            Logger.Log("Tutorial disabled: " + DeviceSettings.TutorialDisabled);
        });
        JBConsole.AddMenu("menu/loc/Toggle Ids", delegate() {
            DeviceSettings.DebugLangIds = !DeviceSettings.DebugLangIds;
            Logger.Log("Debug lang ids: " + DeviceSettings.DebugLangIds);
        });
        JBConsole.AddMenu("dev/android/test", delegate() {
            AndroidJavaObject activity = new AndroidJavaObject("com.unity3d.player.UnityPlayer", new object[] { "currentActivity" });
            Logger.Info("Got the context");
        });
        JBConsole.AddMenu("dev/android/awstest", delegate() {
            Logger.Info("running test");
            // Logs the OS release, device model and manufacturer as static Java fields, then the
            // default Locale's toString, all on the "dev" channel.
            Logger.DebugCh("dev", AndroidInterop.GetStaticJavaField<string>("android.os.Build$VERSION", "RELEASE"));
            Logger.DebugCh("dev", AndroidInterop.GetStaticJavaField<string>("android.os.Build", "MODEL"));
            Logger.DebugCh("dev", AndroidInterop.GetStaticJavaField<string>("android.os.Build", "MANUFACTURER"));
            Logger.DebugCh("dev", AndroidInterop.CallMethod<string>(AndroidInterop.GetJavaObjectStatically("java.util.Locale", "getDefault"), "toString"));

            object context = AndroidInterop.GetAndroidContext();
            string packageName = AndroidInterop.CallMethod<string>(context, "getPackageName");
            object manager = AndroidInterop.CallMethod(context, "getPackageManager");
            // The 0 passed to getPackageInfo and getApplicationInfo asks for no extra flags. Both
            // lookups use the app's own package name, so the results describe this build.
            object pakageInfo = AndroidInterop.CallMethod(manager, "getPackageInfo", packageName, 0);
            object applicationInfo = AndroidInterop.CallMethod(manager, "getApplicationInfo", packageName, 0);

            // versionCode comes back as an int and is turned into a string, since DebugCh is given
            // strings here.
            Logger.DebugCh("dev", Convert.ToString(AndroidInterop.GetJavaField<int>(pakageInfo, "versionCode")));
            Logger.DebugCh("dev", AndroidInterop.GetJavaField<string>(pakageInfo, "versionName"));
            Logger.DebugCh("dev", AndroidInterop.CallMethod<string>(manager, "getApplicationLabel", applicationInfo));
        });

        JBConsole.AddMenu("menu/QA/GameFeatures", delegate() {
            FeatureFlagsUI.Toggle();
            JBConsole.instance.Visible = false;
        });

        JBConsole.AddMenu("dev/Wipe/Profile", delegate() {
            // Clears the stored profile, then restarts so the app reloads without it.
            UserProfile.Clean();
            App.Instance.Restart();
            JBConsole.instance.Visible = false;
        });
        JBConsole.AddMenu("DebugMode", delegate() {
            DeviceSettings.DebugMode = !DeviceSettings.DebugMode;
            Logger.Info("DebugMode: " + DeviceSettings.DebugMode);
        }); ;
        JBConsole.AddMenu("menu/gfx/info", delegate() {
            // Logs DPI, the current resolution and the live window size together, which shows
            // whether a scaled resolution is in use.
            Logger.Debug("Screen DPI", Screen.dpi, "Resolution", Screen.currentResolution.ToString(), ",(", Screen.width, ",", Screen.height, ")");
        });
        JBConsole.AddMenu("menu/gfx/Low", delegate() { PlatformQualityLevel.Set(QualityLevel.Low); });
        JBConsole.AddMenu("menu/gfx/Medium", delegate() { PlatformQualityLevel.Set(QualityLevel.Medium); });
        JBConsole.AddMenu("menu/gfx/High", delegate() { PlatformQualityLevel.Set(QualityLevel.High); });
        JBConsole.AddMenu("menu/gfx/Ultra", delegate() { PlatformQualityLevel.Set(QualityLevel.Ultra); });

        JBConsole.AddMenu("menu/gfx/lightsOff", delegate() {
            // FindObjectsOfType returns only active loaded objects, so lights on inactive objects
            // stay enabled.
            ArrayUtils.ForEach(UnityEngine.Object.FindObjectsOfType<Light>(), delegate (Light l) {
                l.enabled = false;
            });
        });
        JBConsole.AddMenu("menu/gfx/StopParticles", delegate() {
            // FindObjectsOfTypeAll also returns inactive objects and assets. The positive instance
            // ID check limits the work to those with an ID above zero.
            foreach (ParticleSystem psys in Resources.FindObjectsOfTypeAll<ParticleSystem>()) {
                if (psys.GetInstanceID() > 0) {
                    // Passing true to Stop and Clear includes child systems. Turning emission off
                    // and setting the rate to zero keeps the systems from emitting again.
                    psys.Stop(true);
                    psys.Clear(true);
                    // We just nix the new emission feature too
                    var emission = psys.emission;
                    emission.enabled = false;
                    emission.rate = new ParticleSystem.MinMaxCurve(0);
                }
            }
        });
        JBConsole.AddMenu("menu/gfx/DestroyParticles", delegate() {
            foreach (ParticleSystem psys in Resources.FindObjectsOfTypeAll<ParticleSystem>()) {
                if (psys.GetInstanceID() > 0) {
                    // Destroy removes only the ParticleSystem component, not its GameObject, and
                    // Unity carries it out at the end of the frame.
                    UnityEngine.Object.Destroy(psys);
                }
            }
        });
        JBConsole.AddMenu("menu/gfx/DiffuseToUnlit", delegate() {
            Shader mobileUnlitShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
            Shader flatShader = Shader.Find("TorviNex/Flat Color (Supports Lightmap)");
            // Holds each distinct shader name as it was found, read before any swap. The log
            // therefore lists the shaders as they were, including those that were replaced.
            var shadersRemaining = new System.Collections.Generic.List<string>();
            foreach (Renderer r in Resources.FindObjectsOfTypeAll<Renderer>()) {
                if (r.GetInstanceID() > 0 && r.sharedMaterial) {
                    string name = r.sharedMaterial.shader.name;
                    if (!shadersRemaining.Contains(name)) {
                        shadersRemaining.Add(name);
                    }
                    if (name == "Mobile/Diffuse") {
                        // Changing sharedMaterial's shader affects every renderer that shares that
                        // material, not just this one.
                        r.sharedMaterial.shader = mobileUnlitShader;
                    }
                    else if (name == "Legacy Shaders/Diffuse") {
                        // Only the two named diffuse shaders are swapped, "Mobile/Diffuse" to the
                        // mobile unlit shader and "Legacy Shaders/Diffuse" to the flat one. Any
                        // other shader is left as it is.
                        r.sharedMaterial.shader = flatShader;
                    }
                }
            }
            Debug.Log("Shaders used: " + string.Join(", ", shadersRemaining.ToArray()));
        });
        JBConsole.AddMenu("menu/gfx/DisableAnimations", delegate() {
            int disabled = 0;
            foreach (Animator anim in UnityEngine.Object.FindObjectsOfType<Animator>()) {
                if (anim.enabled) {
                    anim.enabled = false;
                    // Counts only Animators that were enabled before, so running this a second
                    // time reports 0.
                    disabled++;
                }
            }
            Logger.Info("Disabled " + disabled + " Animators");
        });
        JBConsole.AddMenu("menu/gfx/DestoryAnimations", delegate() {
            int destroyed = 0;
            foreach (Animator anim in UnityEngine.Object.FindObjectsOfType<Animator>()) {
                // Every active Animator found is destroyed and counted, whether or not it was
                // enabled.
                UnityEngine.Object.Destroy(anim);
                destroyed++;
            }
            Logger.Info("Destroyed " + destroyed + " Animators");
        });
        JBConsole.AddMenu("menu/gfx/culling/AniAlways", delegate() {
            int changed = 0;
            foreach(Animator anim in UnityEngine.Object.FindObjectsOfType<Animator>()) {
                // Animator and legacy Animation take different enums. Animation offers only
                // AlwaysAnimate and BasedOnRenderers here, so AniMid and AniFull differ only in
                // the Animator mode they set.
                anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                changed++;
            }
            foreach (Animation anim in UnityEngine.Object.FindObjectsOfType<Animation>()) {
                anim.cullingType = AnimationCullingType.AlwaysAnimate;
                changed++;
            }
            Logger.Info("Changed " + changed + " Animator/Animations");
        });
        JBConsole.AddMenu("menu/gfx/culling/AniMid", delegate() {
            int changed = 0;
            foreach (Animator anim in UnityEngine.Object.FindObjectsOfType<Animator>()) {
                anim.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
                changed++;
            }
            foreach (Animation anim in UnityEngine.Object.FindObjectsOfType<Animation>()) {
                anim.cullingType = AnimationCullingType.BasedOnRenderers;
                changed++;
            }
            Logger.Info("Changed " + changed + " Animator/Animations");
        });
        JBConsole.AddMenu("menu/gfx/culling/AniFull", delegate() {
            int changed = 0;
            foreach (Animator anim in UnityEngine.Object.FindObjectsOfType<Animator>()) {
                anim.cullingMode = AnimatorCullingMode.CullCompletely;
                changed++;
            }
            foreach (Animation anim in UnityEngine.Object.FindObjectsOfType<Animation>()) {
                anim.cullingType = AnimationCullingType.BasedOnRenderers;
                changed++;
            }
            Logger.Info("Changed " + changed + " Animator/Animations");
        });
        JBConsole.AddMenu("menu/gfx/res/quarter", delegate() {
            // Scales from the current size, so choices compound. From 1920x1080, quarter gives
            // 480x270, and half chosen twice gives 960x540, then 480x270. Each call also requests
            // fullscreen.
            Screen.SetResolution(Mathf.RoundToInt(Screen.width * 0.25f), Mathf.RoundToInt(Screen.height * 0.25f), true);
        });
        JBConsole.AddMenu("menu/gfx/res/half", delegate() {
            Screen.SetResolution(Mathf.RoundToInt(Screen.width * 0.5f), Mathf.RoundToInt(Screen.height * 0.5f), true);
        });
        JBConsole.AddMenu("menu/gfx/res/3-4", delegate() {
            Screen.SetResolution(Mathf.RoundToInt(Screen.width * 0.75f), Mathf.RoundToInt(Screen.height * 0.75f), true);
        });
        JBConsole.AddMenu("menu/gfx/res/double", delegate() {
            // Doubles the current width and height, so 960x540 becomes 1920x1080. Choosing quarter
            // and then double gives half the starting size.
            Screen.SetResolution(Mathf.RoundToInt(Screen.width * 2), Mathf.RoundToInt(Screen.height * 2), true);
        });
        JBConsole.AddMenu("menu/gfx/vsync/on", delegate() {
            // A vSyncCount of 1 waits for every vertical blank, and 0 turns vsync off.
            QualitySettings.vSyncCount = 1;
        });
        JBConsole.AddMenu("menu/gfx/vsync/off", delegate() {
            QualitySettings.vSyncCount = 0;
        });
        JBConsole.AddMenu("menu/gfx/Destroy Shadows", delegate() {
            foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>()) {
                // Applies only to active renderers that exist at the moment of the click. Objects
                // spawned later keep their own shadow settings.
                r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                r.receiveShadows = false;
            }
        });
        JBConsole.AddMenu("dev/test/Hide UI", delegate() {
            RootUI ui = RootUI.Instance;
            // The UI component's enabled flag is flipped first, and its new value then drives the
            // debug visibility, so the two stay in step.
            ui.enabled = !ui.enabled;
            ui.SetDebugVisible(ui.enabled);
            JBConsole.instance.Visible = false;
        });
        JBConsole.AddMenu("dev/test/SendError", delegate() {
            Logger.ErrorCh("World", 1, "Test error");
        });
        JBConsole.AddMenu("dev/test/Print Hierarchy", delegate() {
            Transform[] alltransforms = UnityEngine.Object.FindObjectsOfType<Transform> ();
            // Root transforms are those with no parent. They are sorted by sibling index so the
            // dump follows hierarchy order and not the order FindObjectsOfType returned them in.
            Transform [] roots = alltransforms.Where (t => t.parent == null).ToArray ();
            Array.Sort (roots, (a, b) => a.GetSiblingIndex ().CompareTo (b.GetSiblingIndex ()));
            StringBuilder textOutput = new StringBuilder ();
            foreach (Transform t in roots) {
                RecursivePrint (t, textOutput, "-");
            }
            Logger.Info (textOutput.ToString ());
        });
        JBConsole.AddMenu("menu/cheat/GiveResources", delegate() {
            // Adds 1000 of each currency to the current profile.
            Session.Instance.Profile.Resources.AddSoft(1000);
            Session.Instance.Profile.Resources.AddPremium(1000);
        });
        JBConsole.AddMenu("dev/crash/Out of Range", delegate() {
            Debug.Log("Force crash");
            // Writing index 100 of a one-element array throws IndexOutOfRangeException, which is
            // the crash the log line announces.
            int[] a = new int[1];
            a[100] = 0;
        });
        JBConsole.AddMenu("dev/crash/ErrorTest", delegate() {
            // Sends a built ErrorIncident through the app's error handler, so the handler's
            // response can be seen without a real socket failure.
            App.Instance.Errors.Throw(new ErrorIncident(500, "Socket Error", null));
        });
        JBConsole.AddMenu("menu/Performance/Show", delegate() {
            // Stores the result of Toggle, so the saved setting always matches whether the monitor
            // ended up shown.
            DeviceSettings.ShowPerformance = PerformanceMonitor.Toggle();
        });
        JBConsole.AddMenu("menu/Performance/StressMonitor", delegate() {
            // Cycles the mode 0, 1, 2, 0. Any value above 2 also resets to 0.
            if (DeviceSettings.StressMonitorMode < 2) {
                DeviceSettings.StressMonitorMode++;
            }
            else {
                DeviceSettings.StressMonitorMode = 0;
            }
        });
        JBConsole.AddMenu("menu/Performance/UncapFPS", delegate() {
            RefreshRateModule.DisableCap = true;
            // Logs Application.targetFrameRate just after the cap is lifted, so the current target
            // can be checked.
            Logger.Debug("Application.targetFrameRate = " + Application.targetFrameRate);
            JBConsole.instance.Visible = false;
        });
        JBConsole.AddMenu("dev/Wipe/PlayerPrefs", delegate() {
            PlayerPrefs.DeleteAll();            
        });
        JBConsole.AddMenu("dev/Wipe/Device", delegate() {
            // Unlike Wipe/Profile, this clears PlayerPrefs as well and does not restart the app.
            PlayerPrefs.DeleteAll();
            UserProfile.Clean();
        });
        JBConsole.AddMenu("dev/Wipe/LoginCintas", delegate() {
            Session.Instance.ConnectionProvider.LoginManager.ResetQuickLoginCintas();
        });
        JBConsole.AddMenu("dev/test/Onscreen Players", delegate() {
            // The as-cast gives null when the protocol is some other type. In that case the entry
            // does nothing and the console stays open.
            PhotonMultiplayerProtocol photonProvider = Session.Instance.Multiplayer.Protocol as PhotonMultiplayerProtocol;
            if (photonProvider != null) {
                photonProvider.DebugDrawState = !photonProvider.DebugDrawState;

                JBConsole.instance.Visible = false;
            }

        });
        JBConsole.AddMenu("dev/Apetesso Inspection", delegate () {
            object inspect = ApetessoInspector.Inspect();
            // The inspection result is serialized to JSON with JsonFx and logged on the "apetesso"
            // channel.
            Logger.Debug("apetesso", JsonWriter.Serialize(inspect));
        });
        JBConsole.AddMenu("menu/cheat/Finish/P1", delegate() {
            // Each finish entry checks for a session, a current world view and a player kart, so
            // choosing it outside a race does nothing. The number passed is the finishing
            // position.
            if (Session.Exists && WorldView.Current != null && WorldView.Current.GetPlayerKart() != null) {
                WorldView.Current.DebugFinishRaceWithPlayerPosition(1);
            }
        });
        JBConsole.AddMenu("menu/cheat/Finish/P2", delegate() {
            if (Session.Exists && WorldView.Current != null && WorldView.Current.GetPlayerKart() != null) {
                WorldView.Current.DebugFinishRaceWithPlayerPosition(2);
            }
        });
        JBConsole.AddMenu("menu/cheat/Finish/P3", delegate() {
            if (Session.Exists && WorldView.Current != null && WorldView.Current.GetPlayerKart() != null) {
                WorldView.Current.DebugFinishRaceWithPlayerPosition(3);
            }
        });
        JBConsole.AddMenu("menu/cheat/Finish/P4", delegate() {
            if (Session.Exists && WorldView.Current != null && WorldView.Current.GetPlayerKart() != null) {
                WorldView.Current.DebugFinishRaceWithPlayerPosition(4);
            }
        });
        JBConsole.AddMenu("menu/cheat/Finish/P5", delegate() {
            if (Session.Exists && WorldView.Current != null && WorldView.Current.GetPlayerKart() != null) {
                WorldView.Current.DebugFinishRaceWithPlayerPosition(5);
            }
        });
        JBConsole.AddMenu("menu/cheat/Finish/P6", delegate() {
            if (Session.Exists && WorldView.Current != null && WorldView.Current.GetPlayerKart() != null) {
                WorldView.Current.DebugFinishRaceWithPlayerPosition(6);
            }
        });
        JBConsole.AddMenu("menu/cheat/Toggle", delegate() {
            // Uses the same race guard as the finish cheats, so the cheat-button setting can only
            // be flipped while a race is running.
            if (Session.Exists && WorldView.Current != null && WorldView.Current.GetPlayerKart() != null) {
                DeviceSettings.ShowCheatButtons = !DeviceSettings.ShowCheatButtons;
            }
        });

        JBConsole.AddMenu("dev/session/pause", delegate() {
            Logger.Debug("Pause");
            Session.Instance.Pause();
        });
        JBConsole.AddMenu("dev/session/resume", delegate() {
            Logger.Debug("Resume");
            Session.Instance.Resume();
        });

        Register("menu/Network/WipeLogins", delegate() {
            Session.Instance.ConnectionProvider.LoginManager.DeleteAllLogins();
        }, new KeyCode[] { KeyCode.N, KeyCode.W });
        Register("menu/Network/Info", delegate() {
            // The stats GUI lives on the console's own GameObject. The first choice adds it and
            // the next removes it, and network stats are logged every time.
            var statsGui = JBConsole.instance.gameObject.GetComponent<PhotonStatsGui>();
            if (statsGui == null) {
                JBConsole.instance.gameObject.AddComponent<PhotonStatsGui>();
            }
            else {
                UnityEngine.Object.Destroy(statsGui);
            }
            MultiplayerNetworkStats.Log("NetworkStats");
        }, new KeyCode[] { KeyCode.N, KeyCode.I });
        Register("menu/Network/Log", delegate() {
            // Switches between Informational and Full logging. Any other current level is set to
            // Informational.
            PhotonNetwork.logLevel = PhotonNetwork.logLevel == PhotonLogLevel.Informational ? PhotonLogLevel.Full : PhotonLogLevel.Informational;
            Logger.DebugCh("Multiplayer", "Network Logging" + PhotonNetwork.logLevel);
        }, new KeyCode[] { KeyCode.N, KeyCode.L });
        Register("menu/Network/KartSyncs", delegate() {
            KartSyncMonitor.Toggle();
        }, new KeyCode[] { KeyCode.E });
        Register("menu/QA/Pause", delegate() {
            if (WorldView.Current != null && WorldView.Current.World != null) {
                // Pauses only the world simulation, as opposed to dev/session/pause, which pauses
                // the whole Session.
                WorldView.Current.World.Paused = !WorldView.Current.World.Paused;
            }
        }, new KeyCode[] { KeyCode.P });
        Register("menu/Network/GiveUpMaster", delegate() {
            PhotonMultiplayerProtocol photonProvider = Session.Instance.Multiplayer.Protocol as PhotonMultiplayerProtocol;
            if (photonProvider) {
                photonProvider.DebugGiveUpMaster();
            }
        });
        Register("menu/Network/SelfHosted", delegate() {
            // Points multiplayer at a fixed self-hosted address. The Cloud entry below sets it
            // back to null.
            GameFeatures.Instance.Multiplayer_SelfHostedAddress = "photon.selfhosted.example";
        });
        Register("menu/Network/Cloud", delegate() { GameFeatures.Instance.Multiplayer_SelfHostedAddress = null; });
        Register("menu/QA/AI Takeover", delegate() {
            LocalPlayerKartController.AiControl = !LocalPlayerKartController.AiControl;
        }, new KeyCode[] { KeyCode.O });
        Register("menu/cheat/Skins+Tints", delegate() {
            UserProfile profile = Session.Instance.Profile;
            // Goes through every skin and tint in shared config and unlocks by id only those not
            // yet owned. Running it again after everything is owned changes nothing.
            foreach (KartSkinTemplate t in Config.Shared.KartSkin) {
                if (!profile.KartLevels.OwnsKartSkin(t)) {
                    profile.KartLevels.UnlockSkin(t.id);
                }
            }
            foreach (KartTintTemplate t2 in Config.Shared.KartTint) {
                if (!profile.KartLevels.OwnsKartTint(t2)) {
                    profile.KartLevels.UnlockTint(t2.id);
                }
            }
        }, new KeyCode[] { KeyCode.K });
        Register("menu/cheat/Characters", delegate() {
            UserProfile profile = Session.Instance.Profile;
            // Unlocks by id every configured character the profile does not own yet.
            foreach (CharacterTemplate t in Config.Shared.CharacterDatabase) {
                if (!profile.Characters.DoesOwnCharacter(t)) {
                    profile.Characters.UnlockCharacter(t.id);
                }
            }
        }, null);
        Register("menu/cheat/DebugSetProfile", delegate() {
            if (Session.HasProfile) {
                Logger.InfoCh("Cheating - sending our current profile in the audit.");
                // Wraps the current profile in a command and queues it on the game service instead
                // of sending it at once. Without a profile, nothing is queued.
                DebugSetPlayerProfileCommand cmd = new DebugSetPlayerProfileCommand(Session.Instance.Profile);
                Session.Instance.Comms.GameService.Queue(cmd);
            }
        }, null);
        // Flags are read once here. Both the info entry and the per-flag entries use this array,
        // so flags added to config later get no entries.
        FeatureFlagTemplate[] flags = Config.Shared.FeatureFlag;
        JBConsole.AddMenu("menu/Features/Feature Info", delegate() {
            Logger.InfoCh("Feature info: ");
            // Reports each template's own enabled field, not any override set through the per-flag
            // toggles.
            foreach (FeatureFlagTemplate flag in flags) {
                if (flag.enabled) {
                    Logger.Info(flag.id + " enabled");
                }
                else {
                    Logger.Info(flag.id + " not enabled");
                }
            }
        });
        foreach (FeatureFlagTemplate flagTemplate in flags) {
            // Copies the loop variable into a local so that each delegate keeps its own flag.
            FeatureFlagTemplate temp = flagTemplate;
            JBConsole.AddMenu("menu/Features/" + temp.id, delegate() {
                // The template id must exactly match a FeatureType name, because Enum.Parse throws
                // for an unknown name when the entry is chosen.
                FeatureFlags.FeatureType featureTypeToggle = (FeatureFlags.FeatureType)Enum.Parse(typeof(FeatureFlags.FeatureType), temp.id);
                if (FeatureFlags.IsFeatureEnabled(featureTypeToggle)) {
                    FeatureFlags.DebugForceFeatureEnabled(featureTypeToggle, false);
                }
                else {
                    FeatureFlags.DebugForceFeatureEnabled(featureTypeToggle, true);
                }
                // Logs the forced state next to FeatureFlags.IsEnabled for the template, which the
                // message labels as the default.
                Logger.Info(temp.id + " is now set to " + FeatureFlags.IsFeatureEnabled(featureTypeToggle) + " - default was " + FeatureFlags.IsEnabled(temp));
            });
        }
        WeaponTemplate[] weapons = Config.Shared.WeaponDatabase;
        foreach (WeaponTemplate weaponTemplate in weapons) {
            // Keeps only the id for each weapon entry. The template is looked up again by id every
            // time an entry runs.
            string weaponId = weaponTemplate.id;
            JBConsole.AddMenu("menu/cheat/Weapons/Give Me/" + weaponId, delegate() {
                // Give Me and Hit Me need a current world view and player kart. Otherwise the
                // choice is ignored.
                if (WorldView.Current != null) {
                    KartEntity playerKart = WorldView.Current.GetPlayerKart();
                    if (playerKart != null) {
                        playerKart.Weapons.GiveWeapon(Config.Shared.GetWeaponDatabaseById(weaponId));
                    }
                }
            });
            JBConsole.AddMenu("menu/cheat/Weapons/Hit Me/" + weaponId, delegate() {
                if (WorldView.Current != null) {
                    KartEntity playerKart = WorldView.Current.GetPlayerKart();
                    if (playerKart != null) {
                        playerKart.HitByWeapon(Config.Shared.GetWeaponDatabaseById(weaponId));
                    }
                }
            });
            JBConsole.AddMenu("menu/cheat/Weapons/Put In Box/" + weaponId, delegate() {
                // Sets the static WeaponBox.DebugWeapon to the chosen weapon. Clear Box sets it
                // back to null.
                WeaponBox.DebugWeapon = Config.Shared.GetWeaponDatabaseById(weaponId);
            });
        }
        JBConsole.AddMenu("menu/QA/TrackInfo", delegate() {
            DeviceSettings.ShowTrackInfo = !DeviceSettings.ShowTrackInfo;
        });
        JBConsole.AddMenu("menu/cheat/Weapons/Clear Box", delegate() {
            WeaponBox.DebugWeapon = null;
        });
        Register("menu/cheat/Weapons/AiUsesWeapons", delegate() {
            DeviceSettings.AiUsesWeapons = !DeviceSettings.AiUsesWeapons;
        }, new KeyCode[] { KeyCode.U });
        JBConsole.AddMenu("menu/QA/Cam/Change", delegate() {
            if (WorldView.Current != null) {
                // Moves the race camera to the next kart. It does nothing when no world view is
                // active.
                WorldView.Current.AttachRaceCameraToNextKart();
            }
        });
        JBConsole.AddMenu("menu/QA/Cam/Far", delegate() {
            DeviceSettings.FarCam = !DeviceSettings.FarCam;
        });
        JBConsole.AddMenu("menu/QA/AI/Close", delegate() {
            DeviceSettings.CloseAi = !DeviceSettings.CloseAi;
        });
        Register("menu/cheat/Hyperspeed", delegate() {
            DeviceSettings.Hyperspeed = !DeviceSettings.Hyperspeed;
        }, new KeyCode[] { KeyCode.H });
        Register("Ghost Race", delegate() {
            Session.Instance.Scenes.GoToGhostRace();
        }, null);
        Register("menu/cheat/Complete MapNode", delegate() {
            if (Session.HasProfile) {
                UserProfile profile = Session.Instance.Profile;
                MapNodeTemplate node = Session.Instance.Profile.MapProgress.GetCurrentNode();
                // Adds soft currency only when the reward is positive and the bonus only when it
                // is not null. The node is then marked completed, so the rewards come from the
                // node read before that step.
                if (node.softReward > 0) {
                    profile.Resources.AddSoft(node.softReward);
                }
                if (node.bonusReward != null) {
                    profile.AddReward(node.bonusReward);
                }
                profile.MapProgress.CompletedNode(node);
            }
        }, null);
    }

    /// <summary>
    /// Sends name and callback on to JBConsole.AddMenu, so entries added through Register end up in
    /// the same menu as those added directly.
    /// </summary>
    private void Register (string name, Action callback, KeyCode[] keysCombo = null) {
        JBConsole.AddMenu(name, callback);
    }

    /// <summary>
    /// Writes one line per GameObject, depth-first, and adds " - " to the indent at each level. A
    /// root A with child B and grandchild C gives "-A", then "- - B", then "- -  - C".
    /// </summary>
    static void RecursivePrint(Transform t, StringBuilder stringB, string leftPad) {
        stringB.Append(leftPad);
        stringB.AppendLine(t.gameObject.name);
        leftPad = leftPad + " - ";
        int childCount = t.childCount;
        for (int i = 0; i < childCount; i++) {
            RecursivePrint(t.GetChild (i), stringB, leftPad);
        }
    }

}
