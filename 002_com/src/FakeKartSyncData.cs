using System;
using UnityEngine;

/**
 * Defines server position data to mock local checkpoint positioning when using fakes.
 */
[Serializable]
public struct FakeKartSyncPoint
{
	public int kartId;
	public int worldId;
	public long serverTimeMs;
	public KartSync sync;
}

/**
 * Defines server position data to mock local checkpoint positioning when using fakes.
 */
[Serializable]
public struct FakeKartSyncPosition
{
	public int kartId;
	public int worldId;
	public long serverTimeMs;
	public Vector3 worldPosition;
	public KartCheckpoint checkpoint;
}
