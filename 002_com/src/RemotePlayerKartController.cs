/*
 * Drives a kart from network syncs. The callback registered in Init stores each incoming KartSync
 * and flags the next ApplyToKart. That call rewinds the kart to the snapshot and replays the
 * synced throttle and steer up to the current server time. Between syncs, the last input keeps
 * being applied. The lateral position is blended toward the synced value, so corrections are
 * spread over several ticks. SimulatedRemotePlayerKartController feeds the same path from a local
 * kart, holding each copied sync back by a set latency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.orca.config;

public class RemotePlayerKartController : KartController
{
	private KartSync lastKartSync;
	private bool kartSyncInvalidated;
	private bool reachedPhotoFinish;

	private SimulatedPreRaceControl preRaceSim;

	private float kartLateralAtSync;

	public RemotePlayerKartController()
	{
	}

	public void Init(KartWorld world, KartEntity kart, IKartSyncable syncer)
	{
		base.Init(world, kart);

		preRaceSim = new SimulatedPreRaceControl(world);

		if (syncer != null)
		{
			syncer.KartSyncReceived = KartSyncReceived;
		}

		// Initial sync used until the first message arrives; its snapshot is taken from the kart's
		// current state.
		lastKartSync = new KartSync() { Throttle = 5000, Steer = 0, KartSnapshot = new KartCheckpoint() };
		kart.SaveToCheckpoint(lastKartSync.KartSnapshot);
	}

	protected void KartSyncReceived(KartSync sync)
	{
		lastKartSync = sync;
		kartSyncInvalidated = true;
	}

	public override void ApplyPreRaceKart(KartEntity kart, float deltaTime)
	{
		base.ApplyPreRaceKart(kart, deltaTime);
		if (world.State == KartWorldState.RaceCountdown)
		{
			preRaceSim.Update(deltaTime);
			kart.UpdatePreRaceHandling(preRaceSim.GetThrottle(), preRaceSim.GetSteer(), deltaTime);
		}
	}

	public override void ApplyToKart(KartEntity kart, float deltaTime)
	{
		base.ApplyToKart(kart, deltaTime);
		if (kartSyncInvalidated)
		{
			// Outside mid-race the flag is not cleared, so every tick restores the snapshot and
			// reapplies its input until a mid-race sync arrives.
			if (lastKartSync.WorldState != KartWorldState.MidRace)
			{
				kart.status.RestoreFromCheckpoint(lastKartSync.KartSnapshot);
				ApplyInputToKart(kart, deltaTime, deltaTime);
			}
			else
			{
				// Captured before the reset, so the snapped lateral position can be blended from
				// where the kart was.
				float prevLateralPosition = kart.GetLateralPosition();

				kartSyncInvalidated = false;
				kart.ResetToSync(lastKartSync);

				long serverTimeNow = kart.World.GetServerTimeMsAtTickWithOffset();
				long snapshotTime = lastKartSync.KartSnapshot.timeMs;

				// With a zero step the replay loop below would never reduce timeRemaining, so it
				// returns after the reset without replaying.
				if (deltaTime == 0.0f)
				{
					Logger.DebugCh("World", "deltaTime is 0 in RemotePlayerKartController::ApplyToKart. Aborting.");
					return;
				}

				double safeDeltaTime = Convert.ToDouble(deltaTime);
				// Snapshot age in seconds. For example, a snapshot at 1000 ms with the server now
				// at 1050 ms and deltaTime 0.02 replays steps of 0.02, 0.02, then 0.01. A zero or
				// negative age replays nothing.
				double remainingDT = (serverTimeNow - snapshotTime) * 0.001;
				double timeRemaining = remainingDT;
				while (timeRemaining > 0)
				{
					if (timeRemaining > safeDeltaTime)
					{
						ApplyInputToKart(kart, deltaTime, (float)(remainingDT - timeRemaining));
						timeRemaining = timeRemaining - safeDeltaTime;
					}
					else
					{
						if (timeRemaining > 0)
							ApplyInputToKart(kart, (float)timeRemaining, (float)(remainingDT - timeRemaining));
						timeRemaining = 0.0;
					}
				}

				if (kart.IsNearEndOfLap() && kart.IsOnLastLap())
				{
					reachedPhotoFinish = true;
				}

				kartLateralAtSync = kart.GetLateralPosition();
				// Moves only 20% toward the synced lateral position; later ticks without a sync
				// pull 10% per tick toward kartLateralAtSync.
				kart.ForceLateralPos(Mathf.Lerp(prevLateralPosition, kartLateralAtSync, 0.2f));
			}
		}
		else
		{
			ApplyInputToKart(kart, deltaTime, deltaTime);
			float cur = kart.GetLateralPosition();
			kart.ForceLateralPos(Mathf.Lerp(cur, kartLateralAtSync, 0.1f));
		}
	}

	private void ApplyInputToKart(KartEntity kart, float deltaTime, float timeSinceSteer)
	{
		kart.UpdateHandling(lastKartSync.Throttle, lastKartSync.Steer, deltaTime);
	}
}




/// <summary>
/// Mirrors another kart: every KART_SYNC_INTERVAL it snapshots copyKart and queues the sync with a
/// delay. When the delay runs out, the sync is passed to KartSyncReceived as if it came over the
/// network.
/// </summary>
public class SimulatedRemotePlayerKartController : RemotePlayerKartController
{
	private class LatencySync
	{
		public KartSync sync;
		public float time;
	}

	private List<LatencySync> syncs = new List<LatencySync>();

	private float latency;

	private float timeSinceCopied;

	private KartEntity copyKart;

	public SimulatedRemotePlayerKartController()
	{
	}

	public void SetKartToCopy(KartEntity kartCopy, float latency)
	{
		this.copyKart = kartCopy;
		this.latency = latency;
	}

	public override void ApplyToKart(KartEntity kart, float deltaTime)
	{
		timeSinceCopied += deltaTime;
		if (timeSinceCopied > Constants.KART_SYNC_INTERVAL)
		{
			timeSinceCopied = 0.0f;
			CopyKart();
		}
		// Queued syncs are released before base.ApplyToKart, so a sync whose delay ends on this
		// tick is applied on the same tick.
		ProcessLatencySyncs(deltaTime);
		base.ApplyToKart(kart, deltaTime);
	}

	private void ProcessLatencySyncs(float deltaTime)
	{
		for (int i = 0; i < syncs.Count; ++i)
		{
			LatencySync sync = syncs[i];
			sync.time -= deltaTime;
			if (sync.time <= 0.0f)
			{
				KartSyncReceived(sync.sync);
				// The entry is removed during the loop; decrementing i keeps the next entry from
				// being skipped.
				syncs.Remove(sync);
				--i;
			}
		}
	}

	private void CopyKart()
	{
		if (copyKart != null)
		{
			KartSync sync = copyKart.CreateKartSync();
			// If the copied kart is driven by a local player, that player's live throttle and
			// steer replace the values in the sync.
			LocalPlayerKartController local = copyKart.GetController() as LocalPlayerKartController;
			if (local != null)
			{
				sync.Throttle = local.GetThrottle();
				sync.Steer = local.GetSteer();
			}

			LatencySync latSync = new LatencySync();
			latSync.sync = sync;
			latSync.time = latency;
			syncs.Add(latSync);
		}
	}
}
