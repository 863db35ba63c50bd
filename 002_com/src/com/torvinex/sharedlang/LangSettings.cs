/*
 * Settings item holding baked-text ids and an array of LangStrings. bakedTexts resolves those ids
 * through LangConfig.GetTranslationsList.
 */
using JsonFx.Json;
using raksha;
namespace com.torvinex.sharedlang
{
	public class LangSettings : RakshaItem
	{
		public string[] bakedTexts_id = new string[0];

		public LangStrings[] translations = new LangStrings[0];

		public LangSettings()
		{
		}

		public LangSettings(RakshaRoot root) : base(root)
		{
		}

		private Translation[] _bakedTexts;
		[JsonIgnore]
		public Translation[] bakedTexts
		{
			get
			{
				// Resolved once, on the first read. Changing bakedTexts_id afterwards, directly or
				// through ReadKey, does not clear the stored array.
				if(this._bakedTexts == null)
					this._bakedTexts = base.GetDb<LangConfig>().GetTranslationsList(this.bakedTexts_id);
				return this._bakedTexts;
			}
			set
			{
				// Derives the ids from each Translation's id through _GetListIds and stores the
				// given array as it is.
				this.bakedTexts_id = base._GetListIds<Translation>(value, (Translation o) => o.id);
				this._bakedTexts = value;
			}
		}

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 2:
				this.bakedTexts_id = _input.ReadStrings();
				break;
			case 5:
				this.translations = ((LangStrings[])_input.ReadObjects(typeof(LangStrings)));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// The id list always goes to the non-packed Write, matching ReadStrings on key 2.
			_output.Write(2u, this.bakedTexts_id);
			if(this.translations != null)
				_output.Write(5u, this.translations);
		}

		#endregion ProtoItem Implementation
	}
}
