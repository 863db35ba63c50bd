/*
 * Holds a player's daily-challenge state and converts it to and from the numbered-key form that
 * ReadKey and Write share. The enrollment time is stored as a millisecond count behind a DateTime
 * view.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class DailyChallengeTO : ProtoItem
	{
		public string eventId = string.Empty;

		public long enrollTimeMsecs;
		/// <summary>
		/// Only converts enrollTimeMsecs, counted from RakshaConstants.Epoch. The setter truncates
		/// toward zero, so a time 1.5 ms after the epoch stores 1.
		/// </summary>
		public DateTime enrollTime
		{
			get
			{
				return RakshaConstants.Epoch.AddMilliseconds(this.enrollTimeMsecs);
			}
			set
			{
				this.enrollTimeMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		public int easyCount;

		public int mediumCount;

		public int hardCount;

		[DefaultValue(DailyChallengeDifficulty.Easy)]
		public DailyChallengeDifficulty difficulty;

		[DefaultValue("")]
		public string currentRaceId = string.Empty;

		#region ProtoItem Implementation

		/// <summary>
		/// No case handles key 6, so an incoming 6 falls to Skip like any other key not listed.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.eventId = _input.ReadString();
				break;
			case 2:
				this.enrollTimeMsecs = _input.ReadLong();
				break;
			case 3:
				this.easyCount = _input.ReadInt();
				break;
			case 4:
				this.mediumCount = _input.ReadInt();
				break;
			case 5:
				this.hardCount = _input.ReadInt();
				break;
			case 7:
				// C# enum casts accept any underlying number, so a value with no named member is
				// stored unchanged.
				this.difficulty = ((DailyChallengeDifficulty)_input.ReadUint());
				break;
			case 8:
				this.currentRaceId = _input.ReadString();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.eventId);
			_output.Write(2u, this.enrollTimeMsecs);
			_output.Write(3u, this.easyCount);
			_output.Write(4u, this.mediumCount);
			_output.Write(5u, this.hardCount);
			// Easy and an empty race id are left out of the output, so a reader that never sees
			// key 7 or 8 keeps what the field already held.
			if(difficulty != DailyChallengeDifficulty.Easy)
				_output.Write(7u, (uint)this.difficulty);
			if(!string.IsNullOrEmpty(this.currentRaceId))
				_output.Write(8u, this.currentRaceId);
		}

		#endregion ProtoItem Implementation
	}
}
