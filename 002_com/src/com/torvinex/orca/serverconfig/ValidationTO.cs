/*
 * Holds four time limits as millisecond counts, each with a TimeSpan property that converts at
 * 10,000 ticks per millisecond. The initializers set three of them to 90,000 ms (90 seconds) and
 * the hacking threshold to 86,400,000 ms (24 hours). A message that lacks a key keeps that
 * initializer. Write always emits all four keys.
 */
using JsonFx.Json;
using raksha;
using System;

namespace com.torvinex.orca.serverconfig
{
	public class ValidationTO : ProtoItem
	{
		public long lateByMsecs = (long)90000;

		public long earlyByMsecs = (long)90000;

		public long hackingTimeThresholdMsecs = (long)86400000;

		public long dailyChallengeLateByMsecs = (long)90000;

		public TimeSpan lateBy
		{
			get
			{
				// 90,000 ms gives 900,000,000 ticks, which is 90 seconds.
				return new TimeSpan(this.lateByMsecs * 10000L);
			}
			set
			{
				// Integer division drops sub-millisecond ticks: 15,000 ticks become 1 ms, which
				// reads back as 10,000 ticks.
				this.lateByMsecs = value.Ticks / 10000L;
			}
		}

		public TimeSpan earlyBy
		{
			get
			{
				return new TimeSpan(this.earlyByMsecs * 10000L);
			}
			set
			{
				this.earlyByMsecs = value.Ticks / 10000L;
			}
		}

		public TimeSpan hackingTimeThreshold
		{
			get
			{
				return new TimeSpan(this.hackingTimeThresholdMsecs * 10000L);
			}
			set
			{
				this.hackingTimeThresholdMsecs = value.Ticks / 10000L;
			}
		}

		public TimeSpan dailyChallengeLateBy
		{
			get
			{
				return new TimeSpan(this.dailyChallengeLateByMsecs * 10000L);
			}
			set
			{
				this.dailyChallengeLateByMsecs = value.Ticks / 10000L;
			}
		}

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.lateByMsecs = _input.ReadLong();
				break;
			case 2:
				this.earlyByMsecs = _input.ReadLong();
				break;
			case 3:
				this.hackingTimeThresholdMsecs = _input.ReadLong();
				break;
			case 4:
				this.dailyChallengeLateByMsecs = _input.ReadLong();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.lateByMsecs);
			_output.Write(2u, this.earlyByMsecs);
			_output.Write(3u, this.hackingTimeThresholdMsecs);
			_output.Write(4u, this.dailyChallengeLateByMsecs);
		}

		#endregion ProtoItem Implementation
	}
}
