/*
 * Per-prefab override of pool limits, read when the prefab's pool is first created and removed
 * from each instance by PrefabPool.Create.
 */
using UnityEngine;

namespace com.torvinex.utils
{
public class PoolingSettings: MonoBehaviour
{
	public int MaxCreateSize;
	public int MaxPoolSize;
	public bool SimulateAwakeStart;
}
}
