using raksha;

namespace com.torvinex.sharedlang
{
	/// <summary>
	/// One localised text: its id and its text in each language. Lang.Tran picks the entry whose
	/// key is the current language, then the fallback language.
	/// </summary>
	public class Translation : RakshaItem
	{
		public string id = string.Empty;

		public LangStrings[] translations = new LangStrings[0];

		public Translation()
		{
		}

		public Translation(RakshaRoot root) : base(root)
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
				this.translations = ((LangStrings[])_input.ReadObjects(typeof(LangStrings)));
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
			if(this.translations != null)
				_output.Write(2u, this.translations);
		}

		#endregion ProtoItem Implementation
	}
}
