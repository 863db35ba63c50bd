/*
 * Shows an on-screen frame rate and memory readout while DeviceSettings.ShowPerformance is set.
 * Toggle creates or destroys the single instance. Start attaches a SwitchableFpsRecorder to the
 * same object, and on each frame-rate update it reports, every memory recorder takes a sample.
 * OnGUI draws the frame rate in a large label and, in a smaller one, each recorder's key with its
 * current and maximum values.
 */
using UnityEngine;
using System.Text;

public class PerformanceMonitor : MonoBehaviour
{
	/// <summary>
	/// Sampled only when the frame-rate recorder reports, not every frame.
	/// </summary>
	public MemoryRecorder[] memoryRecorders =
	{
		new HeapUsedRecorder(),
		new TotalReservedRecorder(),
		new MonoHeapUsedRecorder(),
		new MonoHeapSizeRecorder()
	};
	private static PerformanceMonitor instance;

	private SwitchableFpsRecorder fpsRecorder;

	public static bool Toggle()
	{
		if (instance)
		{
			Destroy(instance);
			// Clearing the field here lets HasInstance-style checks and the next Toggle see that
			// no monitor exists.
			instance = null;
		}
		else
		{
			instance = AppUtils.GetOrCreateStaticGameObject<PerformanceMonitor>("MemoryMonitor");
		}

		return instance;
	}
 
	void Start()
	{
		// Reads the static instance, so it relies on Toggle having assigned it before Start runs.
		fpsRecorder = instance.gameObject.AddMissingComponent<SwitchableFpsRecorder>();
		fpsRecorder.OnFpsUpdated += HandleFpsUpdated;
	}

	void HandleFpsUpdated(float fps)
	{
		for (int i = 0, imax = memoryRecorders.Length; i < imax; i++)
		{
			MemoryRecorder recorder = memoryRecorders[i];
			recorder.Capture();
		}
	}

	private GUIStyle _perfStyle;
	private GUIStyle PerfStyle
	{
		get
		{
			// Built lazily inside OnGUI, where GUI.skin can be read, with a half-transparent black
			// 1x1 background.
			if (_perfStyle == null)
			{
				_perfStyle = new GUIStyle(GUI.skin.button);
				_perfStyle.fontSize = 25;
				_perfStyle.stretchWidth = true;
				_perfStyle.normal.textColor = new Color(1, 1, 1);
				_perfStyle.alignment = TextAnchor.LowerRight;
				Texture2D tex = new Texture2D(1, 1);
				tex.SetPixel(0, 0, new Color(0, 0, 0, 0.5f));
				tex.Apply();
				_perfStyle.normal.background = tex;
			}
			return _perfStyle;
		}
	}

	private GUIStyle _memStyle;
	private GUIStyle MemStyle
	{
		get
		{
			if (_memStyle == null)
			{
				_memStyle = new GUIStyle(GUI.skin.button);
				_memStyle.fontSize = 12;
				_memStyle.stretchWidth = true;
				_memStyle.normal.textColor = new Color(1, 1, 1);
				_memStyle.alignment = TextAnchor.LowerRight;
				Texture2D tex = new Texture2D(1, 1);
				tex.SetPixel(0, 0, new Color(0, 0, 0, 0.5f));
				tex.Apply();
				_memStyle.normal.background = tex;
			}
			return _memStyle;
		}
	}

	public void OnGUI()
	{
		if (DeviceSettings.ShowPerformance)
		{
			// Create a StringBuilder object
			StringBuilder sb = new StringBuilder();

			sb.Append("FPS: " + fpsRecorder.Fps.ToString("F1"));
			GUILayout.Label(sb.ToString(), PerfStyle, GUILayout.Width(Screen.width));

			sb = new StringBuilder();
			for (int i = 0, imax = memoryRecorders.Length; i < imax; i++)
			{
				MemoryRecorder recorder = memoryRecorders[i];
				// Each entry reads as key:current(max), both with one decimal place.
				sb.Append(" " + recorder.ShortKey + ":" + recorder.Current.ToString("F1"));
				sb.Append("(" + recorder.Max.ToString("F1") + ")");
			}
			GUILayout.Label(sb.ToString(), MemStyle, GUILayout.Width(Screen.width));
		}
	}

}
