/*
 * Fills the share card after a race: the photo-finish texture as background, the result of the
 * player-controlled kart, and the localized track name. Each widget is optional; if several karts
 * are player controlled, the last one in the list is what remains shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceHudShareRace : MonoBehaviour 
{
	public OrcaTextSymbol TrackText;
	public RawImage Background;
	public RaceFinishedPlayerSymbol PlayerFinishPosition;

	internal void Init(Texture2D photoFinishTexture, KartWorld world) {
		if (this.Background != null) {
						this.Background.texture = photoFinishTexture;
				}

		if (this.PlayerFinishPosition != null) {
			foreach(KartEntity kart in world.Karts.Karts) {
				if(kart.IsPlayerControlled()) {
					// Finished and player-controlled are passed as true, with no points or extra
					// display options.
					this.PlayerFinishPosition.SetResult (
						kart.Owner, 
						kart.GetcurrentPosition(), 
						kart.Owner.Name, 
						kart.GetTotalTime (), 
						true, 
						true, 
						0, false, false, null, false);
				}
			}
		}

		if (this.TrackText != null) {
			var track = world.Setup.Track;
			if (track != null) {
				this.TrackText.text = Lang.Tran(track.name);
			}
		}
	}
}
