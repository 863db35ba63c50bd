/*
 * Tracks a session goal by id, the end time of its cooldown as milliseconds from
 * RakshaConstants.Epoch, and progress toward it.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

namespace com.torvinex.orca.model
{
	public class UserSessionGoalDataTO : ProtoItem
	{
		[DefaultValue("")]
		public string sessionGoalId = string.Empty;

		[DefaultValue(0L)]
		public long sessionGoalCooldownEndTimeMsecs;
		/// <summary>
		/// A zero count reads back as RakshaConstants.Epoch. Setting that exact time stores zero,
		/// which Write then omits.
		/// </summary>
		public DateTime sessionGoalCooldownEndTime
		{
			get
			{
				return RakshaConstants.Epoch.AddMilliseconds(this.sessionGoalCooldownEndTimeMsecs);
			}
			set
			{
				this.sessionGoalCooldownEndTimeMsecs = (long)(value - RakshaConstants.Epoch).TotalMilliseconds;
			}
		}

		public int sessionGoalProgress;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.sessionGoalId = _input.ReadString();
				break;
			case 2:
				this.sessionGoalCooldownEndTimeMsecs = _input.ReadLong();
				break;
			case 3:
				this.sessionGoalProgress = _input.ReadInt();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// The id and cooldown time are optional in the output, while progress is always
			// written. A reader that gets no key 1 or 2 keeps its existing values for them.
			if(!string.IsNullOrEmpty(this.sessionGoalId))
				_output.Write(1u, this.sessionGoalId);
			if(this.sessionGoalCooldownEndTimeMsecs != 0L)
				_output.Write(2u, this.sessionGoalCooldownEndTimeMsecs);
			_output.Write(3u, this.sessionGoalProgress);
		}

		#endregion ProtoItem Implementation
	}
}
