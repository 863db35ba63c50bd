/*
 * Lazily creates a GameObject carrying this component plus one local capture helper and one remote
 * replay helper, all held in statics, and each frame copies the remote's largest recorded drift
 * into maxVariance for viewing. Init acts only while all three statics are null; DeInit destroys
 * the object, and its OnDestroy destroys and clears both helpers so a later access builds them
 * again.
 */
using UnityEngine;

public class DebugMultiplayerVariance : MonoBehaviour
{
	private static GameObject _go;
	private static DebugMultiplayerVarianceLocalPlayer _local;
	private static DebugMultiplayerVarianceRemote _remote;

	public float maxVariance;

	public static DebugMultiplayerVarianceLocalPlayer Local
	{
		get
		{
			if (_local == null) Init();
			return _local;
		}
	}

	public static DebugMultiplayerVarianceRemote Remote
	{
		get
		{
			if (_local == null) Init();
			return _remote;
		}
	}

	public static void Init()
	{
		if (_go == null && _local == null && _remote == null)
		{
			_go = new GameObject("DebugMutiplayerVarianceGO");
			_go.AddComponent<DebugMultiplayerVariance>();
			_local = new DebugMultiplayerVarianceLocalPlayer();
			_remote = new DebugMultiplayerVarianceRemote();
		}
	}

	private void Update()
	{
		// The remote keeps a running maximum, so this value never drops while the remote lives.
		maxVariance = Remote.GetMaxVariance();
	}
	
	public static void DeInit()
	{
		if (_go != null)
		{
			DestroyImmediate(_go);
			_go = null;
		}
	}

	void OnDrawGizmos()
	{
		if (_remote != null) _remote.GizmoRender();
	}

	private void OnDestroy()
	{
		if (_local != null)
		{
			_local.Destroy();
			_local = null;
		}

		if (_remote != null)
		{
			_remote.Destroy();
			_remote = null;
		}
	}
}
