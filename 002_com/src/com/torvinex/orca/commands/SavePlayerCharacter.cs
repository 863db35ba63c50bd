/*
 * Sends a character id string under key 1. ReadKey reads it back and skips any other key.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class SavePlayerCharacter : ProtoItem
	{
		[DefaultValue("")] public string characterId = string.Empty;

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				characterId = _input.ReadString();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			// A null or empty id is left off, and a reader then keeps string.Empty.
			if (!string.IsNullOrEmpty(characterId)) {
				_output.Write (1, characterId);
			}
		}
	}
}
