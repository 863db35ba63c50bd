/*
 * Builds kart worlds on a ring of spline points made by the test. Races run by calling
 * Engine.RunFrame and then ticking the world with Time.deltaTime each step, and the tests check
 * laps, surfaces, weapons, pushing, drifting, ghost replay and rewards. BuildRingView lays points
 * on a circle, each linked to the next with the last wrapping to the first, and BuildRing turns
 * the scene's SplineMapView into the model spline WorldFactory needs. Competitor and Setup build
 * the inputs, and Run ticks until a condition holds or a time budget counted in Engine.FrameStep
 * runs out. Later tests start races through SceneTransitions, with a sceneLoaded handler adding
 * the ring when the Harbour scene loads, and check the views, HUD and world that result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.orca.config;
using com.torvinex.orca.model;
using com.torvinex.orca;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Races run as WorldView runs them: WorldFactory.CreateWorld on the spline of the scene's
/// SplineMapView (here a ring the test builds), the world ticked once a frame.
/// </summary>
public class RaceTests : IDisposable
{
    public RaceTests()
    {
        // Engine state is reset before each test builds its world.
        Engine.Reset();
    }

    public void Dispose()
    {
        // Only tests that touch Session.Instance leave a session behind; the rest skip the
        // destroy.
        if (Session.Exists)
        {
            Session.Instance.Destroy();
        }
    }

    /// <summary>
    /// A closed ring of points, the first one the start line.
    /// </summary>
    private static SplineMap BuildRing(int count, float radius)
    {
        // The ring views go into the scene first, then the model spline is read from
        // SplineMapView.Instance, the view just added.
        BuildRingView(count, radius);
        return SplineMapView.Instance.CreateModelSpline(false);
    }

    /// <summary>
    /// Point i sits at angle 2πi/count on a flat circle of the given radius and faces along the
    /// tangent. For example, with 12 points and radius 60, point 3 is at angle π/2, position (0, 0,
    /// 60), facing (-1, 0, 0). Ids are the loop index, so a track entity's splineNodeId names one
    /// of these points.
    /// </summary>
    private static void BuildRingView(int count, float radius)
    {
        var track = new GameObject("Track");
        var views = new List<SplinePointView>();
        for (int i = 0; i < count; i++)
        {
            float angle = 2f * Mathf.PI * i / count;
            var go = new GameObject("Point" + i);
            go.transform.SetParent(track.transform);
            go.transform.position = new Vector3(Mathf.Cos(angle) * radius, 0f, Mathf.Sin(angle) * radius);
            go.transform.rotation = Quaternion.LookRotation(new Vector3(-Mathf.Sin(angle), 0f, Mathf.Cos(angle)));
            var view = go.AddComponent<SplinePointView>();
            view.Id = i;
            views.Add(view);
        }
        for (int i = 0; i < count; i++)
        {
            // (i + 1) % count links the last point back to point 0, closing the ring; without the
            // wrap the last point would have no next.
            views[i].NextMain = new SplineConnectionView(views[i]) { Destination = views[(i + 1) % count] };
        }
        // Runs only after the second loop has linked every point, since each link needs its
        // destination view to exist.
        track.AddComponent<SplineMapView>().PreparePoints();
    }

    /// <summary>
    /// Name joins type and start slot, for example "ai 1". Kart, character and AI ability come from
    /// fixed config ids, so competitors differ only in type, slot and speed.
    /// </summary>
    private static CompetitorSetup Competitor(CompetitorType type, int start, float speed = 1f)
    {
        return new CompetitorSetup
        {
            Type = type, StartPosition = start, Speed = speed, Name = type + " " + start,
            Kart = Config.Shared.GetKartDatabaseById(1), Character = Config.Shared.GetCharacterDatabaseById("driver_ann"),
            AiAbility = Config.Shared.GetAiAbilityById("ai_ability_standard")
        };
    }

    /// <summary>
    /// Tutorial type, with the lap count taken from the track and AiPlayerController on, so the
    /// player's kart drives itself unless a test turns it off.
    /// </summary>
    private static WorldSetup Setup(TrackTemplate track, params CompetitorSetup[] competitors)
    {
        return new WorldSetup
        {
            Type = WorldSetup.SetupType.Tutorial, AiPlayerController = true, Track = track, NumLaps = track.numLaps,
            Competitors = new List<CompetitorSetup>(competitors)
        };
    }

    /// <summary>
    /// Counts simulated time by adding Engine.FrameStep per step, so seconds is a frame budget, not
    /// wall time. For example, a step of 0.02 and 10 seconds allow 500 frames. The world ticks
    /// after the frame so it uses that frame's Time.deltaTime.
    /// </summary>
    private static void Run(KartWorld world, Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += Engine.FrameStep)
        {
            Engine.RunFrame();
            world.Tick(Time.deltaTime);
        }
        Assert.True(done(), "not done in " + seconds + "s");
    }

    [Fact]
    public void RaceAgainstAiRunsLapByLapToItsEndWithFinishingPositions()
    {
        var track = Config.Shared.GetTrackDatabaseById("track_harbour");
        var world = WorldFactory.CreateWorld(Setup(track, Competitor(CompetitorType.localPlayer, 2), Competitor(CompetitorType.ai, 0, 0.85f), Competitor(CompetitorType.ai, 1, 0.9f)), BuildRing(12, 60f));
        var states = new List<KartWorldState>();
        world.OnStateChanged += (from, to) => states.Add(to);
        var player = world.GetPlayerKart();
        var lapsSeen = new List<int>();

        Run(world, () =>
        {
            // The condition runs once per step, so it also records every lap number the player
            // passes through, not only the last.
            if (!lapsSeen.Contains(player.GetLap())) lapsSeen.Add(player.GetLap());
            return world.State == KartWorldState.AllPlayersFinished;
        }, 120f);

        Assert.True(states.IndexOf(KartWorldState.MidRace) < states.IndexOf(KartWorldState.PlayerFinished));
        Assert.Equal(KartWorldState.AllPlayersFinished, states[states.Count - 1]);
        Assert.Contains(1, lapsSeen);
        Assert.Contains(2, lapsSeen);
        var karts = new List<KartEntity>(world.Karts.Karts);
        Assert.All(karts, k => Assert.True(k.HasFinishedRace()));
        // Sorted by finishing position, the positions must be exactly 1, 2 and 3, and total times
        // must rise strictly with position.
        karts.Sort((a, b) => a.GetcurrentPosition().CompareTo(b.GetcurrentPosition()));
        Assert.Equal(new[] { 1, 2, 3 }, karts.ConvertAll(k => k.GetcurrentPosition()));
        for (int i = 1; i < karts.Count; i++)
        {
            Assert.True(karts[i - 1].GetTotalTime() < karts[i].GetTotalTime());
        }
    }

    [Fact]
    public void BoostPadSpeedsAKartUpAndWaterSlowsItDown()
    {
        var track = Config.Shared.GetTrackDatabaseById("track_harbour");
        var world = WorldFactory.CreateWorld(Setup(track, Competitor(CompetitorType.localPlayer, 0)), BuildRing(12, 60f));
        var kart = world.GetPlayerKart();
        // onWater starts at MaxValue so the first water reading replaces it through Min. If the
        // kart never touches water it stays at MaxValue and the water check fails.
        float onTrack = 0f, onBoost = 0f, onWater = float.MaxValue;

        Run(world, () =>
        {
            float speed = kart.GetSpeedInMetresPerSec();
            switch (kart.GetCurrentSurfaceType())
            {
                case TrackEntitySurfaceType.Ontrack: onTrack = Mathf.Max(onTrack, speed); break;
                case TrackEntitySurfaceType.BoostPad: onBoost = Mathf.Max(onBoost, speed); break;
                case TrackEntitySurfaceType.Water: onWater = Mathf.Min(onWater, speed); break;
            }
            // Stops on reaching the second lap, so the readings cover one full lap.
            return kart.GetLap() == 2;
        }, 60f);

        // The boost peak must beat max speed, the lowest water speed must stay under 60% of it,
        // and on plain track the kart must reach at least 99% of it.
        float top = kart.GetMaxSpeed();
        Assert.True(onBoost > top, "boost " + onBoost + " top " + top);
        Assert.True(onWater < top * 0.6f, "water " + onWater + " top " + top);
        Assert.True(onTrack >= top * 0.99f);
    }

    [Fact]
    public void AiSteersOntoALoneBoostPadOffItsLine()
    {
        var pad = new SpeedBoostTemplate { id = "pad", width = 4f, length = 10f };
        var entities = new TrackEntityListTemplate { id = "entities", speedBoosts = new[] { new TrackEntitySpeedBoostTemplate { id = "pad_1", splineNodeId = 3, splinePos = 20f, splineLatPercentage = 0.5f, speedBoost = pad } } };
        var track = new TrackTemplate { id = "track", numLaps = 1, trackEntityList = entities };
        var world = WorldFactory.CreateWorld(Setup(track, Competitor(CompetitorType.localPlayer, 0)), BuildRing(12, 120f));
        var kart = world.GetPlayerKart();

        // Stops on touching the pad or on reaching lap 2. The assert then requires the pad, so
        // finishing the lap without touching it fails.
        Run(world, () => kart.GetCurrentSurfaceType() == TrackEntitySurfaceType.BoostPad || kart.GetLap() == 2, 60f);

        Assert.Equal(TrackEntitySurfaceType.BoostPad, kart.GetCurrentSurfaceType());
    }

    /// <summary>
    /// A one-lap track with a box across the whole track holding only the missile.
    /// </summary>
    private static TrackTemplate MissileBoxTrack()
    {
        var box = new WeaponBoxTemplate { id = "box", size = 20f, respawnTime = 0f, weapons = new[] { Config.Shared.GetWeightedWeaponDatabaseById("ww_missile") } };
        var entities = new TrackEntityListTemplate { id = "entities", weaponBoxes = new[] { new TrackEntityWeaponBoxTemplate { id = "box_1", splineNodeId = 2, weaponBox = box } } };
        return new TrackTemplate { id = "track", numLaps = 1, trackEntityList = entities };
    }

    [Fact]
    public void WeaponPickedFromABoxIsFiredAndHitsTheKartAhead()
    {
        var track = MissileBoxTrack();
        // The player starts in slot 1 and an AI at speed 1.2 in slot 0. The pickup handler keeps
        // picked unchanged for any other kart's pickup.
        var world = WorldFactory.CreateWorld(Setup(track, Competitor(CompetitorType.localPlayer, 1), Competitor(CompetitorType.ai, 0, 1.2f)), BuildRing(12, 60f));
        var player = world.GetPlayerKart();
        var ahead = world.Karts.Karts.Find(k => k != player);
        WeaponTemplate picked = null;
        world.Weapons.WeaponPickup += (kart, from, weapon) => picked = kart == player ? weapon : picked;
        WeaponEntity hit = null;
        KartEntity hitKart = null;
        // Records only hits by the player's own weapon; the shielded flag is ignored.
        world.OnWeaponHit += (weapon, kart, shielded) =>
        {
            if (weapon.GetOwner() == player)
            {
                hit = weapon;
                hitKart = kart;
            }
        };

        Run(world, () => hit != null, 30f);

        Assert.Equal("wpn_missile", picked.id);
        Assert.Same(ahead, hitKart);
        // After the one shot the player has used exactly one weapon and holds none.
        Assert.Equal(1, player.Weapons.GetNumWeaponsUsed());
        Assert.Null(player.Weapons.GetCurrentWeapon());
    }

    [Fact]
    public void AiWithNoChanceToFireKeepsTheWeaponItPicksUp()
    {
        var track = MissileBoxTrack();
        var competitor = Competitor(CompetitorType.localPlayer, 0);
        // The local player's kart is AI-driven here, with a fallback ability whose fire chance is
        // set to zero.
        competitor.AiAbility = AiUtils.GenerateFallbackAbilityTemplate();
        competitor.AiAbility.weaponFireChance = 0f;
        var world = WorldFactory.CreateWorld(Setup(track, competitor), BuildRing(12, 60f));
        var kart = world.GetPlayerKart();
        WeaponTemplate picked = null;
        world.Weapons.WeaponPickup += (by, from, weapon) => picked = weapon;
        Run(world, () => picked != null, 30f);
        float held = 0f;
        // After the pickup, held gains each frame's deltaTime inside the condition until it passes
        // two seconds, within a five-second budget.
        Run(world, () => (held += Time.deltaTime) > 2f, 5f);
        Assert.Equal(0, kart.Weapons.GetNumWeaponsUsed());
        Assert.Same(picked, kart.Weapons.GetCurrentWeapon());
    }

    [Fact]
    public void KartsSideBySideArePushedApart()
    {
        // A grid with no spacing puts the two karts level, half a metre either side of the line.
        var track = new TrackTemplate { id = "track", numLaps = 1, gridLeft = -0.5f, gridRight = 0.5f, gridSpacing = 0f };
        var setup = Setup(track, Competitor(CompetitorType.localPlayer, 0), Competitor(CompetitorType.localPlayer, 1));
        // AI control is off, so no AI steering is applied to either kart.
        setup.AiPlayerController = false;
        var world = WorldFactory.CreateWorld(setup, BuildRing(12, 60f));
        var left = world.Karts.Karts[0];
        var right = world.Karts.Karts[1];
        Assert.Equal(-0.5f, left.GetLateralPosition());
        Assert.Equal(0.5f, right.GetLateralPosition());

        // First waits for the race to start, then up to two seconds for the gap to grow from 1 to
        // at least 1.2.
        Run(world, () => world.State == KartWorldState.MidRace, 1f);
        Run(world, () => right.GetLateralPosition() - left.GetLateralPosition() >= 1.2f, 2f);

        Assert.True(left.GetLateralPosition() < -0.5f);
        Assert.True(right.GetLateralPosition() > 0.5f);
        // Equal to three decimal places: the push separates them only sideways and leaves them
        // level along the lap.
        Assert.Equal(left.GetTravelledOnLap(), right.GetTravelledOnLap(), 3);
    }

    /// <summary>
    /// The player's kart steered hard at full speed drifts round a ring tight enough to keep it on
    /// the road; let go, it takes the longest of its passive's drift boosts whose time it reached.
    /// </summary>
    [Fact]
    public void DriftHeldPastTheFirstBoostTimeBoostsTheKartWhenLetGo()
    {
        var setup = Setup(new TrackTemplate { id = "track", numLaps = 3 }, Competitor(CompetitorType.localPlayer, 0));
        setup.AiPlayerController = false;
        var world = WorldFactory.CreateWorld(setup, BuildRing(12, 30f));
        var kart = world.GetPlayerKart();
        var controller = (LocalPlayerKartController)kart.GetController();
        // Drift time required by the first boost in the default passive's set. The two drifts
        // below hold for half of it, then for it plus 0.1 s.
        float firstBoost = kart.Template.handling.defaultPassive.driftBoostSet.driftBoosts[0].driftTimeRequired;
        // Each call waits for top speed and holds the steer input until drifting starts and drift
        // time reaches hold. It then releases, waits for the drift to end and reports whether a
        // drift boost followed. Each wait has its own budget, and a missed one fails the test.
        Func<float, bool> drift = hold =>
        {
            Run(world, () => kart.GetSpeedInMetresPerSec() >= kart.GetMaxSpeed(), 10f);
            controller.SetInput(5000, Vector2.zero);
            Run(world, kart.IsDrifting, 1f);
            Run(world, () => kart.GetHandling().GetDriftTime() >= hold, hold + 1f);
            controller.SetInput(0, Vector2.zero);
            Run(world, () => !kart.IsDrifting(), 1f);
            return kart.IsDriftingBoosting();
        };
        Run(world, () => world.State == KartWorldState.MidRace, 10f);
        // Acceleration stays held for both drifts.
        controller.Accelerate(true);

        // For example, with a first boost time of 1 s, a 0.5 s drift gives no boost, while a 1.1 s
        // drift does and leaves speed above the max.
        Assert.False(drift(firstBoost * 0.5f));
        Assert.True(drift(firstBoost + 0.1f));
        Assert.True(kart.GetSpeedInMetresPerSec() > kart.GetMaxSpeed(), kart.GetSpeedInMetresPerSec() + " vs " + kart.GetMaxSpeed());
    }

    [Fact]
    public void GhostRecordsALapAndReplaysIt()
    {
        var setup = WorldSetup.CreateGhostSetup(Config.Shared.GetTrackDatabaseById("track_harbour"), Config.Shared.GetKartDatabaseById(1), 0, Config.Shared.GetCharacterDatabaseById("driver_ann"));
        // The player's kart drives itself.
        setup.AiPlayerController = true;
        setup.Competitors[0].AiAbility = Config.Shared.GetAiAbilityById("ai_ability_standard");
        setup.Competitors[0].Speed = 1f;
        var world = WorldFactory.CreateWorld(setup, BuildRing(12, 60f));
        var player = world.GetPlayerKart();
        // Player position keyed by world time in whole milliseconds; a later write for the same
        // millisecond replaces the earlier one.
        var driven = new Dictionary<long, Vector3>();
        KartEntity ghost = null;
        long replayStartMs = 0;
        float spawnedAt = 0f;
        // As WorldView.DoSpawnGhost: a replay kart added through the world's factory.
        player.Ghost.OnSpawnGhost += (lap, kart) =>
        {
            var competitor = new CompetitorSetup { Kart = kart.Template, KartLevel = kart.Level, Character = kart.Owner.Character, Type = CompetitorType.ghostReplay };
            ghost = world.Factory.Add(competitor, 100);
            ((GhostReplayKartController)ghost.GetController()).SetReplay(lap);
            replayStartMs = lap[0].KartSnapshot.timeMs;
            spawnedAt = world.TimePassed;
        };

        Run(world, () =>
        {
            driven[(long)(world.TimePassed * 1000)] = player.WorldPosition;
            // Ends ten seconds of world time after the ghost appears.
            return ghost != null && world.TimePassed - spawnedAt >= 10f;
        }, 60f);

        Assert.Equal(2, player.GetLap());
        // Ten seconds into its replay the ghost is where the player was ten seconds into the lap.
        long replayedMs = replayStartMs + (long)((world.TimePassed - spawnedAt) * 1000);
        long nearest = 0;
        foreach (long ms in driven.Keys)
        {
            if (Math.Abs(ms - replayedMs) < Math.Abs(nearest - replayedMs)) nearest = ms;
        }
        Assert.True(Vector3.Distance(driven[nearest], ghost.WorldPosition) < 1f, "ghost " + ghost.WorldPosition + " driven " + driven[nearest]);
    }

    [Fact]
    public void RewardsOfARaceOfflineAreComputedAndSaved()
    {
        // Fresh data path and cleaned profile, so the starting resources are the defaults.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UserProfile.Clean();
        // The game's mocked mode, as a mock start (ConnectionProvider) sets it up.
        var session = Session.Instance;
        session.Comms.Mocked = true;
        var profile = session.InitUserProfile();
        profile.Load();
        // Resources and arena are read before the race, so the reward can be checked as a
        // difference.
        int soft = profile.Resources.GetSoft();
        int xp = profile.Resources.GetXp();
        var arena = profile.Arena.GetCurrentArena();
        // As SceneTransitions.GoToOfflineRace, with the player's kart driving itself.
        var setup = WorldSetup.CreateOfflineSetup(profile, Config.Shared.GetTrackDatabaseById("track_harbour"));
        setup.AiPlayerController = true;
        var world = WorldFactory.CreateWorld(setup, BuildRing(12, 60f));
        var player = world.GetPlayerKart();

        Run(world, () => world.State == KartWorldState.AllPlayersFinished, 180f);

        // The arena's reward for the player's place, kept in the saved profile.
        var reward = arena.GetRewardForPosition(player.GetcurrentPosition());
        Assert.Equal(soft + reward.softCurrency, profile.Resources.GetSoft());
        Assert.Equal(xp + reward.xp, profile.Resources.GetXp());
        var saved = new UserProfile();
        saved.Load();
        Assert.Equal(profile.Power, saved.Power);
        Assert.Equal(profile.Resources.GetSoft(), saved.Resources.GetSoft());
    }

    /// <summary>
    /// Each kind of race travels, as its menu's handler starts it, through SceneTransitions to
    /// WorldView.LoadWorldView, which builds its world on the track scene's spline (a ring that
    /// the test puts in the scene as it loads) and adds its HUD, and the travel ends.
    /// </summary>
    [Theory]
    [InlineData("debug level", WorldSetup.SetupType.Debug, 6)]
    [InlineData("practice", WorldSetup.SetupType.Debug, 6)]
    [InlineData("offline", WorldSetup.SetupType.Tutorial, 6)]
    [InlineData("tutorial", WorldSetup.SetupType.MapNode, 4)]
    [InlineData("ghost", WorldSetup.SetupType.Ghost, 1)]
    [InlineData("random ghost", WorldSetup.SetupType.Ghost, 1)]
    [InlineData("daily challenge", WorldSetup.SetupType.DailyChallenge, 4)]
    [InlineData("map node", WorldSetup.SetupType.MapNode, 4)]
    public void EachKindOfRaceTravelsToItsWorld(string kind, WorldSetup.SetupType type, int karts)
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UserProfile.Clean();
        // Adds the ring only when the Harbour scene loads, giving WorldView a spline to build on.
        // The handler is removed in finally so later tests do not get it.
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> trackScene = (scene, mode) =>
        {
            if (scene.name == "Harbour") BuildRingView(12, 60f);
        };
        SceneManager.sceneLoaded += trackScene;
        try
        {
            if (kind == "debug level")
            {
                // The start with Main's LaunchDebugLevel set: offline, straight into a race.
                new GameObject("Main").AddComponent<Main>().LaunchDebugLevel = true;
            }
            else
            {
                StartRace(kind);
            }
            // Up to 300 frames, stopping once a world view has a world and no travel is in
            // progress.
            for (int i = 0; i < 300 && (WorldView.Current == null || WorldView.Current.World == null || Session.Instance.Scenes.Travelling); i++)
            {
                Engine.RunFrame();
            }
        }
        finally
        {
            SceneManager.sceneLoaded -= trackScene;
        }

        var world = WorldView.Current.World;
        Assert.False(Session.Instance.Scenes.Travelling);
        // Expected type and kart count come from the inline data; for example, the tutorial row
        // expects SetupType.MapNode and 4 karts.
        Assert.Equal(type, world.Setup.Type);
        Assert.Equal(karts, world.Karts.Karts.Count);
        Assert.NotNull(world.GetPlayerKart());
    }

    /// <summary>
    /// The race HUD that WorldView adds runs the race through its panels: the countdown, the race
    /// panel's lap and position, then at the end the results in finishing order, whose continue
    /// ends the race, with nothing thrown on the way (the player's controls among them), while
    /// each kart's view follows it. The player's kart drives itself, as the debug console's AI
    /// toggle makes it.
    /// </summary>
    [Fact]
    public void RaceHudRunsTheRaceToItsResultsAndContinueEndsIt()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UserProfile.Clean();
        UnityEngine.Events.UnityAction<Scene, LoadSceneMode> trackScene = (scene, mode) =>
        {
            if (scene.name == "Harbour") BuildRingView(12, 60f);
        };
        SceneManager.sceneLoaded += trackScene;
        // Static switch, reset in finally so later tests get manual control back.
        LocalPlayerKartController.AiControl = true;
        var exceptions = new List<string>();
        // Keeps only exception-level log messages, each with its stack trace.
        Application.LogCallback log = (message, stackTrace, type) =>
        {
            if (type == LogType.Exception) exceptions.Add(message + stackTrace);
        };
        Application.logMessageReceived += log;
        var lapTexts = new HashSet<string>();
        RaceHudResults results = null;
        float viewLag = 0f;
        try
        {
            StartRace("offline");
            // Up to 9000 frames, ending once a RaceHudResults exists and is active. Each frame
            // records the race panel's lap text while it shows, and the largest distance between
            // any kart view and its kart.
            for (int i = 0; i < 9000 && (results == null || !results.isActiveAndEnabled); i++)
            {
                Engine.RunFrame();
                var race = UnityEngine.Object.FindObjectOfType<RaceHudRace>();
                if (race != null && race.isActiveAndEnabled) lapTexts.Add(race.LapCount.text);
                results = UnityEngine.Object.FindObjectOfType<RaceHudResults>();
                WorldView.Current?.Karts?.ForEach(v => viewLag = Mathf.Max(viewLag, Vector3.Distance(v.transform.position, v.Kart.WorldPosition)));
            }
        }
        finally
        {
            SceneManager.sceneLoaded -= trackScene;
            LocalPlayerKartController.AiControl = false;
            Application.logMessageReceived -= log;
        }

        Assert.Empty(exceptions);
        // The results' rows fill in on its first update.
        Engine.RunFrame();
        var world = WorldView.Current.World;
        // For example, with three laps the text "Lap 1 of 3" must have appeared.
        Assert.Contains("Lap 1 of " + world.Setup.NumLaps, lapTexts);
        // Each kart has its view, with its driver, which follows it round the track.
        Assert.Equal(world.Karts.Karts, WorldView.Current.Karts.ConvertAll(v => v.Kart));
        Assert.All(WorldView.Current.Karts, v => Assert.NotNull(v.GetComponentInChildren<DriverView>()));
        // Only the player's kart view holds the drift arrow.
        Assert.True(Assert.Single(WorldView.Current.Karts, v => v.GetComponentInChildren<KartArrow>(true) != null).Kart.IsPlayerControlled());
        // Largest lag seen over the whole race must be at most one metre.
        Assert.InRange(viewLag, 0f, 1f);
        Assert.NotNull(results);
        Assert.Equal(KartWorldState.AllPlayersFinished, world.State);
        var karts = new List<KartEntity>(world.Karts.Karts);
        karts.Sort((a, b) => a.GetcurrentPosition().CompareTo(b.GetcurrentPosition()));
        // Row i shows the time of the kart in position i + 1, formatted by AppUtils from its total
        // time; only the first Time text of each row is checked.
        for (int i = 0; i < karts.Count; i++)
        {
            Assert.Equal(AppUtils.CreateRaceResultTimeSpanString(TimeSpan.FromSeconds(karts[i].GetTotalTime())), results.RaceFinishElements[i].Time[0].text);
        }

        // Dispatched as a pointer click on the continue button; one frame then lets it take
        // effect.
        ExecuteEvents.Execute(results.continueButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Engine.RunFrame();

        Assert.True(world.HasRaceEnded);
    }

    /// <summary>
    /// A track scene without a spline, as every track scene is in the Player, builds no world:
    /// the travel still ends, on the race HUD's pre-race panel, which waits there. So does a race
    /// with no track, which loads no track scene.
    /// </summary>
    [Theory]
    [InlineData("practice")]
    [InlineData("offline without a track")]
    public void RaceOnATrackWithoutASplineEndsItsTravelOnTheRaceHudWithNoWorld(string kind)
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        UserProfile.Clean();
        var exceptions = new List<string>();
        Application.LogCallback log = (message, stackTrace, type) =>
        {
            if (type == LogType.Exception) exceptions.Add(message);
        };
        Application.logMessageReceived += log;
        try
        {
            StartRace(kind);
            // Waits up to 300 frames for a world view and the end of travel, then runs one more
            // frame before the checks.
            for (int i = 0; i < 300 && (WorldView.Current == null || Session.Instance.Scenes.Travelling); i++)
            {
                Engine.RunFrame();
            }
            Engine.RunFrame();
        }
        finally
        {
            Application.logMessageReceived -= log;
        }

        // No world is built, and the pre-race panel is present while the race panel is not.
        Assert.Null(WorldView.Current.World);
        Assert.False(Session.Instance.Scenes.Travelling);
        Assert.Empty(exceptions);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<RaceHudPreRace>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<RaceHudRace>());
    }

    /// <summary>
    /// Calls SceneTransitions as the menu handler of that kind does (OfflineMenu.PracticeClick and
    /// GhostClick, LoadOutMenuOffline, LoadOutMenuTutorial, LoadOutMenuDailyChallenge and
    /// LoadOutMenuMapNode's ReadyClick, the debug console's ghost race).
    /// </summary>
    private static void StartRace(string kind)
    {
        var session = Session.Instance;
        // Comms are mocked and the profile is loaded before any transition reads it.
        session.Comms.Mocked = true;
        var profile = session.InitUserProfile();
        profile.Load();
        var config = Config.Shared;
        // A kind not listed here starts no race; "debug level" is handled by its caller and never
        // reaches this switch.
        switch (kind)
        {
            case "practice":
                // Kart 1, the first character and the first arena, with 800 and 1 passed as given.
                session.Scenes.GoToDebugRace(config.GetKartDatabaseById(1), config.CharacterDatabase[0], 800, 1, config.ArenaDatabase[0]);
                break;
            case "offline":
                session.Scenes.GoToOfflineRace(profile, profile.Tracks.SelectNext(false));
                break;
            case "offline without a track":
                // A null track, for the case that loads no track scene.
                session.Scenes.GoToOfflineRace(profile, null);
                break;
            case "tutorial":
                session.Scenes.GoToTutorialRace(profile);
                break;
            case "ghost":
                session.Scenes.GoToGhostRace(profile.Tracks.GetSelectedTrack(), config.GetKartDatabaseById(1), config.CharacterDatabase[0], 1);
                break;
            case "random ghost":
                // With no arguments the ghost race picks its own inputs.
                session.Scenes.GoToGhostRace();
                break;
            case "daily challenge":
                // First daily challenge on Easy.
                session.Scenes.GoToDailyChallengeRace(profile, config.DailyChallenges[0], DailyChallengeDifficulty.Easy);
                break;
            case "map node":
                session.Scenes.GoToNodeRace(profile, config.MapNodes[0]);
                break;
        }
    }
}
