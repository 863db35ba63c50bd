/*
 * Holds one inventory entry: an item id and its count, both always written under keys 1 and 2.
 */
using raksha;

namespace com.torvinex.orca.model
{
	public class UserInventoryItem : ProtoItem
	{
		public uint itemId;

		public int itemCount;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.itemId = _input.ReadUint();
				break;
			case 2:
				// The count is a signed int, and nothing here bounds it.
				this.itemCount = _input.ReadInt();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.itemId);
			_output.Write(2u, this.itemCount);
		}

		#endregion ProtoItem Implementation
	}
}
