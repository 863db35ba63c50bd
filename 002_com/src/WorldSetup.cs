/*
 * Builds the race configuration for each play mode through static factory methods, each filling in
 * the track, lap count, the competitor list with start positions, and any mode-specific data. The
 * multiplayer and single-player factories also snapshot the local profile's level, resources and
 * session goals, which the getters expose later. AttachWorldComponents must be called on the
 * running world: it adds a race director and listens for the all-players-finished state. At that
 * point a result is gathered for every owned kart. If the local player's kart is found, the
 * results are recorded and queued to the game service as a save command, picked by setup type, and
 * tutorial races may also queue an elo update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using com.torvinex.rpc;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

/// <summary>
/// Fields are filled only by the static factories below; an instance built any other way has a null
/// Competitors list and zero laps.
/// </summary>
public class WorldSetup
{
    /// <summary>
    /// The type picks which SaveRaceResultCommand overload is queued after the race, and Ghost
    /// turns off weapons, kart collision, rubber banding and the CMS fetch.
    /// </summary>
    public enum SetupType
    {
        Multiplayer,
        Spectate,
        Debug,
        Tutorial,
        DailyChallenge,
        Ghost,
        MapNode
    }

    /// <summary>
    /// Get the DailyChallenge Id (if present)
    /// </summary>
    public string DailyChallengeEventId { get; private set; }
    /// <summary>
    /// Set only by CreateDailyChallengeSetup and sent with DailyChallengeEventId in the
    /// daily-challenge save command.
    /// </summary>
    public DailyChallengeDifficulty DailyChallengeDifficulty { get; private set; }
    public DailyChallengeDifficultyTemplate DlyChallengeDifficultyTemplate { get; private set; }
    public DailyChallengeTemplate DlyChallengeTemplate { get; private set; }

    /// <summary>
    /// Race Id. If no race id was given, a race id will be generated.
    /// </summary>
    public string RaceId
    {
        get
        {
            // Lazily generated: the first read creates a RoomID and caches it, so every later read
            // returns the same id.
            if (String.IsNullOrEmpty(_raceId))
            {
                _raceId = new RoomID().Id;
            }
            return _raceId;
        }
    }

    public SetupType Type;
    /// <summary>
    /// Copied from the track, or 2 when a multiplayer or debug setup has no track; Int32.MaxValue
    /// means unlimited laps.
    /// </summary>
    public int NumLaps;
    public TrackTemplate Track;
    /// <summary>
    /// A non-null value makes rewarding treat the race as a tutorial and supplies the
    /// reward-suppression flags and elo curve.
    /// </summary>
    public TutorialRace Tutorial;
    public List<CompetitorSetup> Competitors;
    public bool AiPlayerController;
    public Multiplayer multiplayer;

    public Func<long> ServerTimeMsGetter;

    /// <summary>
    /// Set by the single-player factories and SetArena; passed to the save command for every type
    /// except DailyChallenge and MapNode.
    /// </summary>
    private ArenaTemplate arena;
    
    /// <summary>
    /// Used by the MapNode save command; set by CreateMapNodeSetup and by CreateTutorialSetup when
    /// the MapMeta feature is on.
    /// </summary>
    public MapNodeTemplate MapTemplate;

    private string _raceId;
    /// <summary>
    /// The pre-race fields are written once by RecordPreRacePlayerState and only read through the
    /// getters below.
    /// </summary>
    private int preRaceLevel;
    private int preRaceXp;
    private float preRaceXpPortion;
    private int preRaceSoft;
    private int preRaceHonor;
    private int preRacePremium;
    private int preRaceSessionGoalProgress;
    private bool preRaceSessionGoalActive;
    private bool proMode;

    /// <summary>
    /// Requires session.Multiplayer and its Room to be set. Included humans are placed behind the
    /// AI: AI take the first start positions and humans follow, ordered by power.
    /// </summary>
    public static WorldSetup CreateMultiplayerSetup(Session session)
    {
        var setup = new WorldSetup();
        setup.Type = SetupType.Multiplayer;
        setup.Track = session.Multiplayer.Room.Track;
        setup.multiplayer = session.Multiplayer;
        setup.proMode = session.Multiplayer.Room.ProModeEnabled;
        setup.Competitors = new List<CompetitorSetup>();

        var withPlayers = session.Multiplayer.Room.PlayersIncludedInRace;
        var players = session.Multiplayer.Players.ToList();
        // Sorts ascending by power, breaking ties by ascending Id; a player with 900 power comes
        // before one with 1200.
        players.Sort((p1, p2) => p1.Profile.Power != p2.Profile.Power ? p1.Profile.Power - p2.Profile.Power : p1.Id - p2.Id);

        int numPlayers = players.Count;
        var isParty = session.Multiplayer.MultiplayerType == RaceType.Party;
        int numRealPlayers = 0;
        for (int i = 0; i < numPlayers; i++)
        {
            var player = players[i];
            var state = player.State;
            if (withPlayers.Contains(player.Id))
            {
                Logger.DebugCh(LogChannels.Multiplayer, "<color=blue>Human player: " + player + "</color> @ " + state);
                var comp = new CompetitorSetup();
                player.Profile.PopulateToCompetitor(comp, isParty);
                // Uses the index in the full sorted list, so a dropped player leaves a gap in the
                // start positions.
                comp.StartPosition = i;
                if(isParty)
                {
                    // Party races replace the profile's kart level with the room's shared party
                    // kart level.
                    comp.KartLevel = session.Multiplayer.Room.PartyKartLevel;
                }
                setup.Competitors.Add(comp);
                numRealPlayers++;
            }
            else
            {
                Logger.DebugCh(LogChannels.Multiplayer, "<color=blue>Dropped human player: " + player + "</color> @ " + state);
            }
        }

        // Max number to fill the world with
        var aiPlayers = session.Multiplayer.Protocol.Room.GetAiPlayers();
        var numPlayersFromServer = aiPlayers.Length;
        // AI fill is capped by both the server's list and the free slots: with maxPlayers 8, 3
        // humans and 6 server AI, min(6, 5) = 5 AI slots.
        var numPlayersToCreateAI = Math.Min(numPlayersFromServer, (int)(Config.Shared.Settings.Multiplayer.maxPlayers - numRealPlayers));

        // Shifts every human behind the AI slots; with 5 AI, the human at sorted index 0 starts at
        // position 5.
        foreach (var comp in setup.Competitors)
        {
            comp.StartPosition += numPlayersToCreateAI;
        }

        for (int i = 0; i < numPlayersToCreateAI; i++)
        {
            var playerProfile = aiPlayers[i];
            Logger.DebugCh(LogChannels.Multiplayer, "<color=cyan>RemoteAI: " + playerProfile + "</color>");
            // AI profiles not flagged RemoteAI are skipped, but their index is still used, so that
            // start slot stays empty.
            if (playerProfile.RemoteAI == true)
            {
                var comp2 = new CompetitorSetup();
                playerProfile.PopulateToCompetitor(comp2, isParty);
                comp2.StartPosition = i;
                setup.Competitors.Add(comp2);
            }
        }

        // When the local profile's player is not among the competitors, the race becomes Spectate
        // and the first competitor is marked localPlayer. This throws if the list is empty.
        var hasLocalPlayer = setup.Competitors.Exists((c) => c.Player == Session.Instance.Profile.Multiplayer);
        if (!hasLocalPlayer)
        {
            setup.Competitors[0].Type = CompetitorType.localPlayer;
            setup.Type = SetupType.Spectate;
        }

        if (setup.Track != null)
        {
            setup.NumLaps = setup.Track.numLaps;
        }
        else
        {
            setup.NumLaps = 2;
        }

        // Taken at setup time, so the getters return the values from before this race's rewards.
        setup.RecordPreRacePlayerState(session.Profile);

        return setup;
    }

    private void RecordPreRacePlayerState(UserProfile profile)
    {
        preRaceLevel = profile.XpLevel.GetLevel();
        preRacePremium = profile.Resources.GetPremium();
        preRaceSoft = profile.Resources.GetSoft();
        preRaceXp = profile.Resources.GetXp();
        preRaceHonor = profile.Resources.GetHonor();
        preRaceXpPortion = profile.XpLevel.GetXpAsProportionOfNextLevel();
        preRaceSessionGoalProgress = profile.SessionGoals.GetSessionGoalProgress();
        preRaceSessionGoalActive = profile.SessionGoals.IsSessionGoalActive();
    }

    /// <summary>
    /// Debug and Ghost setups never record the snapshot, so for them these getters return zero or
    /// false.
    /// </summary>
    public int GetPreRaceLevel()
    {
        return preRaceLevel;
    }

    public int GetPreRaceXp()
    {
        return preRaceXp;
    }

    public float GetPreRaceXpPortion()
    {
        return preRaceXpPortion;
    }

    public int GetPreRaceSoft()
    {
        return preRaceSoft;
    }

    public int GetPreRaceHonor()
    {
        return preRaceHonor;
    }

    public int GetPreRacePremium()
    {
        return preRacePremium;
    }

    public int GetPreRaceSessionGoalProgress()
    {
        return preRaceSessionGoalProgress;
    }

    public bool GetPreRaceSessionGoalActive()
    {
        return preRaceSessionGoalActive;
    }

    /// <summary>
    /// The local player is added first with the optional kart, character and level overrides, then
    /// AI. Start positions follow list order from 0, so the player starts at position 0.
    /// </summary>
    public static WorldSetup CreateDebugSetup(Session session, GameConfig config,
        KartTemplate kart = null,
        CharacterTemplate character = null, int? eloOverride = null, int? kartLevelOverride = null, ArenaTemplate arena = null)
    {
        var setup = new WorldSetup();
        setup.Type = SetupType.Debug;
        setup.Track = session.Profile.Tracks.GetSelectedTrack();
        setup.Competitors = new List<CompetitorSetup>();
        setup.proMode = GameFeatures.Instance.TrackTest_ProMode;

        var playerComp = new CompetitorSetup();
        session.Profile.PopulateToCompetitor(playerComp, false);
        if (kart != null)
        {
            playerComp.Kart = kart;
        }

        if (character != null)
        {
            playerComp.Character = character;
        }

        playerComp.Type = CompetitorType.localPlayer;
        playerComp.Player = session.Profile.Multiplayer;

        if (kartLevelOverride != null)
        {
            playerComp.KartLevel = kartLevelOverride.Value;
        }

        setup.Competitors.Add(playerComp);

        List<CompetitorSetup> aiPlayers = null;
        // By default asks for maxPlayers AI on top of the local player; track-test flags can lower
        // this to 0 or 1.
        var numPlayers = (int)Config.Shared.Settings.Multiplayer.maxPlayers;

        // With track test active: CreateAI off gives no AI, CreateOneAI gives exactly one, and
        // otherwise the full count is kept.
        if (GameFeatures.Instance.TrackTest_Active)
        {
            if (!GameFeatures.Instance.TrackTest_CreateAI)
            {
                Logger.Debug("TrackTest is active - not creating any AI.");
                numPlayers = 0;
            }
            else if (GameFeatures.Instance.TrackTest_CreateOneAI)
            {
                numPlayers = 1;
            }
        }

        if (numPlayers > 0)
        {
            var elo = Session.Instance.Profile.Power;
            if (eloOverride != null)
            {
                elo = eloOverride.Value;
            }

            // The arena argument only feeds AI generation; the setup's own arena field stays null
            // for debug races.
            aiPlayers = AiUtils.GenerateAiCompetitors(elo, Config.Shared, numPlayers, setup.Track, arena ?? Session.Instance.Profile.Arena.GetCurrentArena(), null, null);
        }

        if (aiPlayers != null) setup.Competitors.AddRange(aiPlayers);

        int start_position = 0;
        foreach (var comp in setup.Competitors)
        {
            comp.StartPosition = start_position;
            start_position++;
        }

        // Use unlimited laps for the debug world only for track test
        var unlimitedLaps = GameFeatures.Instance.TrackTest_Active && GameFeatures.Instance.TrackTest_UnlimitedLaps;

        if (setup.Track != null)
        {
            setup.NumLaps = setup.Track.numLaps;
        }
        else
        {
            setup.NumLaps = 2;
        }

        // Applied after the track's lap count so it overrides it.
        if (unlimitedLaps)
        {
            setup.NumLaps = Int32.MaxValue;
        }

        return setup;
    }

    /// <summary>
    /// Rewarding happens only through this handler, so it must be called before the race ends; it
    /// runs every time the state changes to AllPlayersFinished.
    /// </summary>
    public void AttachWorldComponents(KartWorld kartWorld)
    {
        kartWorld.AddRaceDirector(new RaceDirector());
        kartWorld.OnStateChanged += (oldState, state) =>
        {
            if (state == KartWorldState.AllPlayersFinished)
            {
                DoPostRaceRewarding(kartWorld);
            }
        };
    }

    private void DoPostRaceRewarding(KartWorld world)
    {
        Logger.InfoCh(LogChannels.World, "Post race rewarding - arena is " + (arena == null ? "null" : arena.id) + " and world is " + world);
        if (world != null)
        {
            DoRewarding(world);
        }
    }

    /// <summary>
    /// Builds a result entry for every kart with an owner and looks for the kart whose owner Clide
    /// matches the profile. Only when that kart is found are the results recorded and sent.
    /// </summary>
    private void DoRewarding(KartWorld world)
    {
        Logger.InfoCh(LogChannels.World, "Doing rewarding");
        if (!Session.HasProfile)
        {
            Logger.ErrorCh(LogChannels.World, "No session when doing rewards. Aborting.");
            return;
        }

        KartEntity foundPlayer = null;
        var results = new List<RaceResultTO>();

        // for each kart - look through it's competitors
        // check playerId has correct clide
        // flag up if this is the 'local player'
        world.Karts.ForEachKart((kart) =>
        {
            // Ownerless karts are logged and left out of the results.
            if (kart.Owner == null)
            {
                Logger.ErrorCh(LogChannels.World, "kart doesn't have an owner to do rewards.", kart);
                return true;
            }

            // The local kart needs a non-null Player and a Clide equal to the profile's; if
            // several match, the last one visited wins.
            if (kart.Owner.Player != null && !string.IsNullOrEmpty(kart.Owner.Clide) && Session.HasProfile &&  kart.Owner.Clide.Equals(Session.Instance.Profile.Clide))
            {
                foundPlayer = kart;
            }

            // Every owned kart, AI included, contributes its Clide, finishing position, power and
            // competitor type.
            results.Add(new RaceResultTO()
            {
                clide = kart.Owner.Clide,
                position = kart.GetcurrentPosition(),
                power = kart.Owner.PlayerPower,
                competitorType = kart.Owner.Type
            });
            return true;
        });

        if (foundPlayer != null)
        {
            Session.Instance.Profile.Records.RecordRaceResult(world, foundPlayer);
            QueueRaceResultCommand(results);
            // Counts as a tutorial if the type is Tutorial (offline setup) or a tutorial race is
            // attached (map node or tutorial setup).
            if (Type == SetupType.Tutorial || Tutorial != null)
            {
                Session.Instance.Profile.TutorialProgress.FinishedTutorialRace();

                // Only submit elo during a tutorial race
                if (Tutorial != null && Tutorial.raceTimeToElo != null)
                {
                    // Evaluates the tutorial's time-to-elo curve at the player's total race time
                    // and rounds to the nearest integer.
                    var elo = UnityEngine.Mathf.RoundToInt(Tutorial.raceTimeToElo.ToCurve().Evaluate(foundPlayer.status.GetTotalTime()));
                    Session.Instance.Comms.GameService.Queue(new SetEloPowerCommand(Session.Instance.Profile, elo));
                }
            }
        }
        else if (world.Setup.Type != SetupType.Spectate)
        {
            // spectator mode has no player
            Logger.WarnCh(LogChannels.World, "Couldn't find kart with the same clide as the player in order to do rewards.");
            world.Karts.ForEachKart((kart) =>
            {
                if (kart.Owner.Player != null)
                {
                    Logger.WarnCh(LogChannels.World, "Kart " + kart.Owner.Clide + " equals player " + Session.Instance.Profile.Clide + "? " + kart.Owner.Clide.Equals(Session.Instance.Profile.Clide));
                }
                return true;
            });
        }
    }

    /// <summary>
    /// The race id comes from the active multiplayer session, or stays empty when there is none.
    /// The suppression flags can only become true through an attached tutorial race.
    /// </summary>
    private void QueueRaceResultCommand(List<RaceResultTO> results)
    {
        string raceId = string.Empty;
        var multiplayer = Session.Instance.Multiplayer;
        if (multiplayer != null)
        {
            raceId = multiplayer.GetRaceID();
        }

        bool suppressSoftCurrencyReward = false;
        if (Tutorial != null && Tutorial.suppressSoftCurrencyReward)
        {
            suppressSoftCurrencyReward = true;
        }

        bool suppressHonorReward = false;
        if (Tutorial != null && Tutorial.suppressHonorReward)
        {
            suppressHonorReward = true;
        }

        SaveRaceResultCommand cmd = null;
        // The daily-challenge overload takes the event id and difficulty and receives neither
        // suppression flag.
        if (Type == SetupType.DailyChallenge)
        {
            cmd = new SaveRaceResultCommand(Session.Instance.Profile, raceId, results.ToArray(), DailyChallengeEventId, DailyChallengeDifficulty);
        }
        else if (Type == SetupType.MapNode)
        {
            cmd = new SaveRaceResultCommand(Session.Instance.Profile, raceId, results.ToArray(), MapTemplate, suppressSoftCurrencyReward, suppressHonorReward);
        }
        else
        {
            cmd = new SaveRaceResultCommand(Session.Instance.Profile, raceId, results.ToArray(), arena, suppressSoftCurrencyReward, suppressHonorReward);
        }
        Session.Instance.Comms.GameService.Queue(cmd);
    }

    /// <summary>
    /// Identical to the plain multiplayer setup; party handling happens inside it through the
    /// RaceType check.
    /// </summary>
    public static WorldSetup CreateMultiplayerPartySetup(Session instance)
    {
        return CreateMultiplayerSetup(instance);
    }

    public static WorldSetup CreateMultiplayerArenaSetup(Session instance)
    {
        var setup = CreateMultiplayerSetup(instance);

        // Set after construction because CreateMultiplayerSetup leaves the arena null.
        setup.SetArena(instance.Profile.Arena.GetCurrentArena());

        return setup;
    }

    /// <summary>
    /// Unlike the multiplayer and debug factories, a null track leaves NumLaps at 0. Start
    /// positions are assigned in reverse list order. With 5 opponents, the list is [player,
    /// a1..a5]: a5 gets 0, a1 gets 4 and the local player gets 5, the back of the grid.
    /// </summary>
    private static WorldSetup CreateSinglePlayerSetup(UserProfile profile, TrackTemplate track, SetupType type, int opponents, int elo,
        ArenaTemplate arena = null, List<KartTemplate> validKarts = null, AiGroupTemplate aiGroup = null)
    {
        var setup = new WorldSetup();
        setup.arena = arena;
        setup.Type = type;
        setup.Track = track;
        if (setup.Track != null)
        {
            setup.NumLaps = setup.Track.numLaps;
        }
        setup.Competitors = new List<CompetitorSetup>();
        setup.proMode = false;

        var playerComp = new CompetitorSetup();
        profile.PopulateToCompetitor(playerComp, false);
        playerComp.Type = CompetitorType.localPlayer;
        setup.Competitors.Add(playerComp);

        List<CompetitorSetup> aiPlayers = null;
        // With zero opponents no AI are generated and the local player races alone.
        if (opponents > 0)
        {
            aiPlayers = AiUtils.GenerateAiCompetitors(elo, Config.Shared, opponents, setup.Track, arena, validKarts, aiGroup);
        }

        if (aiPlayers != null) setup.Competitors.AddRange(aiPlayers);

        int start_position = 0;
        for (int i = setup.Competitors.Count - 1; i >= 0; i--)
        {
            CompetitorSetup comp = setup.Competitors[i];
            comp.StartPosition = start_position;
            start_position++;
        }

        setup.RecordPreRacePlayerState(profile);

        return setup;
    }

    public static WorldSetup CreateOfflineSetup(UserProfile profile, TrackTemplate track)
    {
        var elo = profile.Power;
        // Offline races are typed Tutorial, use 5 opponents at the profile's own power, and race
        // in the current arena.
        return CreateSinglePlayerSetup(profile, track, SetupType.Tutorial, 5, elo, profile.Arena.GetCurrentArena());
    }

    public static WorldSetup CreateMapNodeSetup(UserProfile profile, MapNodeTemplate template)
    {
        var elo = profile.Power;

        // AI karts are limited to visible entries of the kart database.
        var validKarts = new List<KartTemplate>();
        foreach (KartTemplate item in Config.Shared.KartDatabase)
        {
            if (item.visible)
            {
                validKarts.Add(item);
            }
        }

        AiGroupTemplate aiGroup = template.aiGroup;
        ArenaTemplate arena = profile.Arena.GetCurrentArena();
        TutorialRace relatedTutorialRace = null;
        // Node id 1 maps to tutorial race index 0. If a tutorial race exists at that index, its
        // track, opponent count and elo replace the node's. For example, id 3 uses tutorial race 2
        // when at least 3 exist.
        if (template.id > 0)
        {
            int tutorialRaceIndex = (int)(template.id - 1);
            if (TutorialUtils.GetTutorialRacesLength() > tutorialRaceIndex)
            {
                relatedTutorialRace = TutorialUtils.GetTutorialRace(tutorialRaceIndex);
            }
        }
        var setup = relatedTutorialRace == null
            ? CreateSinglePlayerSetup(profile, template.track, SetupType.MapNode, template.numOpponents, elo, arena, validKarts, aiGroup)
            : CreateSinglePlayerSetup(profile, relatedTutorialRace.track, SetupType.MapNode, relatedTutorialRace.numOpponents, relatedTutorialRace.elo, arena, validKarts, aiGroup);
        // A linked tutorial race also makes rewarding treat this node as a tutorial, with its
        // suppression flags and elo curve.
        setup.Tutorial = relatedTutorialRace;
        setup.MapTemplate = template;
        return setup;
    }

    public static WorldSetup CreateDailyChallengeSetup(UserProfile profile, DailyChallengeTemplate challengeTemplate, DailyChallengeDifficulty difficulty)
    {
        // -1 marks that no difficulty template supplied an elo; it is replaced by 800 below.
        var elo = -1;
        List<KartTemplate> validKarts = null; // Should only use specified karts in race

        AiGroupTemplate aiGroup = null;
        DailyChallengeDifficultyTemplate difficultyTemplate = null;

        // Any difficulty other than Easy or Medium uses the hard template.
        if (difficulty == DailyChallengeDifficulty.Easy)
        {
            difficultyTemplate = challengeTemplate.easy;
        }
        else if (difficulty == DailyChallengeDifficulty.Medium)
        {
            difficultyTemplate = challengeTemplate.medium;
        }
        else
        {
            difficultyTemplate = challengeTemplate.hard;
        }

        if (difficultyTemplate != null)
        {
            elo = difficultyTemplate.elo;
            aiGroup = difficultyTemplate.aiGroup;
            if (difficultyTemplate.requirement != null)
            {
                // The list is created only when a requirement exists, so without one null is
                // passed and no kart restriction is given to the AI generator.
                foreach (DailyChallengeKartRequirement item in difficultyTemplate.requirement.requirements)
                {
                    if (validKarts == null)
                    {
                        validKarts = new List<KartTemplate>();
                    }
                    validKarts.Add(item.kart);
                }
            }
        }

        if (elo == -1)
        {
            elo = 800;
        }

        var arena = profile.Arena.GetCurrentArena();
        var setup = CreateSinglePlayerSetup(profile, challengeTemplate.track, SetupType.DailyChallenge,
            challengeTemplate.numOpponents, elo, arena, validKarts, aiGroup);
        setup.DailyChallengeEventId = challengeTemplate.id;
        setup.DailyChallengeDifficulty = difficulty;
        setup.DlyChallengeDifficultyTemplate = difficultyTemplate;
        setup.DlyChallengeTemplate = challengeTemplate;
        return setup;
    }

    /// <summary>
    /// Uses the given race, otherwise the profile's current tutorial race index; the chosen race
    /// must be non-null.
    /// </summary>
    public static WorldSetup CreateTutorialSetup(UserProfile profile, TutorialRace race = null)
    {
        TutorialRace raceToUse = null;
        if (race != null)
        {
            raceToUse = race;
        }
        else
        {
            int tutorialIndex = profile.TutorialProgress.GetTutorialRaceIndex();
            raceToUse = TutorialUtils.GetTutorialRace(tutorialIndex);
        }

        // With MapMeta on, the race saves as a MapNode against the current map node; otherwise it
        // saves as Multiplayer against the arena.
        var setupType = FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta) ? SetupType.MapNode : SetupType.Multiplayer;
        var setup = CreateSinglePlayerSetup(profile, raceToUse.track, setupType, raceToUse.numOpponents, raceToUse.elo, profile.Arena.GetCurrentArena());
        setup.Tutorial = raceToUse;
        if (FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.MapMeta))
        {
            setup.MapTemplate = profile.MapProgress.GetCurrentNode();
        }
        return setup;
    }

    public static WorldSetup CreateRandomGhostSetup()
    {
        var validTracks = new List<TrackTemplate>();
        foreach (TrackTemplate item in Config.Shared.TrackDatabase)
        {
            if (item.visible)
            {
                validTracks.Add(item);
            }
        }
        // Random.Range with int arguments excludes the upper bound, so every visible track can be
        // picked; an empty list would throw.
        var track = validTracks[UnityEngine.Random.Range(0, validTracks.Count)];

        var validKarts = new List<KartTemplate>();
        foreach (KartTemplate item in Config.Shared.KartDatabase)
        {
            if (item.visible)
            {
                validKarts.Add(item);
            }
        }
        var kart = validKarts[UnityEngine.Random.Range(0, validKarts.Count)];
        // The level is drawn from 0 up to one below the kart's max level, since the upper bound is
        // exclusive.
        var kartLevel = UnityEngine.Random.Range(0, OrcaConfigUtils.GetMaxLevel(kart));

        var validCharacters = new List<CharacterTemplate>();
        foreach (CharacterTemplate item in Config.Shared.CharacterDatabase)
        {
            if (item.visible)
            {
                validCharacters.Add(item);
            }
        }
        var character = validCharacters[UnityEngine.Random.Range(0, validCharacters.Count)];

        return CreateGhostSetup(track, kart, kartLevel, character);
    }

    /// <summary>
    /// A single local competitor named "Player" at position 0 races with unlimited laps. No AI is
    /// added and no pre-race snapshot is taken.
    /// </summary>
    public static WorldSetup CreateGhostSetup(TrackTemplate track, KartTemplate kart, int kartLevel, CharacterTemplate character)
    {
        var setup = new WorldSetup();
        setup.Type = SetupType.Ghost;
        setup.Track = track;
        if (setup.Track != null)
        {
            setup.NumLaps = setup.Track.numLaps;
        }
        setup.Competitors = new List<CompetitorSetup>();
        setup.proMode = false;
        // Overrides the track's lap count set just above.
        setup.NumLaps = Int32.MaxValue;
        CompetitorSetup player = new CompetitorSetup();
        player.Kart = kart;
        player.KartLevel = kartLevel;
        player.Character = character;
        player.Name = "Player";
        player.Type = CompetitorType.localPlayer;
        player.StartPosition = 0;
        setup.Competitors.Add(player);
        return setup;
    }

    /// <summary>
    /// Only CreateMultiplayerArenaSetup calls this, since the other factories set the field
    /// directly.
    /// </summary>
    private void SetArena(ArenaTemplate arenaTemplate)
    {
        arena = arenaTemplate;
    }

    public ArenaTemplate GetArena()
    {
        return arena;
    }

    public bool IsProMode()
    {
        return proMode;
    }

    /// <summary>
    /// Ghost races skip the CMS fetch, and the checks below likewise disable weapons, kart
    /// collision and rubber banding.
    /// </summary>
    public bool ShouldDoCmsFetch()
    {
        return Type != SetupType.Ghost;
    }

    public bool HasWeapons()
    {
        return Type != SetupType.Ghost;
    }

    public bool HasKartCollision()
    {
        return Type != SetupType.Ghost;
    }

    public bool HasRubberBanding()
    {
        return Type != SetupType.Ghost;
    }
}
