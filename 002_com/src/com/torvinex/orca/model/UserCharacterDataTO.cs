/*
 * Stores the selected character id and the list of character ids the user owns.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class UserCharacterDataTO : ProtoItem
	{
		[DefaultValue("")]
		public string selectedCharacterId = string.Empty;

		public string[] ownedCharacters = new string[0];

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.selectedCharacterId = _input.ReadString();
				break;
			case 2:
				this.ownedCharacters = _input.ReadPackedStrings();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// An empty selected id is omitted. ownedCharacters is always passed to WritePacked,
			// the packed form ReadKey reads back for key 2.
			if(!string.IsNullOrEmpty(this.selectedCharacterId))
				_output.Write(1u, this.selectedCharacterId);
			_output.WritePacked(2u, this.ownedCharacters);
		}

		#endregion ProtoItem Implementation
	}
}
