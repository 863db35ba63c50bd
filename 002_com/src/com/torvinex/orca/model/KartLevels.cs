/*
 * Stores one kart's level and its selected skin and tint ids, serialized under keys 1 to 4.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.model
{
	public class KartLevels : ProtoItem
	{
		public uint kartId;

		public int level;

		[DefaultValue(0L)]
		public uint selectedSkinId;

		[DefaultValue(0L)]
		public uint selectedTintId;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.kartId = _input.ReadUint();
				break;
			case 2:
				this.level = _input.ReadInt();
				break;
			case 3:
				this.selectedSkinId = _input.ReadUint();
				break;
			case 4:
				this.selectedTintId = _input.ReadUint();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.kartId);
			_output.Write(2u, this.level);
			// A skin or tint id of zero is not written. A reader that gets no key 3 or 4 keeps the
			// field's prior value, which is zero on a new object.
			if(this.selectedSkinId != 0L)
				_output.Write(3u, this.selectedSkinId);
			if(this.selectedTintId != 0L)
				_output.Write(4u, this.selectedTintId);
		}

		#endregion ProtoItem Implementation
	}
}
