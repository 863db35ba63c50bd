using UnityEngine;

/// <summary>
/// Turns this object about the world's up axis while the pointer is dragged sideways (touches
/// arrive as the mouse). A press that moves further than DragThreshold pixels counts as rotating
/// until the press ends, so the release of a drag is not taken for a tap.
/// </summary>
public class InputRotator : MonoBehaviour
{
	/// <summary>
	/// Degrees turned per pixel dragged.
	/// </summary>
	public float DegreesPerPixel = 0.3f;
	public float DragThreshold = 10f;

	private bool pressed;
	private bool rotating;
	private Vector3 pressPosition;
	private Vector3 lastPosition;
	private int releasedFrame = -1;

	/// <summary>
	/// True during a drag, and in the frame in which the drag was released.
	/// </summary>
	public bool IsRotating()
	{
		return rotating || releasedFrame == Time.frameCount;
	}

	private void Update()
	{
		if (Input.GetMouseButton(0))
		{
			Vector3 position = Input.mousePosition;
			if (!pressed)
			{
				pressed = true;
				pressPosition = position;
			}
			else
			{
				if (!rotating && Mathf.Abs(position.x - pressPosition.x) > DragThreshold)
				{
					rotating = true;
				}
				if (rotating)
				{
					transform.Rotate(Vector3.up, (position.x - lastPosition.x) * DegreesPerPixel, Space.World);
				}
			}
			lastPosition = position;
		}
		else if (pressed)
		{
			if (rotating)
			{
				releasedFrame = Time.frameCount;
			}
			pressed = false;
			rotating = false;
		}
	}

	private void OnDisable()
	{
		pressed = false;
		rotating = false;
	}
}
