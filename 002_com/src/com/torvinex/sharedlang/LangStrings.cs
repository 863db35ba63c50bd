using raksha;
using System.ComponentModel;

namespace com.torvinex.sharedlang
{
	/// <summary>
	/// The text of one translation in one language; key is the language key (e.g. "en"), as
	/// compared with Lang.CurrentLanguage.
	/// </summary>
	public class LangStrings : RakshaItem
	{
		[DefaultValue("")]
		public string key = string.Empty;

		[DefaultValue("")]
		public string value = string.Empty;

		public LangStrings()
		{
		}

		public LangStrings(RakshaRoot root) : base(root)
		{
		}

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.key = _input.ReadString();
				break;
			case 2:
				this.value = _input.ReadString();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(this.key))
				_output.Write(1u, this.key);
			if(!string.IsNullOrEmpty(this.value))
				_output.Write(2u, this.value);
		}

		#endregion ProtoItem Implementation
	}
}
