/*
 * Keeps a UI element over a 3D point by projecting it through the main camera, optionally turned
 * by the tracked object's yaw. Track sets the source and places the element at once, and Start and
 * LateUpdate project again.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldTrackingUI : MonoBehaviour
{
	public bool TrackRotation { get; set; }

	protected Transform worldTransform;
	protected Vector3 worldPosition;
	public Vector3 worldOffset;
	public Vector2 screenOffset;
	private RectTransform rectTransform;
	public Transform Target;

	protected virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	public void Track(Vector3 worldPosition, Vector2 screenOffset)
	{
		this.worldPosition = worldPosition;
		this.screenOffset = screenOffset;
		UpdateTrack();
	}

	public virtual void Track(Transform worldTransform, Vector2 screenOffset, bool trackRotation = false)
	{
		TrackRotation = trackRotation;
		this.worldTransform = worldTransform;
		this.screenOffset = screenOffset;
		UpdateTrack();
	}

	protected virtual void LateUpdate()
	{
		if(Target != null)
		{
			// Target's position replaces worldOffset each frame, so it is added to the tracked
			// point rather than replacing it.
			worldOffset = Target.position;
		}
		UpdateTrack();
	}

	protected virtual void Start()
	{
		UpdateTrack();
	}

	void UpdateTrack()
	{
		if (Camera.main == null)
			return;
		Vector3 screenPoint;
		float angle = 0;
		// A set transform takes precedence over a stored worldPosition.
		if (worldTransform)
		{
			screenPoint = Camera.main.WorldToViewportPoint(worldTransform.position + worldOffset);
			angle = worldTransform.rotation.eulerAngles.y + 90;
		}
		else
		{
			screenPoint = Camera.main.WorldToViewportPoint(worldPosition + worldOffset);
		}
		RectTransform CanvasRect = RootUI.Instance.CanvasRect;
		// Viewport coordinates 0..1 become canvas-centred units: width 1920 and x 0.75 give
		// 0.75*1920-960 = 480.
		Vector2 viewportPosition = new Vector2(screenPoint.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f,
			screenPoint.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
		rectTransform.anchoredPosition = viewportPosition + screenOffset;
		// With only a fixed position, angle stays 0, so the rotation is reset to none.
		if (TrackRotation)
			rectTransform.rotation = Quaternion.Euler(0, 0, -angle);
	}
}
