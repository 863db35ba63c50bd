/*
 * Wraps the server configuration, whose one field, a ValidationTO, is written under key 1 only
 * when set.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.orca.serverconfig
{
	public class ServerConfigTO : ProtoItem
	{
		[DefaultValue(null)]
		public ValidationTO validation;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				// A message without key 1 leaves validation at null on a new object, so callers
				// need to check it before use.
				this.validation = ((ValidationTO)_input.ReadObject(typeof(ValidationTO)));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if(this.validation != null)
				_output.Write(1u, this.validation, true);
		}

		#endregion ProtoItem Implementation
	}
}
