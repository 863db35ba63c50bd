/*
 * Places a kart's icon on a horizontal progress strip whose width comes from the parent
 * RectTransform. Link must run first: it caches that width, picks the player or other display, and
 * loads the character sprite. UpdatePosition then places the icon by the kart's distance from the
 * player on a log scale, with the player at the centre, and fades icons toward the edges.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class RacePositionMapPlayerSymbol : MonoBehaviour {

	public GameObject PlayerDisplay;
	public GameObject OtherDisplay;

	public Image Icon;

	private KartEntity kart;
	private bool isPlayer = false;
	private float parentWidth;
	private float parentHalfWidth;
	private Vector3 currentDisplayPosition;
	private int lastPosition = 0;
	private Image OtherDisplayImage;
	private Color iconColor;

	public void Link(KartEntity kart) {
		Show(true);
		this.kart = kart;

		if(transform.parent == null) {
			Logger.ErrorCh(LogChannels.UI, "No parent on the RacePositionMapPlayerSymbol");
			return;
		}

		var parentRectTransform = transform.parent.GetComponent<RectTransform>();

		if(parentRectTransform == null) {
			Logger.ErrorCh(LogChannels.UI, "No rect transform on the RacePositionMapPlayerSymbol");
			return;
		}

		isPlayer = kart.Owner != null && kart.IsPlayerControlled();
		parentWidth = parentRectTransform.rect.width;
		parentHalfWidth = parentWidth * 0.5f;
		currentDisplayPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);

		// Starts the icon at the strip's left edge.
		SetPositionFromPercentage(0.0f);

		transform.localPosition = currentDisplayPosition;
		GameObjectUtils.SetActiveIfExists(PlayerDisplay, isPlayer);
		GameObjectUtils.SetActiveIfExists(OtherDisplay, !isPlayer);

		if(isPlayer) {
			transform.SetAsLastSibling();
		}

		iconColor = new Color(Icon.color.r, Icon.color.g, Icon.color.b, Icon.color.a);
		OtherDisplayImage = OtherDisplay.GetComponent<Image>();

		if (Icon && kart.Owner != null &&  kart.Owner.Character != null) {
			var spr = AssetLoader.GetInstance().Load<Sprite>(kart.Owner.Character.icon);
			if (spr != null) {
				Icon.sprite = spr;
			}
		}
	}

	public void Show(bool show) {
		gameObject.SetActive(show);
	}

	public void SetPositionFromPercentage(float travelledPercentage) {
		if(kart != null) {
			// Maps 0..1 onto -halfWidth..+halfWidth; a width of 200 and 0.75 give x = 50.
			currentDisplayPosition.x = (Mathf.Clamp01(travelledPercentage) * parentWidth) - parentHalfWidth;
			transform.localPosition = currentDisplayPosition;
		}
	}

	public void UpdatePosition(float playerPos) {
		// The player's own icon always sits at the centre.
		float output = 0.5f;

		if(isPlayer==false) {
			float totalTravelled = kart.GetTrackRunner().GetTotalTravelled();
			float deltaTravelled = totalTravelled - playerPos;
			float delta = Mathf.Log(1+Mathf.Abs(deltaTravelled), Config.Shared.Settings.UI.HUDProgressLogBase);
			float lastNormalizedStep = Mathf.Log( Config.Shared.Settings.UI.HUDProgressDistance, Config.Shared.Settings.UI.HUDProgressLogBase);
			// A gap where 1+|gap| equals HUDProgressDistance gives ±1, so output reaches 1 ahead
			// or 0 behind; larger gaps are clamped when positioned.
			float deltaNormalized = delta / lastNormalizedStep * Mathf.Sign(deltaTravelled);
			output = deltaNormalized / 2 + 0.5f;
		}

		SetPositionFromPercentage(output);

		// Alpha peaks at 1 in the centre and drops to 0 at output 0 and 1.
		iconColor.a = Mathf.Sin(output * Mathf.PI);
		Icon.color = iconColor;

		if (OtherDisplayImage != null) {
			OtherDisplayImage.color=iconColor;
		}
	}
}
