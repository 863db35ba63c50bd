/*
 * Text symbol backed by TextMeshPro that reads and writes text and color on TextMeshProObject. It
 * returns null text or black when no object is assigned.
 */
using UnityEngine;
using TMPro;
using com.torvinex.unityui;

public class OrcaTextMeshProSymbol : OrcaTextSymbol {
	public TextMeshProUGUI TextMeshProObject;

	/// <summary>
	/// The SerializedPath names the serialized text field of TextMeshProObject that sits behind
	/// this private property.
	/// </summary>
	[UISymbolProperty(SerializedPath = "TextMeshProObject.m_text")]
	private string Text
	{
		get { return GetText(); }
		set { SetText(value); }
	}


	public override string GetText()
	{
		if (TextMeshProObject != null)
		{
			return TextMeshProObject.text;
		}

		return null;
	}


	public override void SetText(string text)
	{
		if (TextMeshProObject != null)
		{
			TextMeshProObject.text = text;
		}
	}


	public override Color GetColor ()
	{
		if (TextMeshProObject)
		{
			return TextMeshProObject.color;
		}

		return Color.black;
	}


	public override void SetColor (Color col)
	{
		if (TextMeshProObject != null)
		{
			TextMeshProObject.color = col;
		}
	}
}
