/*
 * Lists what a reward grants: resources, character ids, and kart tint and skin ids, all as packed
 * arrays under keys 1 to 4.
 */
using com.torvinex.orca.config;
using raksha;

namespace com.torvinex.orca.model
{
	public class RewardTO : ProtoItem
	{
		public Resource[] resources = new Resource[0];

		public string[] characterIds = new string[0];

		public uint[] kartTintIds = new uint[0];

		public uint[] kartSkinIds = new uint[0];

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.resources = ((Resource[])_input.ReadPackedObjects(typeof(Resource)));
				break;
			case 2:
				this.characterIds = _input.ReadPackedStrings();
				break;
			case 3:
				this.kartTintIds = _input.ReadPackedUints();
				break;
			case 4:
				this.kartSkinIds = _input.ReadPackedUints();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Only resources is checked for null. The three id arrays go straight to WritePacked,
			// and their initializers make them empty arrays on a new object.
			if(this.resources != null)
				_output.WritePacked(1u, this.resources);
			_output.WritePacked(2u, this.characterIds);
			_output.WritePacked(3u, this.kartTintIds);
			_output.WritePacked(4u, this.kartSkinIds);
		}

		#endregion ProtoItem Implementation
	}
}
