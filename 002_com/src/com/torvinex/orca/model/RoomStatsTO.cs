/*
 * Wraps a room's per-player stats as one PlayerStatsTO array under key 1.
 */
using raksha;
namespace com.torvinex.orca.model
{
	public class RoomStatsTO : ProtoItem
	{
		public PlayerStatsTO[] playersStats = new PlayerStatsTO[0];

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.playersStats = ((PlayerStatsTO[])_input.ReadObjects(typeof(PlayerStatsTO)));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// A null array writes nothing, so a reader keeps its empty default.
			if(this.playersStats != null)
				_output.Write(1u, this.playersStats);
		}

		#endregion ProtoItem Implementation
	}
}
