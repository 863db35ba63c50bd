/*
 * Counts kart sync messages and their bytes in both directions, and draws totals and per-second
 * rates in a label across the screen. Callers report each sync through the static AddKartSync,
 * which does nothing unless Toggle has created the single instance. Once a second, Update turns
 * the running totals into rates by subtracting the snapshot taken at the previous tick.
 */
using System.Text;
using UnityEngine;

public class KartSyncMonitor : MonoBehaviour
{
	private static KartSyncMonitor instance;
	
	/// <summary>
	/// Running totals since this instance was created.
	/// </summary>
	int kartSyncsSent;
	int kartSyncsSentBytes;
	int kartSyncsRec;
	int kartSyncsRecBytes;

	/// <summary>
	/// Snapshot of the totals at the last one-second tick, used as the base for the rates.
	/// </summary>
	int kartSyncsSentLast;
	int kartSyncsSentBytesLast;
	int kartSyncsRecLast;
	int kartSyncsRecBytesLast;

	/// <summary>
	/// Counts for the most recent complete second, shown by OnGUI.
	/// </summary>
	int kartSyncsSentSec;
	int kartSyncsSentBytesSec;
	int kartSyncsRecSec;
	int kartSyncsRecBytesSec;


	private float second;

	public static bool Toggle()
	{
		if (instance)
		{
			Destroy(instance);
		}
		else
		{
			instance = AppUtils.GetOrCreateStaticGameObject<KartSyncMonitor>("KartSyncMonitor");
		}

		return instance;
	}

	public static bool HasInstance()
	{
		return instance != null;
	}

	private void Update()
	{
		// Accumulates frame time, and when it reaches one second each rate becomes the total minus
		// its snapshot; for example, 30 sent at one tick and 75 at the next gives 45 per second.
		second += Time.deltaTime;
		if (second >= 1)
		{
			second = 0.0f;
			kartSyncsSentSec = kartSyncsSent - kartSyncsSentLast;
			kartSyncsSentBytesSec = kartSyncsSentBytes - kartSyncsSentBytesLast;
			kartSyncsRecSec = kartSyncsRec - kartSyncsRecLast;
			kartSyncsRecBytesSec = kartSyncsRecBytes - kartSyncsRecBytesLast;

			kartSyncsSentLast = kartSyncsSent;
			kartSyncsSentBytesLast = kartSyncsSentBytes;
			kartSyncsRecLast = kartSyncsRec;
			kartSyncsRecBytesLast = kartSyncsRecBytes;
		}
	}

	/// <summary>
	/// The size is added to the byte total of the direction that sent selects; the call is dropped
	/// when no monitor exists.
	/// </summary>
	public static void AddKartSync(int size, bool sent)
	{
		if (instance != null)
		{
			if (sent)
			{
				instance.kartSyncsSent++;
				instance.kartSyncsSentBytes += size;
			} else
			{
				instance.kartSyncsRec++;
				instance.kartSyncsRecBytes += size;
			}
		}
	}

	private GUIStyle _syncStyle;

	private GUIStyle SyncStyle
	{
		get
		{
			if (_syncStyle == null)
			{
				// Built on first use inside OnGUI, where GUI.skin can be read; the 1x1
				// half-transparent black texture gives the label its dark background.
				_syncStyle = new GUIStyle(GUI.skin.button);
				_syncStyle.fontSize = 25;
				_syncStyle.stretchWidth = true;
				_syncStyle.normal.textColor = new Color(1, 1, 1);
				_syncStyle.alignment = TextAnchor.LowerRight;
				var tex = new Texture2D(1, 1);
				tex.SetPixel(0, 0, new Color(0, 0, 0, 0.5f));
				tex.Apply();
				_syncStyle.normal.background = tex;
			}
			return _syncStyle;
		}
	}

	public void OnGUI()
	{
		var sb = new StringBuilder();

		sb.AppendLine("Syncs sent total : " + kartSyncsSent + ": " + kartSyncsSentBytes + " bytes");
		sb.AppendLine("Syncs sent / sec : " + kartSyncsSentSec + ": " + kartSyncsSentBytesSec + " bytes");
		sb.AppendLine("Syncs received total : " + kartSyncsRec + ": " + kartSyncsRecBytes + " bytes");
		sb.AppendLine("Syncs received / sec : " + kartSyncsRecSec + ": " + kartSyncsRecBytesSec + " bytes");
		// Averages both directions together; for example, 1000 bytes over 40 syncs prints 25.
		sb.Append("Avg sync size : " + ((float) (kartSyncsSentBytes + kartSyncsRecBytes) / (kartSyncsSent + kartSyncsRec)) + " bytes");

		GUILayout.Label(sb.ToString(), SyncStyle, GUILayout.Width(Screen.width));
	}

}
