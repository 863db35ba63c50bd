/*
 * Carries a player's clide, name and portrait string, serialized under keys 1 to 3.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class PlayerInfoDigestTO : ProtoItem
	{
		public string clide = string.Empty;

		public string name = string.Empty;

		[DefaultValue("")]
		public string portrait = string.Empty;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.clide = _input.ReadString();
				break;
			case 2:
				this.name = _input.ReadString();
				break;
			case 3:
				this.portrait = _input.ReadString();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.clide);
			_output.Write(2u, this.name);
			// Only the portrait is optional in the output. A null or empty portrait is skipped,
			// while clide and name are always written, even when empty.
			if(!string.IsNullOrEmpty(this.portrait))
				_output.Write(3u, this.portrait);
		}

		#endregion ProtoItem Implementation
	}
}
