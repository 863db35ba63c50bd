using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.torvinex.apelink;
using com.torvinex.orca.config;
using jallanor.messages;
using TorviNex.Graphics;
using UnityEngine;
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
        Logger.Init(new Loggable[] { new ConsoleLogger() });
        Screen.SetResolution(1280, 720, false);
        Screen.dpi = 96f;
    }

    [Fact]
    public void AnalyticsShapesAnEventByTheGamesSchemaAndSendsItOnFlush()
    {
        Logger.Init(new Loggable[] { new JBConsoleLogger() });

        Analytics.TrackEvent(OrcaAnalyticEvents.App.View, new Dictionary<string, object> {
            { OrcaAnalyticParams.App.FunnelPage, "MainMenu" }, { OrcaAnalyticParams.Race.RaceId, "race-1" } });
        Analytics.Flush();

        var sent = JBLogger.instance.GetLogs().Last(l => l.GetChannel() == AnalyticsLogChannels.Analytics);
        var json = new JsonFx.Json.JsonReader(sent.GetMessage()).Deserialize<Dictionary<string, object>>();
        var attributes = (Dictionary<string, object>) json["attributes"];
        Assert.Equal(("MainMenu", false), (attributes["app_funnel_page"], attributes.ContainsKey("race_id")));
        Assert.Equal("app.view", ((Dictionary<string, object>) json["root"])["event_type"]);
    }

    [Fact]
    public void PerformanceMonitorShowsTheFrameRateThatItsRecorderReports()
    {
        DeviceSettings.ShowPerformance = true;
        Assert.True(PerformanceMonitor.Toggle());

        for (var frame = 0; frame < 121 * 30; frame++) {
            Engine.RunFrame();
        }

        Assert.Contains("label FPS: 30.0", GUI.Drawn);
    }

    [Fact]
    public void MediumQualityOnADenseScreenScalesTheResolutionDownToItsPreferredDpi()
    {
        Screen.SetResolution(1280, 720, true);
        Screen.dpi = 500f;
        JBConsole.Start(false);
        var module = new ResolutionQualityModule();
        module.Initialise(new raksha.RakshaItem[] { Resolution(0.75f, 150), Resolution(0.75f, 250), Resolution(1f, 400), Resolution(1f, 0) });

        module.SetQualityLevel(QualityLevel.Medium);

        Assert.Equal((640, 360, 200), (Screen.width, Screen.height, JBConsole.instance.BaseDPI));
    }

    private static ResolutionGraphicsScalingModule Resolution(float scale, int preferredDpi)
    {
        return new ResolutionGraphicsScalingModule { scale = scale, preferredDpi = preferredDpi };
    }

    [Fact]
    public void DebugConsoleRunsAMenuItemThroughItsSubmenusUnlessAPasswordLocksIt()
    {
        JBConsole.Start(false);
        var ran = false;
        JBConsole.AddMenu("menu/gfx/Low", () => ran = true);
        JBConsole.instance.Visible = true;

        foreach (var label in new[] { "menu", "gfx", "Low" }) {
            GUI.Press(label);
            Engine.RunFrame();
        }
        JBPasswordEntry.RegisterHashedToConsole("0123", "salt");
        Engine.RunFrame();

        Assert.True(ran);
        Assert.Equal(new[] { "field ", "button OK", "button Cancel" }, GUI.Drawn);
    }

    private class Setup : ApeLinkCommand<TalmeniaSetupInput, TalmeniaSetupInput>
    {
        public override string GetID() { return "Setup"; }

        protected override void Execute(TalmeniaSetupInput input, Action<TalmeniaSetupInput> onResponse) { onResponse(input); }
    }

    [Fact]
    public void ApeLinkCommandFillsItsInputFromTheStringParametersByFieldName()
    {
        object response = null;

        new Setup().Run(new Dictionary<string, string> { { "playerName", "Ann" }, { "level", "3" } }, r => response = r);

        var input = (TalmeniaSetupInput) response;
        Assert.Equal(("Ann", 3, "1"), (input.playerName, input.level, input.kartsList));
    }
}
