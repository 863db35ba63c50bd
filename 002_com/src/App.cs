using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The application root: one object kept across scenes, which restarts the game and carries
/// its errors.
/// </summary>
public class App : MonoBehaviour
{
    private static App _instance;

    public static App Instance
    {
        get
        {
            EnsureInit();
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get { return _instance != null; }
    }

    public static void EnsureInit()
    {
        if (_instance == null)
        {
            var go = new GameObject("App");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<App>();
        }
    }

    public AppErrors Errors { get; private set; }

    public bool IsViewingVideoAd { get; private set; }

    private void Awake()
    {
        Errors = new AppErrors(this);
    }

    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public static AsyncOperation LoadSceneAsync(string sceneName)
    {
        return SceneManager.LoadSceneAsync(sceneName);
    }

    /// <summary>
    /// Starts the game over: the dialogs close (their handlers still see the session), the session
    /// stops and the first scene loads again, where Main shows any queued error and logs in.
    /// </summary>
    public void Restart()
    {
        Logger.Info("App.Restart");
        if (RootUI.Exists)
        {
            RootUI.Instance.CloseAllDialogs();
        }
        if (Session.Exists)
        {
            Session.Instance.Destroy();
        }
        LoadScene("Main");
    }

    public void ViewingVideoAd()
    {
        IsViewingVideoAd = true;
    }

    public void FinishedViewingVideoAd()
    {
        IsViewingVideoAd = false;
    }
}

/// <summary>
/// The error pipeline: a critical incident is queued and the app restarts, to show it then; any
/// other is shown at once.
/// </summary>
public class AppErrors
{
    private readonly App app;
    private readonly Queue<ErrorIncident> queued = new Queue<ErrorIncident>();

    public AppErrors(App app)
    {
        this.app = app;
    }

    public void Throw(ErrorIncident incident)
    {
        if (incident.LogAsError)
        {
            Logger.Error(incident.ToString());
        }
        else
        {
            Logger.Warn(incident.ToString());
        }

        if (incident.IsCritical)
        {
            queued.Enqueue(incident);
            app.Restart();
        }
        else
        {
            ShowIncident(incident);
        }
    }

    public ErrorIncident PopQueued()
    {
        return queued.Count > 0 ? queued.Dequeue() : null;
    }

    /// <summary>
    /// An incident with a message for the player shows it with its button, which restarts; one
    /// without shows its code in the error dialog.
    /// </summary>
    public void ShowIncident(ErrorIncident incident)
    {
        if (incident.Message == null)
        {
            ErrorDialog.Show(incident);
            return;
        }
        var dialog = GenericCharacterDialog.ShowNoTemplate(null, null, string.Empty, incident.Message,
            incident.FriendlyButtonText ?? Lang.Tran("ok", "OK"), null);
        if (dialog != null)
        {
            dialog.ClickedPrimary += app.Restart;
        }
    }
}
