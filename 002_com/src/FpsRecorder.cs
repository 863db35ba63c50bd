using UnityEngine;
using System.Collections.Generic;

public class MonoHeapSizeRecorder : MemoryRecorder
{
	protected override float GetValue()
	{
		return (float)UnityEngine.Profiler.GetMonoHeapSize()/(float)(1024*1024);
	}

	public override string ShortKey
	{
		get
		{
			return "MS";
		}
	}
}

public class FpsRecorder : MonoBehaviour
{
	float updateInterval = 120f;
	public float memoryInterval = 10f;
	int frames;
	float lastTime;
	float captureAt;
	protected float fps = 0;

	public MemoryRecorder[] memoryRecorders = {new HeapUsedRecorder(), new TotalReservedRecorder(), new MonoHeapUsedRecorder(), new MonoHeapSizeRecorder()};
	float lastMemoryTime;


#if UNITY_IOS || UNITY_TVOS
	protected void Start()
	{
		lastTime = Time.realtimeSinceStartup;
		lastMemoryTime = Time.realtimeSinceStartup;
	}
#else
	void Start(){
		lastTime = Time.realtimeSinceStartup;
		lastMemoryTime = Time.realtimeSinceStartup;
	}
#endif

	public void ResetMemory()
	{
		for(int i = 0, n = memoryRecorders.Length; i < n; i++)
		{
			var recorder = memoryRecorders[i];
			recorder.Reset();
		}
	}


	void Update()
	{
		float now = Time.realtimeSinceStartup;

		if((memoryInterval > 0f &&  now >= lastMemoryTime + memoryInterval)||(captureAt != 0f && now >= captureAt))
		{
			for (int i = 0, n = memoryRecorders.Length; i < n; i++) {
				var recorder = memoryRecorders [i];
				recorder.Capture ();
			}
			lastMemoryTime = now;
		}
		if (updateInterval > 0f) 
		{
			++frames;
			if (now >= lastTime + updateInterval || (captureAt != 0f && now >= captureAt)) 
			{
				if (now > lastTime) 
				{ //added to make sure nan does not happen
					fps = frames / (now - lastTime);
					frames = 0;
					lastTime = now;

					if (fps != 0)
					{
						ReportFps();
					}
					captureAt = 0f; //reset capture at
				}
			}
		}
	}

	public void AddMemoryParameters(Dictionary<string , string> parameters)
	{
		for(int i = 0, n = memoryRecorders.Length; i < n; i++) {
			var recorder = memoryRecorders [i];
			parameters [recorder.ShortKey] = recorder.Current.ToString ();
			parameters [recorder.ShortKey + "_max"] = recorder.Max.ToString ();
		}

	}

	protected virtual void ReportFps()
	{
		
	}


}
