/*
 * Drives the game's service layer against the engine harness. It covers analytics event shaping
 * and flushing, the performance overlay, the debug console and its menus, feature flags, button
 * sounds, errors sent to a TCP log server, the feedback mail link, the offline kart preview, local
 * notifications and the automation commands. Each test starts from Engine.Reset with a new
 * temporary persistent-data folder, so saved profiles and settings never carry over. Dispose puts
 * back every global the tests touch, because all of them live in statics the next test would
 * otherwise see.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.apetesso;
using Assets.Scripts.tests.Editor.apetesso;
using com.torvinex.apelink;
using com.torvinex.orca.config;
using jallanor.messages;
using TorviNex.Graphics;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ServicesTests : IDisposable
{
    public ServicesTests()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    public void Dispose()
    {
        if (Session.Exists) Session.Instance.Destroy();
        OrcaLogger.ListenForUnityLogs(null);
        // The forced feature values sit in a private static field, so reflection sets it to null.
        // This drops any DebugForceFeatureEnabled override before the next test runs.
        typeof(FeatureFlags).GetField("debugForcedFeatures", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Application.isEditor = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        // The logger goes back to the plain console sink because several tests swap in the JB
        // console sink to read what was sent.
        Logger.Init(new Loggable[] { new ConsoleLogger() });
        Screen.SetResolution(1280, 720, false);
        Screen.dpi = 96f;
    }

    [Fact]
    public void AnalyticsShapesAnEventByTheGamesSchemaAndSendsItOnFlush()
    {
        // With the JB console sink, what analytics sends lands in JBLogger's log list on the
        // Analytics channel, where the test can read it back.
        Logger.Init(new Loggable[] { new JBConsoleLogger() });

        Analytics.TrackEvent(OrcaAnalyticEvents.App.View, new Dictionary<string, object> {
            { OrcaAnalyticParams.App.FunnelPage, "MainMenu" }, { OrcaAnalyticParams.Race.RaceId, "race-1" } });
        Analytics.Flush();

        var sent = JBLogger.instance.GetLogs().Last(l => l.GetChannel() == AnalyticsLogChannels.Analytics);
        var json = new JsonFx.Json.JsonReader(sent.GetMessage()).Deserialize<Dictionary<string, object>>();
        var attributes = (Dictionary<string, object>) json["attributes"];
        // Shaping maps the FunnelPage parameter to app_funnel_page. race_id is absent afterwards,
        // so a parameter that the event's schema does not name is left out.
        Assert.Equal(("MainMenu", false), (attributes["app_funnel_page"], attributes.ContainsKey("race_id")));
        Assert.Equal("app.view", ((Dictionary<string, object>) json["root"])["event_type"]);
    }

    [Fact]
    public void PerformanceMonitorShowsTheFrameRateThatItsRecorderReports()
    {
        DeviceSettings.ShowPerformance = true;
        Assert.True(PerformanceMonitor.Toggle());

        // The loop runs 121 × 30 = 3630 frames before the overlay is read. The recorder has to
        // report 30.0 FPS over these frames.
        for (var frame = 0; frame < 121 * 30; frame++) {
            Engine.RunFrame();
        }

        Assert.Contains("label FPS: 30.0", GUI.Drawn);
    }

    /// <summary>
    /// Presses each label in turn, with a frame after each press so the menu level it opens exists
    /// before the next label is pressed. It then presses "&lt;" once per level below the first to
    /// return to the top menu. For example, ("menu", "cheat", "GiveResources") ends with two back
    /// presses, and a single label needs none.
    /// </summary>
    private static void PressConsole(params string[] labels)
    {
        foreach (var label in labels) {
            GUI.Press(label);
            Engine.RunFrame();
        }
        for (var i = 1; i < labels.Length; i++) {
            GUI.Press("<");
            Engine.RunFrame();
        }
    }

    [Fact]
    public void DebugConsoleOutsideTheEditorOpensOnAThreeFingerPressBehindItsPassword()
    {
        OrcaLogging.StartConsole();

        // Three touches held for one frame and then lifted is the gesture under test. Outside the
        // editor it shows only the password field with OK and Cancel.
        Input.Touches = new Touch[3];
        Engine.RunFrame();
        Input.Touches = new Touch[0];
        Engine.RunFrame();

        Assert.True(JBConsole.instance.Visible);
        Assert.Equal(new[] { "field ", "button OK", "button Cancel" }, GUI.Drawn);
    }

    [Fact]
    public void DebugConsoleMenusOfEachGroupActOnTheGame()
    {
        // In editor mode the console's menus are pressed directly, with no password step.
        Application.isEditor = true;
        var profile = Session.Instance.InitUserProfile();
        profile.Load();
        var soft = profile.Resources.GetSoft();
        OrcaLogging.StartConsole();
        JBConsole.instance.Visible = true;

        PressConsole("menu", "cheat", "GiveResources");
        PressConsole("Skip Tutorial");
        PressConsole("menu", "gfx", "Low");
        PressConsole("menu", "Features", "MapMeta");
        PressConsole("menu", "Network", "Info");
        PressConsole("menu", "Performance", "Show");
        // Waits up to 300 frames for any travel started by the earlier presses to end. The final
        // assert can then only be satisfied by the travel that Ghost Race starts.
        for (var frame = 0; frame < 300 && Session.Instance.Scenes.Travelling; frame++) {
            Engine.RunFrame();
        }
        PressConsole("Ghost Race");

        // GiveResources adds 1000 to the soft resource of the loaded profile.
        Assert.Equal(soft + 1000, profile.Resources.GetSoft());
        Assert.True(profile.TutorialProgress.IsDebugSkipped());
        Assert.Equal(QualityLevel.Low, DeviceSettings.GraphicsLevel);
        Assert.False(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta));
        Assert.NotNull(JBConsole.instance.GetComponent<PhotonStatsGui>());
        Assert.True(DeviceSettings.ShowPerformance);
        Assert.True(Session.Instance.Scenes.Travelling);
    }

    [Fact]
    public void FeatureFlagRequirementGatesAnEnabledFlagOnlyOnceASessionExistsAndAForcedValueWins()
    {
        var flags = Config.Shared.FeatureFlag;
        try {
            // An enabled PartyMode template is added with an All requirement that has no
            // conditions. The expected tuple shows it reads true before any session exists, false
            // once a session exists without a profile, and true again once the profile loads.
            Config.Shared.FeatureFlag = flags.Append(new FeatureFlagTemplate { id = "PartyMode", enabled = true, requirement = new GenericRequirement { resolveType = RequirementResolveType.All } }).ToArray();
            var beforeSession = FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PartyMode);
            var session = Session.Instance;
            var withoutProfile = FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PartyMode);
            session.InitUserProfile().Load();
            var withProfile = FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PartyMode);
            // A forced value beats both the template and its requirement, so PartyMode then reads
            // false.
            FeatureFlags.DebugForceFeatureEnabled(FeatureFlags.FeatureType.PartyMode, false);

            Assert.Equal((true, false, true, false), (beforeSession, withoutProfile, withProfile, FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.PartyMode)));
            Assert.False(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.RecordsScreen));
        }
        finally {
            // Config.Shared is shared by all tests, so the original flag list is put back even
            // when an assert fails.
            Config.Shared.FeatureFlag = flags;
        }
    }

    [Fact]
    public void ClickingAnOrcaButtonPostsItsSound()
    {
        var confirm = new GameObject("Play").AddComponent<OrcaButton>();
        var cancel = new GameObject("Back").AddComponent<OrcaButton>();
        cancel.SoundType = OrcaButtonSoundType.Cancel;
        var disabled = new GameObject("Locked").AddComponent<OrcaButton>();
        // A non-interactable button posts no sound, so three pointer-downs give only two events.
        // Play keeps the default confirm sound, and the Cancel sound type posts button_select.
        disabled.interactable = false;

        foreach (var button in new[] { confirm, cancel, disabled }) {
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        }

        Assert.Equal(new[] { "button_confirm", "button_select" }, Fabric.EventManager.Instance.Posted.Select(e => e.name));
    }

    [Fact]
    public void AnalyticsTracksTheSessionAndTheScreensItShows()
    {
        Logger.Init(new Loggable[] { new JBConsoleLogger() });

        Session.Instance.Scenes.GoToMainMenu();
        // Travelling to the main menu logs app.view, and destroying the session logs session.end.
        Session.Instance.Destroy();

        var events = JBLogger.instance.GetLogs().Where(l => l.GetChannel() == AnalyticsLogChannels.Analytics && l.GetLevel() == ConsoleLevel.Info)
            .Select(l => new JsonFx.Json.JsonReader(l.GetMessage()).Deserialize<Dictionary<string, object>>()).ToList();
        var types = events.Select(e => (string) ((Dictionary<string, object>) e["root"])["event_type"]).ToList();
        // Counting from the last session.start skips events that earlier tests left in the log
        // list.
        Assert.Equal(new[] { "session.start", "app.view", "session.end" }, types.Skip(types.LastIndexOf("session.start")));
        // The view's funnel page is recorded as GoToMainMenu, the name of the travel that was
        // used.
        Assert.Equal("GoToMainMenu", ((Dictionary<string, object>) events[types.LastIndexOf("app.view")]["attributes"])["app_funnel_page"]);
    }

    [Fact]
    public void AnalyticsDropsAnEventThatTheSchemaDoesNotKnow()
    {
        // Events that earlier tests left queued go out first.
        Analytics.Flush();
        Logger.Init(new Loggable[] { new JBConsoleLogger() });

        // No schema exists for this event, so at flush it is dropped. A warning naming it becomes
        // the last log entry.
        Analytics.TrackEvent("no.such.event", new Dictionary<string, object>());
        Analytics.Flush();

        var last = JBLogger.instance.GetLogs().Last();
        Assert.Equal((ConsoleLevel.Warn, "No schema for event no.such.event"), (last.GetLevel(), last.GetMessage()));
    }

    [Fact]
    public async System.Threading.Tasks.Task AnErrorReachesTheLogServerThatTheSettingNames()
    {
        // Binding to port 0 lets the system choose a free port. That port is written into the
        // log-server setting before OrcaLogging.Init reads it, and the original port is restored
        // in finally.
        var listener = new TcpListener(IPAddress.Parse(AppConfig.Logstash.host), 0);
        listener.Start();
        var port = AppConfig.Logstash.port;
        try {
            AppConfig.Logstash.port = ((IPEndPoint) listener.LocalEndpoint).Port;
            OrcaLogging.Init();

            Logger.Error(42, "race crashed");

            using (var client = await listener.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10))) {
                client.ReceiveTimeout = 10000;
                // Each log is read as one JSON object per line. Error code 42 arrives as the
                // string "42" under @fields.errorCode.
                var json = new JsonFx.Json.JsonReader(new StreamReader(client.GetStream()).ReadLine()).Deserialize<Dictionary<string, object>>();
                Assert.Equal(("race crashed", "42"), (json["@message"], ((Dictionary<string, object>) json["@fields"])["errorCode"]));
            }
        }
        finally {
            AppConfig.Logstash.port = port;
            listener.Stop();
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task AnErrorLoggedWhileTheLogServerIsDownIsSentWithTheNextOnceItIsUp()
    {
        var listener = new TcpListener(IPAddress.Parse(AppConfig.Logstash.host), 0);
        listener.Start();
        var port = AppConfig.Logstash.port;
        try {
            AppConfig.Logstash.port = ((IPEndPoint) listener.LocalEndpoint).Port;
            // The free port is taken and then released, so nothing is listening when the first
            // error is logged. After a 1.5 s pause a new listener takes the same port. Both
            // messages must then arrive on one connection in logging order, showing the first was
            // held and sent ahead of the second.
            listener.Stop();
            OrcaLogging.Init();

            Logger.Error(1, "while down");
            await System.Threading.Tasks.Task.Delay(1500);
            listener = new TcpListener(IPAddress.Parse(AppConfig.Logstash.host), AppConfig.Logstash.port);
            listener.Start();
            Logger.Error(2, "when up");

            using (var client = await listener.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10))) {
                client.ReceiveTimeout = 10000;
                var reader = new StreamReader(client.GetStream());
                var messages = new[] { reader.ReadLine(), reader.ReadLine() }.Select(line => new JsonFx.Json.JsonReader(line).Deserialize<Dictionary<string, object>>()["@message"]);
                Assert.Equal(new object[] { "while down", "when up" }, messages);
            }
        }
        finally {
            AppConfig.Logstash.port = port;
            listener.Stop();
        }
    }

    [Fact]
    public void FeedbackFromTheSettingsDialogOpensAMailWithItsIdAndThePlayersDetails()
    {
        OrcaLogging.Init();
        var opened = new List<string>();
        // Opened URLs are caught as log messages starting with "OpenURL ". The handler is removed
        // in finally so it cannot record during later tests.
        Application.LogCallback record = (message, trace, type) => { if (message.StartsWith("OpenURL ")) opened.Add(message); };
        Application.logMessageReceived += record;
        try {
            var settings = SettingsDialog.Show();
            ExecuteEvents.Execute(settings.transform.Find("Feedback").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // Runs frames until frame × FrameStep reaches 1.5 s of engine time, giving the
            // feedback flow time to build and open its link.
            for (var frame = 0; frame * Engine.FrameStep < 1.5f; frame++) {
                Engine.RunFrame();
            }
        }
        finally {
            Application.logMessageReceived -= record;
        }

        var url = Assert.Single(opened);
        // The link's subject carries a numeric id, and its body starts with the player's details.
        // Everything is URL-encoded: %20 for spaces, %3A for a colon and %0A for a line break.
        Assert.Matches(@"^OpenURL mailto:feedback@mail\.example\?subject=Game%20feedback%20\d+&body=Tell%20us%20what%20you%20think%3A%0A%0APlayer%20", url);
    }

    [Fact]
    public void TheOfflineMenuShowsItsKartInAPreviewThatTurns()
    {
        // With comms mocked, loading the profile and showing the offline menu need no server.
        Session.Instance.Comms.Mocked = true;
        Session.Instance.InitUserProfile().Load();

        var menu = OfflineMenu.Show();
        Engine.RunFrame();

        var preview = UnityEngine.Object.FindObjectOfType<KartPreviewScene>();
        // The preview camera renders into the very texture that the menu's KartPreview image
        // shows.
        Assert.Same(preview.cam.targetTexture, menu.transform.Find("KartPreview").GetComponent<UnityEngine.UI.RawImage>().texture);
        Assert.True(preview.CameraRotator.enabled);
    }

    [Fact]
    public void ANotificationIsScheduledAtItsOffsetFromNow()
    {
        // The scheduled list is static, so it is cleared to keep notifications from earlier tests
        // out of the single-entry check.
        AndroidLocalNotifications.Scheduled.Clear();

        App.Instance.StartCoroutine(OrcaNotifications.RescheduleAll());
        Engine.RunFrame();
        // Two frames let the coroutine reach its scheduling step.
        Engine.RunFrame();

        var scheduled = Assert.Single(AndroidLocalNotifications.Scheduled);
        Assert.Equal("Ready to race?", scheduled.title);
        // 86400 s is one day. The 10 s lower margin covers the time that passes between scheduling
        // and this check.
        Assert.InRange((scheduled.time - DateTime.Now).TotalSeconds, 86390, 86400);
    }

    [Fact]
    public void NotificationsWaitingOnAProfileAreNotScheduledWithoutOne()
    {
        var configs = Config.Shared.LocalNotifications;
        AndroidLocalNotifications.Scheduled.Clear();
        try {
            // The first configured entry's payloads are reused so both test entries have text to
            // send.
            var payloads = configs[0].payloads;
            // Neither entry can be scheduled without a profile: the first is gated by a
            // requirement and the second by the session-goal type. No profile is loaded here, so
            // the list must stay empty.
            Config.Shared.LocalNotifications = new[] {
                new LocalNotificationConfig { id = "gated", eventType = LocalNotificationType.Constant, requirement = new GenericRequirement { resolveType = RequirementResolveType.All }, payloads = payloads },
                new LocalNotificationConfig { id = "goal", eventType = LocalNotificationType.SessionGoal, payloads = payloads },
            };
            App.Instance.StartCoroutine(OrcaNotifications.RescheduleAll());
            Engine.RunFrame();
            Engine.RunFrame();
        }
        finally {
            Config.Shared.LocalNotifications = configs;
        }

        Assert.Empty(AndroidLocalNotifications.Scheduled);
    }

    [Fact]
    public void AutomationClicksATaggedButtonAndTheInspectionShowsIt()
    {
        var commands = new Dictionary<string, IApeLinkCommand>();
        // Load passes each command to the callback, which indexes it by GetID. The order of Keys
        // is therefore the order in which the module registers them.
        new ApetessoModule().Load(c => commands[c.GetID()] = c);
        var button = new GameObject("Play").AddComponent<OrcaButton>();
        // Parenting under RootUI is what makes the button findable by tag and gives it the path
        // RootUI/Play in the inspection.
        button.transform.SetParent(RootUI.Instance.transform);
        button.TagId = "play";
        var clicked = 0;
        button.onClick += () => clicked++;
        var results = new List<TalmeniaButtonClickResult>();

        commands["ApetessoButtonClick"].Run(new Dictionary<string, string> { { "tag", "play" } }, r => results.Add((TalmeniaButtonClickResult) r));
        // No button is tagged shop and none exists at Shop, so this click fails with a reason
        // naming the path.
        commands["ApetessoButtonClick"].Run(new Dictionary<string, string> { { "tag", "shop" }, { "path", "Shop" } }, r => results.Add((TalmeniaButtonClickResult) r));
        var inspection = ApetessoInspector.Inspect();

        Assert.Equal(new[] { "ApetessoButtonClick", "ApetessoFinishRace" }, commands.Keys);
        Assert.Equal((1, true, false, "Button Shop not found"), (clicked, results[0].success, results[1].success, results[1].reason));
        Assert.Contains(inspection.uiInspection.uiElements, e => e.tag == "play" && e.path == "RootUI/Play");
    }
}
