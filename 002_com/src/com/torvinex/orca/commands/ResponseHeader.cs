/*
 * Defines no fields. ReadKey skips every key it gets and Write emits nothing, so any header
 * content is discarded.
 */
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class ResponseHeader : ProtoItem
	{
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
		}
	}
}
