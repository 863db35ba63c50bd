/*
 * Runs the game from its first scene against a local GameServer created with port 0. The
 * constructor points the default login at that server's port, and Dispose restores the shipped
 * port and the online start mode, then stops the server. Tests load Main, pump frames with
 * RunUntil until a condition holds, and drive dialogs by finding children by path and sending
 * pointer clicks. App.Instance.Restart keeps the test's temporary persistent-data folder, which is
 * how saved login and quality settings are checked across starts.
 */
using System;
using System.IO;
using com.torvinex.network.proto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start as the player runs it: the first scene's Main, frames, and clicks on the views.
/// </summary>
public class StartTests : IDisposable
{
    private readonly GameServer server = new GameServer(0);
    private readonly LoginConfig login = AppConfig.EnvLogins.DefaultLogin;
    /// <summary>
    /// The login config is shared beyond this test, so the port it held before is kept here and
    /// written back in Dispose.
    /// </summary>
    private readonly int shippedPort;

    public StartTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        server.Start();
        shippedPort = login.port;
        login.port = server.Port;
    }

    public void Dispose()
    {
        if (Session.Exists)
        {
            Session.Instance.Destroy();
        }
        AppConfig.EnvLogins.StartMode = LoginStartMode.Online;
        login.port = shippedPort;
        server.Stop();
    }

    /// <summary>
    /// Pumps frames, sleeping 2 ms between them so the server running alongside the engine gets
    /// time, until done is true or ten seconds of wall-clock time pass. done is checked once more
    /// after the loop, so both a timeout and a condition that flips back fail with "timed out".
    /// </summary>
    private static void RunUntil(Func<bool> done)
    {
        var until = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < until)
        {
            Engine.RunFrame();
            System.Threading.Thread.Sleep(2);
        }
        Assert.True(done(), "timed out");
    }

    /// <summary>
    /// Logged in, the profile loaded and the travel to the menu done.
    /// </summary>
    private static bool AtTheMenu()
    {
        // The profile must exist and also have a non-empty Clide, and no scene travel may still be
        // running.
        return Session.HasProfile && !string.IsNullOrEmpty(Session.Instance.Profile.Clide) && !Session.Instance.Scenes.Travelling;
    }

    private static void Start()
    {
        SceneManager.LoadScene("Main");
        // One frame after loading lets the first scene's Main start the game.
        Engine.RunFrame();
    }

    private static T TopDialog<T>() where T : Component
    {
        // Waits until the top dialog carries a T, because other dialogs may be on top first.
        RunUntil(() => RootUI.Instance.Dialogs.HasDialog && RootUI.Instance.Dialogs.Top.GetComponent<T>() != null);
        return RootUI.Instance.Dialogs.Top.GetComponent<T>();
    }

    private static void Click(Component dialog, string path)
    {
        // Transform.Find returns null for a wrong path, so a mistyped path fails here with a null
        // reference instead of a missing click.
        ExecuteEvents.Execute(dialog.transform.Find(path).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void NewPlayerLogsInAndTheSameDeviceFindsThemAgain()
    {
        Start();
        RunUntil(AtTheMenu);
        string clide = Session.Instance.Profile.Clide;
        Assert.False(string.IsNullOrEmpty(clide));
        Assert.False(Session.Instance.ConnectionProvider.OfflineMode);

        // The restart keeps the same persistent data, so the second login must find the player
        // created by the first.
        App.Instance.Restart();
        Engine.RunFrame();
        RunUntil(AtTheMenu);
        Assert.Equal(clide, Session.Instance.Profile.Clide);
    }

    [Fact]
    public void QualityLevelSavedOnTheDeviceIsAppliedAtTheNextStart()
    {
        try
        {
            // The first start picks the device's level (a desktop: High) and keeps it.
            Start();
            RunUntil(AtTheMenu);
            Assert.Equal(TorviNex.Graphics.QualityLevel.High, DeviceSettings.GraphicsLevel);
            // These are the screen width, texture limit and raycast budget that High gives on the
            // 1280-wide desktop screen.
            Assert.Equal((1280, 1, 16), (Screen.width, QualitySettings.masterTextureLimit, QualitySettings.particleRaycastBudget));

            DeviceSettings.GraphicsLevel = TorviNex.Graphics.QualityLevel.Low;
            App.Instance.Restart();
            Engine.RunFrame();
            RunUntil(AtTheMenu);
            // Low, read back from device settings at the next start, gives width 640, texture
            // limit 3 and raycast budget 4.
            Assert.Equal((640, 3, 4), (Screen.width, QualitySettings.masterTextureLimit, QualitySettings.particleRaycastBudget));
        }
        finally
        {
            // The level lasts in the game's statics until its next start resets it.
            TorviNex.Graphics.PlatformQualityLevel.Initialise();
            // The resolution is reset because Low shrank the screen and the next test expects
            // 1280×720.
            Screen.SetResolution(1280, 720, false);
        }
    }

    [Fact]
    public void DevLoginAddsAQuickLoginAndLogsInWithIt()
    {
        // DevLogin start mode makes the first dialog the developer login instead of an automatic
        // login. Dispose sets it back to Online.
        AppConfig.EnvLogins.StartMode = LoginStartMode.DevLogin;
        Start();
        var dialog = TopDialog<DevLoginDialog>();
        Click(dialog, "QuickLogin/NewLoginButton");
        dialog.transform.Find("NewLogin/Username").GetComponent<UnityEngine.UI.InputField>().text = "tester";
        Click(dialog, "NewLogin/Add");
        // A frame lets the new quick-login row appear before it is read.
        Engine.RunFrame();

        var row = dialog.GetComponentInChildren<QuickLoginPanel>();
        // The row names the user and the environment, here tester on local.
        Assert.Equal("tester on local", row.QuickLogin.GetDescription());
        row.DoLogin();
        RunUntil(AtTheMenu);
        // A new player's first menu teaches the session goals; its continue button leaves the menu clear.
        Click(TopDialog<TutorialTrypticDialog>(), "Continue");
        Engine.RunFrame();
        Assert.False(RootUI.Instance.Dialogs.HasDialog);
    }

    [Fact]
    public void DevLoginWithOverriddenABsOffersThemBeforeTheProfileLoads()
    {
        AppConfig.EnvLogins.StartMode = LoginStartMode.DevLogin;
        Start();
        var dialog = TopDialog<DevLoginDialog>();
        Click(dialog, "QuickLogin/Options");
        Click(dialog, "OptionsPanel/ToggleABs");
        Assert.Equal("OVERRIDE ABs", dialog.transform.Find("OptionsPanel/AbLabel").GetComponent<UnityEngine.UI.Text>().text);
        // The A/B test is registered on the server after the toggle but before Auto, so the picker
        // must fetch it live.
        server.RunAbTest("first_kart", new[] { "starter", "racer" });
        Click(dialog, "QuickLogin/Auto");

        // The picker lists the server's running tests; overriding with the chosen variants goes on
        // to the profile.
        RunUntil(() => TopDialog<PickABsDialog>() != null && TopDialog<PickABsDialog>().GetComponentsInChildren<ABTestItem>().Length > 0);
        var picker = TopDialog<PickABsDialog>();
        Assert.Equal("first_kart", picker.GetComponentInChildren<ABTestItem>().transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
        // No profile is loaded while the picker is open, so overriding happens before the profile
        // exists.
        Assert.False(Session.HasProfile);
        Click(picker, "Override");
        RunUntil(AtTheMenu);
        Assert.NotNull(TopDialog<TutorialTrypticDialog>());
    }

    [Fact]
    public void DevLoginOfflineOpensTheOfflineMenu()
    {
        AppConfig.EnvLogins.StartMode = LoginStartMode.DevLogin;
        Start();
        // The offline path must switch the connection provider to offline mode and also save
        // offline play in device settings.
        Click(TopDialog<DevLoginDialog>(), "QuickLogin/Offline");
        RunUntil(() => UnityEngine.Object.FindObjectOfType<OfflineMenu>() != null);
        Assert.True(Session.Instance.ConnectionProvider.OfflineMode);
        Assert.True(DeviceSettings.OfflinePlay);
    }

    [Fact]
    public void NoServerShowsItsDialogAndRestartTriesAgain()
    {
        // With the server stopped before the start, the gateway cannot be reached.
        server.Stop();
        Start();
        Click(TopDialog<NoServerDialog>(), "Restart");
        Engine.RunFrame();
        Assert.NotNull(TopDialog<NoServerDialog>());
        // Restart fails again and shows the dialog anew, but only one NoServerDialog may exist at
        // a time.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<NoServerDialog>());
    }

    [Fact]
    public void MaintenanceAndNewVersionShowTheirDialogs()
    {
        server.Answer(GatewayStatus.MAINTENANCE);
        Start();
        // A maintenance status shows the localised maintenance message in a character dialog.
        Assert.Equal(Lang.Tran("in-maintenance", "We are improving the game, please try again later."), TopDialog<GenericCharacterDialog>().Message.text);

        // The upgrade answer carries a store link. The restart makes the next gateway check see
        // it.
        server.Answer(GatewayStatus.UPGRADE, "https://store.example/app");
        App.Instance.Restart();
        Engine.RunFrame();
        RunUntil(() => RootUI.Instance.Dialogs.HasDialog);
        Assert.Equal(Lang.Tran(Config.Shared.Settings.UI.appForcedUpgradeDialog.message.id), TopDialog<GenericCharacterDialog>().Message.text);
    }

    [Fact]
    public void PublishedContentIsDownloadedAtLoginAndLaterContentRestartsAtARaceStart()
    {
        // The baked GameConfig text is the base for every version published in this test.
        string shipped = Resources.Load<TextAsset>("config/GameConfig").text;
        try
        {
            // A kart renamed in a new version reaches the live config before the menu; the baked
            // copy stays.
            server.Publish("GameConfig", shipped.Replace("\"version\": \"1\"", "\"version\": \"2\"").Replace("\"name_id\": \"kart_starter\"", "\"name_id\": \"kart_speedster\""));
            Start();
            RunUntil(AtTheMenu);
            Assert.Equal("2", Config.Shared.GetVersion());
            Assert.Equal("Speedster", Lang.Tran(Config.Shared.GetKartDatabaseById(1).name.id));
            // The baked copy keeps version 1 while the shared config moves to 2.
            Assert.Equal("1", Config.SharedBaked.GetVersion());

            // Content published while on the menu is found as a race loads: GO restarts, and the
            // login downloads it.
            server.Publish("GameConfig", shipped.Replace("\"version\": \"1\"", "\"version\": \"3\""));
            UnityEngine.Object.FindObjectOfType<RaceTab>().PracticeClick();
            var dialog = TopDialog<GenericCharacterDialog>();
            Assert.Equal(Lang.Tran("new-cms-available-message", "There's new content available. Restart required."), dialog.Message.text);
            // The primary button restarts, and the new login downloads version 3.
            Click(dialog, "ButtonPrimary");
            Engine.RunFrame();
            RunUntil(AtTheMenu);
            Assert.Equal("3", Config.Shared.GetVersion());
        }
        finally
        {
            // The baked config is loaded back so later tests do not see a published version.
            Config.GameHandle.LoadBaked();
        }
    }

    [Fact]
    public void CriticalIncidentRestartsAndShowsItsCode()
    {
        Start();
        RunUntil(AtTheMenu);
        // Throwing an incident through App.Instance.Errors shows ErrorDialog with the incident's
        // code.
        App.Instance.Errors.Throw(new ErrorIncident(500, null, "test"));
        Engine.RunFrame();
        var dialog = TopDialog<ErrorDialog>();
        Assert.Equal("500", dialog.errorCode.text);

        dialog.Restart();
        Engine.RunFrame();
        RunUntil(AtTheMenu);
        // After the restart the menu is reached with no dialog left open.
        Assert.False(RootUI.Instance.Dialogs.HasDialog);
    }
}
