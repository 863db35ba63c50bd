using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device's language as its ISO 639-1 code, e.g. "fr" for French.
/// </summary>
public static class LocaleKeyMap
{
	private static readonly Dictionary<SystemLanguage, string> iso6391 = new Dictionary<SystemLanguage, string>
	{
		{ SystemLanguage.English, "en" },
		{ SystemLanguage.French, "fr" },
		{ SystemLanguage.German, "de" },
		{ SystemLanguage.Italian, "it" },
		{ SystemLanguage.Japanese, "ja" },
		{ SystemLanguage.Spanish, "es" },
	};

	/// <summary>
	/// Gives defaultKey for a language without a code here (and for Unknown).
	/// </summary>
	public static string GetSystemIso6391Key(string defaultKey)
	{
		string key;
		return iso6391.TryGetValue(Application.systemLanguage, out key) ? key : defaultKey;
	}
}
