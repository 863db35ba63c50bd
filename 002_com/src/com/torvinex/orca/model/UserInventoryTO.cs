/*
 * Holds the user's gacha boxes as UserInventoryItem entries and the ids of claimed honor rewards,
 * both as packed arrays.
 */
using raksha;
namespace com.torvinex.orca.model
{
	public class UserInventoryTO : ProtoItem
	{
		public UserInventoryItem[] gachaBoxes = new UserInventoryItem[0];

		public uint[] claimedHonorRewards = new uint[0];

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.gachaBoxes = ((UserInventoryItem[])_input.ReadPackedObjects(typeof(UserInventoryItem)));
				break;
			case 2:
				this.claimedHonorRewards = _input.ReadPackedUints();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// Only gachaBoxes is checked for null. claimedHonorRewards goes to WritePacked as it
			// is, and it starts as an empty array on a new object.
			if(this.gachaBoxes != null)
				_output.WritePacked(1u, this.gachaBoxes);
			_output.WritePacked(2u, this.claimedHonorRewards);
		}

		#endregion ProtoItem Implementation
	}
}
