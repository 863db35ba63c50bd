/*
 * Keeps a single current-node number, written under key 1 only when it is not zero.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class UserMapNodesTO : ProtoItem
	{
		[DefaultValue(0)]
		public int currentNode;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				// A message without key 1 leaves currentNode at its prior value, which is zero on
				// a new object.
				this.currentNode = _input.ReadInt();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if(this.currentNode != 0)
				_output.Write(1u, this.currentNode);
		}

		#endregion ProtoItem Implementation
	}
}
