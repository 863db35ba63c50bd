/*
 * Abstract base that exposes text and color as properties over four accessors, so callers can set
 * labels without knowing which text component is underneath.
 */
using UnityEngine;

public abstract class OrcaTextSymbol : MonoBehaviour {
	public string text
	{
		get	{ return GetText(); }
		set	{ SetText(value); }
	}

	public Color color
	{
		get	{ return GetColor(); }
		set	{ SetColor(value); }
	}

	public abstract string GetText();

	public abstract void SetText(string text);

	public abstract Color GetColor();

	public abstract void SetColor(Color col);
}
