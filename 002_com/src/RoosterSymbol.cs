/*
 * Shows or hides the symbol's game object.
 */
using UnityEngine;

public class RoosterSymbol : MonoBehaviour {
	public void Show(bool show) {
		gameObject.SetActive(show);
	}
}
