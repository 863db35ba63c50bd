/*
 * Startup component for the first scene. If the OBB is missing, it downloads it behind a black
 * camera and reloads the Main scene. Otherwise it tears down any old session, initialises the app,
 * logging and graphics quality, and then does one of three things: shows a queued error, starts an
 * offline debug level, or begins login. OnGUI draws the download progress or error text through
 * the callbacks passed to ObbLoader.Load. StartupLog calls are compiled only where
 * NOT_FULL_RELEASE is defined.
 */
using com.torvinex.unityui;
using com.torvinex.orca.config;
using TorviNex.Graphics;
using System;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
    public UnityEngine.Object[] PreObbAssets;
    public bool LaunchDebugLevel;

    private string obbError;
    /// <summary>
    /// -1 means no download is running, and OnGUI draws only while this value is in the range [0,
    /// 1).
    /// </summary>
    private float obbProgress = -1.0f;

    /// <summary>
    /// Time of the previous StartupLog call, so each logged line reports the gap since the one
    /// before it.
    /// </summary>
    private static DateTime LogTime = DateTime.Now;

    /// <summary>
    /// Runs before the first scene loads, so logging is ready before any Start method executes.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void EarlyLoad()
    {
        OrcaLogging.Init();
    }

    IEnumerator Start()
    {
        // some devices are taking ages to load the obb, and the loading screen isn't enough
        // other devices will not load the scene from the main bundle without an obb loaded.
        if (ObbLoader.NeedsToLoadObb())
        {
            // This path adds its own camera that clears to black, and OnGUI draws the progress
            // text over it.
            Camera cam = this.gameObject.AddComponent<Camera>();
            cam.tag = "MainCamera";
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = Color.black;
            yield return StartCoroutine(ObbLoader.Load(p => { this.obbProgress = p; }, (e) => { this.obbError = e; }));
            if(!string.IsNullOrEmpty(this.obbError))
            {
                // Keeps the error text on screen for ten seconds before the scene is reloaded.
                yield return new WaitForSeconds(10);
            }
            App.LoadScene("Main");
        }
        else
        {
            // Write this out here to assist internal logging
            var alreadyInitialised = App.HasInstance;

            // Reloading this scene can leave an old session alive. Destroying it here lets
            // Session.Instance build a fresh one later in this method.
            if (Session.Exists)
            {
                Session.Instance.Destroy();
            }

            var rootUI = RootUI.Instance;
            rootUI.Transitions.ReleaseAllLocks();

            // The lock keeps the transition screen up during initialisation. Fast-forwarding skips
            // its fade, and it is released once the error check is done.
            SAUITransitionLock loadingLock = rootUI.Transitions.Show();
            loadingLock.FastForward();

            if ( !alreadyInitialised && App.HasInstance )
                UnityEngine.Debug.LogError( "App.Instance or App.EnsureInit() should not be called before this point." );

            App.EnsureInit();
            OrcaLogging.StartConsole();
            PlatformQualityLevel.Initialise();
            PlatformQualityLevel.Apply(DeviceSettings.GraphicsLevel);

            ErrorIncident incident = App.Instance.Errors.PopQueued();

            // A queued error while config has not loaded is replaced with a generic permanent
            // error whose button reads Retry.
            if (incident != null && Config.Shared == null)
            {
                incident = new ErrorIncident(ErrorType.Permanent, "Something went wrong...\nPlease contact support if you continue to have this issue.");
                incident.FriendlyButtonText = "Retry";
            }

            loadingLock.Release();

            // Only one outcome runs: the error dialog, the offline debug level, or the login flow.
            if (incident != null)
            {
                rootUI.Transitions.ReleaseAllLocks();
                App.Instance.Errors.ShowIncident(incident);
            }
            else if (LaunchDebugLevel)
            {
                Session.Instance.ConnectionProvider.StartOfflineLevel();
            }
            else if(!IsAutomatedTest())
            {
                Session.Instance.StartLoginFlow();
            }
        }
    }

    private static bool IsAutomatedTest()
    {
        return false;
    }

    [Conditional("NOT_FULL_RELEASE")]
    public static void StartupLog(string message)
    {
        var d = DateTime.Now;

        if (!Application.isEditor)
            UnityEngine.Debug.Log(d.ToString("u") + ": time since " + (d - LogTime) + " " + message);

        LogTime = d;
    }

    [Conditional("NOT_FULL_RELEASE")]
    private void InitialiseApeLink()
    {
        throw new Exception("InitialiseApeLink should not be reached. in FULL_RELEASE.");
    }

    void OnGUI()
    {
        const int BoxHeight = 72;
        const int LoadingFontSize = BoxHeight - 20;

        // A progress of 1 or more hides the overlay, just like the -1 default.
        if (obbProgress >= 0f && obbProgress < 1f)
        {
            GUIStyle LabelStyle = new GUIStyle(GUI.skin.label);
            LabelStyle.fontSize = LoadingFontSize;
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
            GUILayout.FlexibleSpace();
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            if (string.IsNullOrEmpty(obbError))
                GUILayout.Label(string.Format("Downloading missing content.. {0}", obbProgress.ToString("P")), LabelStyle, GUILayout.MinWidth(Screen.width * 0.5f));
            else
                GUILayout.Label(obbError, LabelStyle, GUILayout.MinWidth(Screen.width * 0.5f));

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
            // The thumb size is the progress, so the bar fills from the left as progress goes from
            // 0 to 1.
            GUILayout.HorizontalScrollbar(0, obbProgress, 0f, 1f);
            GUILayout.FlexibleSpace();
            GUILayout.EndArea();
        }
    }
}
