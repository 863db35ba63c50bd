/*
 * While this component is enabled and the wheel steering feature is on, the root UI canvas camera
 * clears nothing; on disable it goes back to clearing only depth.
 */
using UnityEngine;

public class RaceHudSteeringWheelCamSettings : MonoBehaviour 
{
	void OnEnable()
	{
		this.SetClearNothing(true);
	}

	void OnDisable()
	{
		this.SetClearNothing(false);
	}

	void SetClearNothing(bool clearNothing)
	{
		if(FeatureFlags.IsFeatureEnabled(FeatureFlags.FeatureType.WheelSteeringControl)) 
		{
			// Skipped silently when the root UI object has no Canvas or the canvas has no world
			// camera.
			Canvas canvas = RootUI.Instance.gameObject.GetComponent<Canvas>();
			if (canvas != null) 
			{
				Camera camera = canvas.worldCamera;
				if (camera != null)
				{
					camera.clearFlags = clearNothing ? CameraClearFlags.Nothing : CameraClearFlags.Depth;
				}
			}
		}
	}
}
