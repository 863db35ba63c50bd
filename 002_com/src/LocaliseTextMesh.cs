/*
 * Sets a TextMeshPro text to the translation of TranslationKey, optionally upper-cased, once in
 * Awake and with no replacements. Call ApplyTranslations after changing the key.
 */
using com.torvinex.unityui;
using TMPro;
using UnityEngine;

public class LocaliseTextMesh : MonoBehaviour {

	[UISymbolField] public string TranslationKey;
	[UISymbolField] public bool upperCase;
	public TextMeshProUGUI TextObject;

	public void Awake () {
		ApplyTranslations ();
	}

	public void ApplyTranslations () {
		if (TextObject !=null)
		{
			TextObject.text = SALang.Tran (TranslationKey);
			if (upperCase && TextObject.text != null)
				TextObject.text = TextObject.text.ToUpper ();
		}
	}
}
