using UnityEngine;

/// <summary>
/// Helpers that show, hide and clear objects that may be missing.
/// </summary>
public static class GameObjectUtils
{
	public static void SetActiveIfExists(GameObject go, bool active)
	{
		if (go != null)
		{
			go.SetActive(active);
		}
	}

	public static void SetActiveIfExists(Component component, bool active)
	{
		if (component != null)
		{
			component.gameObject.SetActive(active);
		}
	}

	public static void SetAllActive(bool active, params GameObject[] objects)
	{
		foreach (GameObject go in objects)
		{
			SetActiveIfExists(go, active);
		}
	}

	/// <summary>
	/// Destroys every child of go, at once or at the end of the frame.
	/// </summary>
	public static void DestroyChildren(GameObject go, bool immediate)
	{
		foreach (GameObject child in go.GetChildren())
		{
			if (immediate)
			{
				Object.DestroyImmediate(child);
			}
			else
			{
				Object.Destroy(child);
			}
		}
	}
}
