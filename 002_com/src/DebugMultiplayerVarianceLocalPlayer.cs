/*
 * Every 0.1 seconds of Time.time it asks KartSyncRequested for a snapshot and appends it to the
 * shared remote's buffer, feeding the delayed replay there.
 */
using System;
using UnityEngine;

public class DebugMultiplayerVarianceLocalPlayer : IKartSyncable
{
	public Action<KartSync> KartSyncReceived { get; set; }
	public Func<KartSync> KartSyncRequested { get; set; }

	private const float CAPTURE_FREQUENCY_SECONDS = 0.1f;

	private float nextCaptureTime = 0.0f;

	public void Destroy() { }

	public void Tick(float deltaTime, float worldTimePassed)
	{
		if (Time.time > nextCaptureTime)
		{
			nextCaptureTime = Time.time + CAPTURE_FREQUENCY_SECONDS;

			KartSync sync = KartSyncRequested();

			DebugMultiplayerVariance.Remote.AddToBuffer(sync);
		}
	}
}
