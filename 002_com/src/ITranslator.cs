using System.Collections.Generic;

/// <summary>
/// Gives the text of a translation key; LangConfigHandle is the one SALang uses.
/// </summary>
public interface ITranslator
{
	string Tran(string id, Dictionary<string, string> replacements, string fallback);

	bool HasTran(string id);

	IEnumerable<string> GetKeys();
}
