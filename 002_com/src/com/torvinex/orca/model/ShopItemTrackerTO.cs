/*
 * Holds the list of ShopItemTrackerEntry records, read and written as a packed array under key 1.
 */
using raksha;
namespace com.torvinex.orca.model
{
	public class ShopItemTrackerTO : ProtoItem
	{
		public ShopItemTrackerEntry[] trackedItems = new ShopItemTrackerEntry[0];

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.trackedItems = ((ShopItemTrackerEntry[])_input.ReadPackedObjects(typeof(ShopItemTrackerEntry)));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// A null array is left out rather than written. ReadKey replaces the array only when
			// key 1 arrives.
			if(this.trackedItems != null)
				_output.WritePacked(1u, this.trackedItems);
		}

		#endregion ProtoItem Implementation
	}
}
