/*
 * Language database holding translations and language configs, each looked up by id through a
 * cache built lazily from its array. Each lookup rebuilds its cache when none exists or IsValidFor
 * rejects the current array, and the list methods call the single lookup once per id.
 * selectedLanguage resolves selectedLanguage_id through GetDb<LangConfig>() and keeps the result.
 * Its setter keeps the id and the object in step.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.sharedlang
{
	public class LangConfig : RakshaDatabase
	{
		public Translation[] translations = new Translation[0];

		public LanguageConfig[] languages = new LanguageConfig[0];

		[DefaultValue("")]
		public string version = string.Empty;

		[DefaultValue("")]
		public string selectedLanguage_id = string.Empty;

		private ArrayByIdCache translationsById;
		/// <summary>
		/// A null id returns null without building or querying the cache.
		/// </summary>
		public Translation GetTranslationById(string id)
		{
			object item;
			if(id != null)
			{
				// The cache is built from the array and its length, and IsValidFor is checked on
				// every call before the cache is used. A false result rebuilds it from the current
				// translations.
				if(this.translationsById == null || !this.translationsById.IsValidFor(this.translations))
				{
					this.translationsById = new ArrayByIdCache(this.translations, this.translations.Length);
					int i = 0;
					int num = this.translations.Length;
					while(i < num)
					{
						Translation translation = this.translations[i];
						// Null entries are skipped, and entries are added in array order.
						if(translation != null)
							this.translationsById[translation.id] = translation;
						i++;
					}
				}
				this.translationsById.TryGetValue(id, out item);
			}
			else
				item = null;
			// The as cast yields null when nothing of type Translation came back.
			return item as Translation;
		}

		/// <summary>
		/// Returns an array the same length as ids, filled from the last index down, with null for
		/// each null id. ids must not be null because its Length is read first. An empty ids gives
		/// an empty array.
		/// </summary>
		public Translation[] GetTranslationsList(string[] ids)
		{
			int num = ids.Length;
			Translation[] array = new Translation[num];
			int num2 = num - 1;
			while(num2 >= 0)
			{
				array[num2] = this.GetTranslationById(ids[num2]);
				num2--;
			}
			return array;
		}

		private ArrayByIdCache languagesById;
		/// <summary>
		/// Uses the same lazy cache scheme as GetTranslationById, over languages.
		/// </summary>
		public LanguageConfig GetLanguageById(string id)
		{
			object item;
			if(id != null)
			{
				if(this.languagesById == null || !this.languagesById.IsValidFor(this.languages))
				{
					this.languagesById = new ArrayByIdCache(this.languages, this.languages.Length);
					int i = 0;
					int num = this.languages.Length;
					while(i < num)
					{
						LanguageConfig languageConfig = this.languages[i];
						if(languageConfig != null)
							this.languagesById[languageConfig.id] = languageConfig;
						i++;
					}
				}
				this.languagesById.TryGetValue(id, out item);
			}
			else
				item = null;
			return item as LanguageConfig;
		}

		public LanguageConfig[] GetLanguagesList(string[] ids)
		{
			int num = ids.Length;
			LanguageConfig[] array = new LanguageConfig[num];
			int num2 = num - 1;
			while(num2 >= 0)
			{
				array[num2] = this.GetLanguageById(ids[num2]);
				num2--;
			}
			return array;
		}

		[DefaultValue(null)]
		public LangSettings settings;

		private LanguageConfig _selectedLanguage;
		[JsonIgnore]
		public LanguageConfig selectedLanguage
		{
			get
			{
				// Re-resolves only when _IsPropertyDirty reports a change, and goes through
				// GetDb<LangConfig>() rather than this instance.
				if(base._IsPropertyDirty(this._selectedLanguage, this.selectedLanguage_id))
					this._selectedLanguage = base.GetDb<LangConfig>().GetLanguageById(this.selectedLanguage_id);
				return this._selectedLanguage;
			}
			set
			{
				// A null value clears the id to an empty string, which Write then leaves out.
				this.selectedLanguage_id = ((value == null) ? string.Empty : value.id);
				this._selectedLanguage = value;
			}
		}

		#region RakshaDatabase Implementation

		public override string GetVersion()
		{
			return this.version;
		}

		public override void SetVersion(string ver)
		{
			this.version = ver;
		}

		#endregion RakshaDatabase Implementation

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.translations = ((Translation[])_input.ReadObjects(typeof(Translation)));
				break;
			case 2:
				this.languages = ((LanguageConfig[])_input.ReadObjects(typeof(LanguageConfig)));
				break;
			case 100:
				this.version = _input.ReadString();
				break;
			case 101:
				this.selectedLanguage_id = _input.ReadString();
				break;
			case 102:
				this.settings = ((LangSettings)_input.ReadObject(typeof(LangSettings)));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		/// <summary>
		/// Every field is optional in the output: null arrays, empty strings and a null settings
		/// object are skipped.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(this.translations != null)
				_output.Write(1u, this.translations);
			if(this.languages != null)
				_output.Write(2u, this.languages);
			if(!string.IsNullOrEmpty(this.version))
				_output.Write(100u, this.version);
			if(!string.IsNullOrEmpty(this.selectedLanguage_id))
				_output.Write(101u, this.selectedLanguage_id);
			if(this.settings != null)
				_output.Write(102u, this.settings, true);
		}

		#endregion ProtoItem Implementation
	}
}
