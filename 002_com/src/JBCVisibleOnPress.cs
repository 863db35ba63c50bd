using UnityEngine;

/// <summary>
/// Shows the debug console when the screen is pressed with three fingers.
/// </summary>
public class JBCVisibleOnPress : MonoBehaviour
{
	private const int Fingers = 3;

	public static void RegisterToConsole()
	{
		JBConsole.instance.gameObject.AddComponent<JBCVisibleOnPress>();
	}

	void Update()
	{
		if (Input.touchCount >= Fingers)
		{
			GetComponent<JBConsole>().Visible = true;
		}
	}
}
