/*
 * Holds a snapshot of one kart's simulation state at timeMs and writes it to or reads it from a
 * multiplayer stream. The snapshot covers surface, handling, track position, lap and total time,
 * weapons and active buffs. Serialize and Deserialize push and pull values in the same strict
 * sequence, so a field added to one must go at the same position in the other. Weapon and buff ids
 * travel as integer indexes from KartCheckpointUtils. Buff templates are not sent; they are looked
 * up again from the shared config when the snapshot is read.
 */
using System;
using System.Collections.Generic;
using com.torvinex.orca.config;
using UnityEngine;

[Serializable]
public class KartCheckpoint
{
    /// <summary>
    /// Sent and unboxed as a long, so the boxed type on the stream must stay long.
    /// </summary>
    public long timeMs;
    public KartEntityCheckpointData kartData;
    public KartHandlingCheckpointData handlingData;
    public TrackRunnerCheckpointData runnerData;
    public KartRaceStateData raceStateData;
    public KartWeaponsData weaponsData;
    public KartBuffsData buffData;

    [Serializable]
    public struct KartEntityCheckpointData
    {
        public TrackEntitySurfaceType surface;
    }

    [Serializable]
    public struct KartHandlingCheckpointData
    {
        public Vector3 vel;
        public float throttle;
        public float steerInput;
        public float driftTime;
        public TrackEntitySurfaceType currentSurface;
        public TrackEntitySurfaceType lastSurface;
        public float surfaceTime;
        public float heightOffset;
        public float fallOffReturnTime;
        public short fallOffCurrentNodeId;
        public float fallOffCurrentTotalTravelled;
        public float fallOffTimePassed;
        public float respawnTime;
    }

    [Serializable]
    public struct TrackRunnerCheckpointData
    {
        public short nodeId;
        public short nextNodeId;
        public float steer;
        public float travelledOnNode;
        public short lap;
    }

    [Serializable]
    public struct KartRaceStateData
    {
        public short lap;
        public float totalTime;
    }

    [Serializable]
    public struct KartWeaponsData
    {
        /// <summary>
        /// Null or empty means no weapon: it is sent as -1 and always comes back as string.Empty,
        /// never null.
        /// </summary>
        public string weaponId;
        public string lastFiredWeaponId;
        public int lastTargetKartId;
        public long lastFiredTime;
        public TrackEntitySurfaceType lastFiredSurface;
    }

    [Serializable]
    public struct KartBuffsData
    {
        /// <summary>
        /// Deserialize replaces this with a fresh list each time, while Serialize reads Count
        /// directly, so the list must be non-null before sending.
        /// </summary>
        public List<ActiveBuff> buffs;
    }

    public KartCheckpoint()
    {

    }

    public void Deserialize(IMultiplayerReaderWriter stream)
    {
        // Each cast unboxes, and in C# unboxing needs the exact boxed type: a short field must
        // arrive boxed as short, not as int.
        timeMs = (long)stream.ReceiveNext();

        kartData.surface = (TrackEntitySurfaceType)((int)stream.ReceiveNext());

        handlingData.vel = (Vector3)stream.ReceiveNext();
        handlingData.throttle = (float)stream.ReceiveNext();
        handlingData.steerInput = (float)stream.ReceiveNext();
        handlingData.driftTime = (float)stream.ReceiveNext();
        handlingData.currentSurface = (TrackEntitySurfaceType)((int)stream.ReceiveNext());
        handlingData.lastSurface = (TrackEntitySurfaceType)((int)stream.ReceiveNext());
        handlingData.surfaceTime = (float)stream.ReceiveNext();
        handlingData.heightOffset = (float)stream.ReceiveNext();
        handlingData.fallOffReturnTime = (float)stream.ReceiveNext();
        handlingData.fallOffCurrentNodeId = (short)stream.ReceiveNext();
        handlingData.fallOffCurrentTotalTravelled = (float)stream.ReceiveNext();
        handlingData.fallOffTimePassed = (float)stream.ReceiveNext();
        handlingData.respawnTime = (float)stream.ReceiveNext();

        // The helper reads lap first, matching SendRunnerDataToStream rather than the struct's
        // declaration order.
        runnerData = GetRunnerDataFromStream(stream);


        raceStateData.lap = (short)stream.ReceiveNext();
        raceStateData.totalTime = (float)stream.ReceiveNext();

        // Example: index 2 maps back to the third weapon id in ordinal order, while -1 or an
        // unknown index yields string.Empty.
        weaponsData.weaponId = KartCheckpointUtils.GetWeaponIdFromInt((int)stream.ReceiveNext());
        weaponsData.lastFiredWeaponId = KartCheckpointUtils.GetWeaponIdFromInt((int)stream.ReceiveNext());
        // On the wire lastFiredTime comes before lastTargetKartId, the reverse of their
        // declaration order, and Serialize uses the same order.
        weaponsData.lastFiredTime = (long)stream.ReceiveNext();
        weaponsData.lastTargetKartId = (int)stream.ReceiveNext();
        weaponsData.lastFiredSurface = (TrackEntitySurfaceType)((int)stream.ReceiveNext());

        // The count prefixes the buff entries; a count of zero gives an empty list, not null.
        int numBuffs =  (int)stream.ReceiveNext();
        buffData.buffs = new List<ActiveBuff>();
        for(int i = 0; i < numBuffs; i++)
        {
            ActiveBuff buff = new ActiveBuff();
            buff.time = (float)stream.ReceiveNext();
            buff.buffId = KartCheckpointUtils.GetBuffIdFromInt((int)stream.ReceiveNext());
            // Only time and id travel; the template is fetched from the shared config with the
            // restored id.
            buff.buff = Config.Shared.GetBuffDatabaseById(buff.buffId);
            buffData.buffs.Add(buff);
        }

    }

    public void Serialize(IMultiplayerReaderWriter stream)
    {
        stream.SendNext(timeMs);

        stream.SendNext(kartData.surface);

        stream.SendNext(handlingData.vel);
        stream.SendNext(handlingData.throttle);
        stream.SendNext(handlingData.steerInput);
        stream.SendNext(handlingData.driftTime);
        stream.SendNext(handlingData.currentSurface);
        stream.SendNext(handlingData.lastSurface);
        stream.SendNext(handlingData.surfaceTime);
        stream.SendNext(handlingData.heightOffset);
        stream.SendNext(handlingData.fallOffReturnTime);
        stream.SendNext(handlingData.fallOffCurrentNodeId);
        stream.SendNext(handlingData.fallOffCurrentTotalTravelled);
        stream.SendNext(handlingData.fallOffTimePassed);
        stream.SendNext(handlingData.respawnTime);

        SendRunnerDataToStream(runnerData, stream);

        stream.SendNext(raceStateData.lap);
        stream.SendNext(raceStateData.totalTime);

        stream.SendNext(KartCheckpointUtils.CastWeaponIdToInt(weaponsData.weaponId));
        stream.SendNext(KartCheckpointUtils.CastWeaponIdToInt(weaponsData.lastFiredWeaponId));
        stream.SendNext(weaponsData.lastFiredTime);
        stream.SendNext(weaponsData.lastTargetKartId);
        stream.SendNext(weaponsData.lastFiredSurface);

        // The count goes first so that Deserialize knows how many time and id pairs to read.
        stream.SendNext(buffData.buffs.Count);
        foreach(var buff in buffData.buffs)
        {
            stream.SendNext(buff.time);
            stream.SendNext(KartCheckpointUtils.CastBuffIdToInt(buff.buffId));
        }
    }

    private void SendRunnerDataToStream(TrackRunnerCheckpointData data, IMultiplayerReaderWriter stream)
    {
        stream.SendNext(data.lap);
        stream.SendNext(data.nodeId);
        stream.SendNext(data.nextNodeId);
        stream.SendNext(data.steer);
        stream.SendNext(data.travelledOnNode);
    }

    private TrackRunnerCheckpointData GetRunnerDataFromStream(IMultiplayerReaderWriter stream)
    {
        // Object initializer members run in the order they are written, so the reads happen as
        // lap, nodeId, nextNodeId, steer, travelledOnNode.
        return new TrackRunnerCheckpointData
        {
            lap = (short)stream.ReceiveNext(),
            nodeId = (short)stream.ReceiveNext(),
            nextNodeId = (short)stream.ReceiveNext(),
            steer = (float)stream.ReceiveNext(),
            travelledOnNode = (float)stream.ReceiveNext()
        };
    }
}
