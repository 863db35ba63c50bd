using raksha;
using System.ComponentModel;

namespace com.torvinex.sharedlang
{
	/// <summary>
	/// One language of LangConfig.languages: its key (the same key LangStrings use) and its name
	/// written in that language.
	/// </summary>
	public class LanguageConfig : RakshaItem
	{
		public string id = string.Empty;

		[DefaultValue("")]
		public string nativeName = string.Empty;

		public LanguageConfig()
		{
		}

		public LanguageConfig(RakshaRoot root) : base(root)
		{
		}

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.id = _input.ReadString();
				break;
			case 2:
				this.nativeName = _input.ReadString();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// The id is always written, even when empty.
			_output.Write(1u, this.id);
			if(!string.IsNullOrEmpty(this.nativeName))
				_output.Write(2u, this.nativeName);
		}

		#endregion ProtoItem Implementation
	}
}
