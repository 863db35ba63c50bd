using System.Collections.Generic;

/// <summary>
/// Translates keys through the current translator, and fills "[name]" placeholders.
/// </summary>
public static class SALang
{
	public static ITranslator Translator;

	public static string Tran(string id)
	{
		return Tran(id, null, null);
	}

	public static string Tran(string id, Dictionary<string, string> replacements)
	{
		return Tran(id, replacements, null);
	}

	/// <summary>
	/// Without a translator the fallback (or else the id) is used, with the replacements applied.
	/// </summary>
	public static string Tran(string id, Dictionary<string, string> replacements, string fallback)
	{
		if (Translator != null)
		{
			return Translator.Tran(id, replacements, fallback);
		}
		return ReplaceString(fallback ?? id, replacements);
	}

	/// <summary>
	/// Replaces each "[key]" in text with its value, e.g. "[minutes]:[seconds]" with minutes 1 and
	/// seconds 05 gives "1:05".
	/// </summary>
	public static string ReplaceString(string text, Dictionary<string, string> replacements)
	{
		if (text == null || replacements == null)
		{
			return text;
		}
		foreach (var pair in replacements)
		{
			text = text.Replace("[" + pair.Key + "]", pair.Value);
		}
		return text;
	}
}
