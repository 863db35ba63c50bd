/*
 * Shows one tint choice for a kart. It colours the swatch from the tint's hex colour and toggles
 * the selected, unselected, unavailable and new markers. A null tint hides the swatch image and
 * shows DefaultTint instead.
 */
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.orca.config;

public class KartTintItem : MonoBehaviour {

	public GameObject Selected;
	public GameObject NotSelected;
	public GameObject NotAvailable;
	public GameObject DefaultTint;
    public GameObject NewTint;
    public Image TintImage;

    private KartTintTemplate tint;

	public void Populate(KartTintTemplate tintTemplate, bool isSelected, bool isAvailable)
	{
        tint = tintTemplate;

        if (TintImage != null) {
            if (tint != null) {
                TintImage.color = UnityStringUtils.GetColorFromHexString(tint.colour);
            } else {
                TintImage.gameObject.SetActive(false);
            }
        }

        if (DefaultTint != null) {
            DefaultTint.gameObject.SetActive(tint == null);
        }
		
		if (Selected != null) {
			Selected.SetActive(isSelected);
		}
		
		if (NotSelected != null) {
			// An unavailable item shows NotAvailable and never NotSelected. A selected but
			// unavailable item shows both Selected and NotAvailable.
			NotSelected.SetActive(!isSelected && isAvailable);
		}
		
		if (NotAvailable != null) {
			NotAvailable.SetActive(!isAvailable);
		}

        if (NewTint != null) {
            // The new marker needs all four conditions. A new tint that is currently selected, for
            // instance, shows no marker.
            NewTint.SetActive(isAvailable && !isSelected && tint != null && tint.KartTintNew());
        }
	}
}
