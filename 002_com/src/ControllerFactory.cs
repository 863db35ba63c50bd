/*
 * Builds the controller for a kart from its owner's competitor type, initialising it with the
 * world, the kart and, for every type except ghost replays, the sync object. In a spectate setup a
 * local player is treated as ai. Ai, and any type without its own case, falls to the default
 * branch and gets a RemoteAIKartController. Player and remote controllers receive the syncer
 * through helpers that return it unchanged.
 */
using System;

public class ControllerFactory
{
    public static KartController CreateController(KartEntity kart, KartWorld world, IKartSyncable syncer)
    {
        KartController controller;
        var type = kart.Owner.Type;
        // If we're in spectator mode on device, then local player will be AI controlled.
        if (type == com.torvinex.orca.model.CompetitorType.localPlayer && world.Setup.Type == WorldSetup.SetupType.Spectate)
            type = com.torvinex.orca.model.CompetitorType.ai;

        // Each branch both constructs and initialises the controller, so the returned controller
        // is ready for ticking.
        switch (type)
        {
            case com.torvinex.orca.model.CompetitorType.localPlayer:
                Logger.DebugCh("Multiplayer", "<color=green>* Creating localPlayer - " + syncer + "</color>");
                var localPlayer = new LocalPlayerKartController();
                // GetFinalPlayerSyncer hands back the same syncer, so the local controller answers
                // that syncer's requests.
                localPlayer.Init(world, kart, GetFinalPlayerSyncer(syncer, kart.KartId));
                controller = localPlayer;
                break;
            case com.torvinex.orca.model.CompetitorType.remotePlayer:
                Logger.DebugCh("Multiplayer", "<color=green>* Creating remotePlayer - " + syncer + "</color>");
                var remotePlayer = new RemotePlayerKartController();
                remotePlayer.Init(world, kart, GetFinalRemoteSyncer(syncer, kart.KartId));
                controller = remotePlayer;
                break;
            case com.torvinex.orca.model.CompetitorType.simulatedRemotePlayer:
                Logger.DebugCh("Multiplayer", "<color=green>* Creating simulatedRemotePlayer - " + syncer + "</color>");
                var simulatedremotePlayer = new SimulatedRemotePlayerKartController();
                simulatedremotePlayer.Init(world, kart, syncer);
                controller = simulatedremotePlayer;
                break;
            case com.torvinex.orca.model.CompetitorType.ghostReplay:
                var ghostReplay = new GhostReplayKartController();
                ghostReplay.Init(world, kart);
                controller = ghostReplay;
                break;
            default:
                Logger.DebugCh("Multiplayer", "<color=green>* Creating remoteAI - " + syncer + "</color>");
                var remoteAI = new RemoteAIKartController();
                remoteAI.Init(world, kart, syncer);
                controller = remoteAI;
                break;
        }

        return controller;
    }

    private static IKartSyncable GetFinalPlayerSyncer(IKartSyncable syncIn, int kartId)
    {
        return syncIn;
    }

    private static IKartSyncable GetFinalRemoteSyncer(IKartSyncable syncIn, int kartId)
    {
        return syncIn;
    }
}
