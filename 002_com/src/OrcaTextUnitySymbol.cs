/*
 * Text symbol over a UnityEngine.UI Text that returns null text and black color when TextObject is
 * missing.
 */
using com.torvinex.unityui;

using UnityEngine;
using UnityEngine.UI;

public class OrcaTextUnitySymbol : OrcaTextSymbol {
	public Text TextObject;

	[UISymbolProperty(SerializedPath = "TextObject.m_Text")]
	private string Text
	{
		get	{ return GetText(); }
		set	{ SetText(value); }
	}

	public override string GetText()
	{
		// Unity's object truth test treats a destroyed Text as missing, as well as a null one.
		if (TextObject)
		{
			return TextObject.text;
		}

		return null;
	}

	public override void SetText(string text)
	{
		if (TextObject != null)
		{
			TextObject.text = text;
		}
	}

	public override Color GetColor()
	{
		if (TextObject)
		{
			return TextObject.color;
		}

		return Color.black;
	}

	public override void SetColor(Color col)
	{
		if (TextObject != null)
		{
			TextObject.color = col;
		}
	}
}
