/*
 * Looks up translated text by id or through a Translation object carrying per-language entries. It
 * tries the device language, then FallbackLanguage, then the id itself. String-id lookups with no
 * translation return the caller's fallback or the id wrapped in asterisks. Optional key/value
 * replacements run through SALang.ReplaceString.
 */
using com.torvinex.sharedlang;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using System.Text.RegularExpressions;

/// <summary>
/// Language mananger.
/// </summary>
public static class Lang
{
    /// <summary>
    /// Fallback language used when a string in another language is not available.
    /// </summary>
    public static string FallbackLanguage = "en";

    /// <summary>
    /// Gets the current language key. This key identifies the language and
    /// can be used in requests for translations.
    /// </summary>
    public static string CurrentLanguage
    {
        get
        {
            // Reads DeviceSettings on every call, so a language change applies to the next lookup.
            return DeviceSettings.Language;
        }
    }

    /// <summary>
    /// Supply a translation (generally referenced and configured in the Inspector)
    /// </summary>
    /// <param name="translation"></param>
    /// <returns>Translation text</returns>
    public static string Tran(Translation translation)
    {
        return Tran(translation, null);
    }


    /// <summary>
    /// SAME TRANSLATION SYSTEM WITH SUPPORT FOR REPLACEMENTS
    /// </summary>
    public static string Tran(Translation translation, Dictionary<string, string> replacements)
    {
        // A null translation or an empty id yields an empty string.
        if (translation == null || string.IsNullOrEmpty(translation.id)) return string.Empty;

        string ret = translation.id;
        LangStrings str = ArrayUtils.Find(translation.translations, e => e.key == CurrentLanguage);
        // FallbackLanguage is tried only when the current language has no entry at all.
        if (str == null)
        {
            str = ArrayUtils.Find(translation.translations, e => e.key == FallbackLanguage);
        }
        // An entry that exists with an empty value skips FallbackLanguage and yields the id.
        if (str != null && !string.IsNullOrEmpty(str.value))
        {
            ret = str.value;
        }
        else
        {
            ret = translation.id;
        }

        if (replacements != null)
        {
            ret = SALang.ReplaceString(ret, replacements);
        }
        return ret;
    }

    /// <summary>
    /// Checks only the current language, so text reachable only through FallbackLanguage counts as
    /// missing.
    /// </summary>
    public static bool HasTran(Translation translation)
    {
        bool has = false;
        if (translation != null && !string.IsNullOrEmpty(translation.id))
        {
            LangStrings str = ArrayUtils.Find(translation.translations, e => e.key == CurrentLanguage);
            has = (str != null && !string.IsNullOrEmpty(str.value));
        }
        return has;
    }

    /// <summary>
    /// Gets translation text for a given identifier, or the fallback (or the identifier wrapped in asterisks) if it's not found
    /// </summary>
    /// <param name="id">The identifier to retrieve a translation for.</param>
    /// <returns>Translation text.</returns>
    public static string Tran(string id, string fallback = null)
    {
        if (string.IsNullOrEmpty(id))
		{
			return string.Empty;
		}

		// The standard replacement step returns its input unchanged.
		string tran = TranInner (id, fallback);
		tran = MakeStandardReplacements (tran);
		return tran;
    }

	public static string TranWithoutDebug(string id, string fallback = null)
	{
		if (string.IsNullOrEmpty(id))
		{
			return string.Empty;
		}

		string tran = TranInner (id, fallback, false);
		tran = MakeStandardReplacements (tran);
		return tran;
	}

	private static string TranInner(string id, string fallback, bool canHaveDebug = true)
	{
		string txt;
		Translation tran = Config.LangConfig.GetTranslationById (id);
		if (tran != null) 
        {
            txt = Tran (tran);
        } 
        else if (fallback != null) 
        {
			txt = fallback;
        } 
		else 
		{
			// For example, a missing "menu_play" with no fallback yields "*menu_play*".
			txt = "*" + id + "*";
		}

		return txt;
	}

    public static string TranDesc(string id)
    {
        // Looks up the id with "_desc" appended. For example, "kart_speed" uses "kart_speed_desc",
        // and a missing one gives "*kart_speed_desc*".
        return Tran(id + "_desc", (string)null);
    }

    public static string TranDesc(Translation translation)
    {
        // Gives null here for a null translation or empty id, where Tran gives an empty string.
        if (translation == null || string.IsNullOrEmpty(translation.id)) return null;
         
        return Tran(translation.id + "_desc", (string)null);
    }

    public static string Tran(string id, string key, string value, string fallback = null)
    {
        return Tran(id, new Dictionary<string, string> { { key, value } }, fallback);
    }

	/// <summary>
	/// Replacements apply to whichever text TranInner produced, including a fallback or the
	/// asterisk form.
	/// </summary>
	public static string Tran(string id, Dictionary<string, string> replacements, string fallback = null)
	{
		string txt = TranInner (id, fallback);


        if (replacements != null)
        {
            txt = SALang.ReplaceString(txt, replacements);
        }

		txt = MakeStandardReplacements (txt);

		return txt;

	}

    public static bool HasTran(string id)
    {
        return !string.IsNullOrEmpty(id) && HasTran(Config.LangConfig.GetTranslationById(id));
    }

    private static void ReplaceString(ref string target, string search, Func<string> replace)
    {
        // Each pass searches from the start again and calls replace anew. This would find its own
        // output if that output contains the search text, so the loop stops after 10 replacements.
        for (int i = 0, index = target.IndexOf(search); index != -1 && i < 10; index = target.IndexOf(search), i++)
        {
            target = target.Substring(0, index) + replace() + target.Substring(index + search.Length);
        }
    }

	private static string MakeStandardReplacements(string translationStr)
	{
		return translationStr;
	}
	private static double Evaluate(string expression)
	{
		// Turns an arithmetic string into an XPath expression: +, - and * are spaced, / becomes
		// div and % becomes mod. For example, "6/2+1" becomes "6 div 2 + 1", which evaluates to 4.
		string refinedExpression = new Regex(@"([\+\-\*])").Replace(expression, " ${1} ")
			.Replace("/", " div ")
			.Replace("%", " mod ");

		XPathDocument xdoc = new XPathDocument(new StringReader("<r/>"));
		XPathNavigator nav = xdoc.CreateNavigator();
		return (double)nav.Evaluate(string.Format("number({0})", refinedExpression));
	}

    /// <summary>
    /// Matches a [LOCALTIME:a-b-c d:e:f] tag, capturing six digit groups.
    /// </summary>
    static Regex localtimeExpr = new Regex(@"\[LOCALTIME:(\d+)-(\d+)-(\d+) (\d+):(\d+):(\d+)\]");
}
