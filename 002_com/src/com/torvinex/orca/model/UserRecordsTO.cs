/*
 * Holds the install date, the last arena raced and the race count at that arena. The install date
 * is stored as milliseconds from RakshaConstants.Epoch.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class UserRecordsTO : ProtoItem
	{
		public long installDateMsecs;
		public DateTime installDate
		{
			get
			{
				return RakshaConstants.Epoch.AddMilliseconds(this.installDateMsecs);
			}
			set
			{
				// The cast truncates toward zero, so sub-millisecond parts are dropped. A date
				// before the epoch gives a negative count.
				this.installDateMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		[DefaultValue("")]
		public string lastArenaRaced = string.Empty;

		public uint numRacesAtLastArena;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.installDateMsecs = _input.ReadLong();
				break;
			case 2:
				this.lastArenaRaced = _input.ReadString();
				break;
			case 3:
				this.numRacesAtLastArena = _input.ReadUint();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// The install date and race count are always written, zero included. Only an empty
			// arena name is skipped.
			_output.Write(1u, this.installDateMsecs);
			if(!string.IsNullOrEmpty(this.lastArenaRaced))
				_output.Write(2u, this.lastArenaRaced);
			_output.Write(3u, this.numRacesAtLastArena);
		}

		#endregion ProtoItem Implementation
	}
}
