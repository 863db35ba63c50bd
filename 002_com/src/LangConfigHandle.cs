/*
 * Config handle for language data that also serves as the shared translator: constructing it
 * registers it with SALang, and lookups forward to Lang.
 */
using System.Collections.Generic;
using System.Linq;
using raksha;
using com.torvinex.sharedlang;

public class LangConfigHandle : ConfigHandle<LangConfig>, ITranslator {
	public LangConfigHandle(RakshaRoot root, RakshaRoot bakedRoot) : base(root, bakedRoot) {
		SALang.Translator = this;
	}

	public string Tran(string id, Dictionary<string, string> replacements, string fallback) {
		return Lang.Tran(id, replacements, fallback);
	}

	public override string PreferredVariant {
		get { return DeviceSettings.Language; }
	}

	public IEnumerable<string> GetKeys() {
		return Data.translations.Select(t => t.id);
	}

	public bool HasTran(string id) {
		return Lang.HasTran(id);
	}

	/// <summary>
	/// Path is "config/" followed by the handle's Name.
	/// </summary>
	public override string GetBakedResourcePath() {
		return "config/" + Name;
	}
}
