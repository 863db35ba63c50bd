/*
 * Per-second traffic rates and round-trip values filled by NetworkPerformance.Log.
 */
using UnityEngine;

public class NetworkStats
{
	public float bytes_in_ps;

	public float bytes_out_ps;

	public float packets_in_ps;

	public float packets_out_ps;

	public int rtt;

	public int rtt_variance;
}
