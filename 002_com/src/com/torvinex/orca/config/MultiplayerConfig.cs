/*
 * Gathers multiplayer timing, matchmaking and networking settings and moves them through the
 * raksha keyed stream. Each time setting is stored as an Int64 field ending in Msecs, which is
 * what ReadKey and Write use, and it has a TimeSpan property that converts on every access.
 * Because of that, the two views cannot drift apart. Three arrays of nested items and one optional
 * nested curve are read with ReadObjects or ReadObject. Write omits every scalar that equals its
 * initializer, using the same literal in the check, so reading the output back into a new item
 * restores those values from the initializers.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
	public class MultiplayerConfig : RakshaItem
	{
		[System.ComponentModel.DefaultValue(5000)]
		public Int64 reconnectIntervalMsecs = 5000;

		/// <summary>
		/// The getter multiplies by TimeSpan.TicksPerMillisecond, which is 10,000. For example, the
		/// default of 5000 ms becomes 50,000,000 ticks, a TimeSpan of 5 seconds.
		/// </summary>
		public TimeSpan reconnectInterval
		{
			get { return new TimeSpan(reconnectIntervalMsecs * TimeSpan.TicksPerMillisecond); } 
			// The setter divides by 10,000 using integer division, which drops anything below a
			// millisecond. For example, a TimeSpan of 1.5 ms (15,000 ticks) stores 1, and the
			// getter then returns exactly 1 ms.
			set { reconnectIntervalMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(5000)]
		public Int64 timeoutMsecs = 5000;

		public TimeSpan timeout
		{
			get { return new TimeSpan(timeoutMsecs * TimeSpan.TicksPerMillisecond); } 
			set { timeoutMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(6)]
		public UInt32 maxPlayers = 6;

		/// <summary>
		/// Worked default: 120000 ms times 10,000 gives 1,200,000,000 ticks, which the TimeSpan
		/// property returns as 2 minutes. Like every *Msecs field here, it has no separate TimeSpan
		/// copy, so setting either form changes the other at once.
		/// </summary>
		[System.ComponentModel.DefaultValue(120000)]
		public Int64 lobbyWaitForPlayersTimeoutMsecs = 120000;

		public TimeSpan lobbyWaitForPlayersTimeout
		{
			get { return new TimeSpan(lobbyWaitForPlayersTimeoutMsecs * TimeSpan.TicksPerMillisecond); } 
			set { lobbyWaitForPlayersTimeoutMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(10000)]
		public Int64 raceStartWaitForPlayersTimeoutMsecs = 10000;

		public TimeSpan raceStartWaitForPlayersTimeout
		{
			get { return new TimeSpan(raceStartWaitForPlayersTimeoutMsecs * TimeSpan.TicksPerMillisecond); } 
			set { raceStartWaitForPlayersTimeoutMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(2000)]
		public Int64 staggeredForceDelayStartMsecs = 2000;

		public TimeSpan staggeredForceDelayStart
		{
			get { return new TimeSpan(staggeredForceDelayStartMsecs * TimeSpan.TicksPerMillisecond); } 
			set { staggeredForceDelayStartMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(30000)]
		public Int64 loadOutWaitForPlayersTimeoutMsecs = 30000;

		public TimeSpan loadOutWaitForPlayersTimeout
		{
			get { return new TimeSpan(loadOutWaitForPlayersTimeoutMsecs * TimeSpan.TicksPerMillisecond); } 
			set { loadOutWaitForPlayersTimeoutMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(10000)]
		public Int64 raceEndTimeOutMsecs = 10000;

		public TimeSpan raceEndTimeOut
		{
			get { return new TimeSpan(raceEndTimeOutMsecs * TimeSpan.TicksPerMillisecond); } 
			set { raceEndTimeOutMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(20000)]
		public Int64 loadOutDurationMsecs = 20000;

		public TimeSpan loadOutDuration
		{
			get { return new TimeSpan(loadOutDurationMsecs * TimeSpan.TicksPerMillisecond); } 
			set { loadOutDurationMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(10000)]
		public Int64 maxTimeDisconnectedBeforeOfflineMsecs = 10000;

		public TimeSpan maxTimeDisconnectedBeforeOffline
		{
			get { return new TimeSpan(maxTimeDisconnectedBeforeOfflineMsecs * TimeSpan.TicksPerMillisecond); } 
			set { maxTimeDisconnectedBeforeOfflineMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		/// <summary>
		/// Starts as an empty array rather than null. Key 12 in ReadKey replaces it with whatever
		/// ReadObjects returns.
		/// </summary>
		public RaceRewardsTemplate[] partyRewards = new RaceRewardsTemplate[0];

		[System.ComponentModel.DefaultValue(10000)]
		public Int64 raceFinishingUpTimeMsecs = 10000;

		public TimeSpan raceFinishingUpTime
		{
			get { return new TimeSpan(raceFinishingUpTimeMsecs * TimeSpan.TicksPerMillisecond); } 
			set { raceFinishingUpTimeMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(20)]
		public Int32 partyModeKartLevel = 20;

		[System.ComponentModel.DefaultValue(6000)]
		public Int64 scanForRoomMsecs = 6000;

		public TimeSpan scanForRoom
		{
			get { return new TimeSpan(scanForRoomMsecs * TimeSpan.TicksPerMillisecond); } 
			set { scanForRoomMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(10000)]
		public Int64 raceEndAfterFinishingUpTimeMsecs = 10000;

		public TimeSpan raceEndAfterFinishingUpTime
		{
			get { return new TimeSpan(raceEndAfterFinishingUpTimeMsecs * TimeSpan.TicksPerMillisecond); } 
			set { raceEndAfterFinishingUpTimeMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		/// <summary>
		/// Both formulas are held as plain strings. This class never evaluates them; it only
		/// stores, reads and writes them.
		/// </summary>
		[System.ComponentModel.DefaultValue("elo(competitor1Power,competitor2Power,1400)")]
		public string predicationFormula = "elo(competitor1Power,competitor2Power,1400)";

		[System.ComponentModel.DefaultValue("(result-prediction)*20")]
		public string powerTransferFormula = "(result-prediction)*20";

		[System.ComponentModel.DefaultValue(100)]
		public Int32 minPower = 100;

		[System.ComponentModel.DefaultValue(250)]
		public Int32 matchingMaxElo = 250;

		/// <summary>
		/// The default of -250 mirrors matchingMaxElo's 250, but Write checks each of the two
		/// against its own literal.
		/// </summary>
		[System.ComponentModel.DefaultValue(-250)]
		public Int32 matchingMinElo = -250;

		/// <summary>
		/// Null by default, so Write emits key 22 only after a curve has been assigned or read.
		/// </summary>
		[System.ComponentModel.DefaultValue((string)null)]
		public AnimationCurveTO matchingSearchCurve;

		public NetworkRegion[] regions = new NetworkRegion[0];

		[System.ComponentModel.DefaultValue(5000)]
		public Int64 lobbyFillTimeMsecs = 5000;

		public TimeSpan lobbyFillTime
		{
			get { return new TimeSpan(lobbyFillTimeMsecs * TimeSpan.TicksPerMillisecond); } 
			set { lobbyFillTimeMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(10000)]
		public Int64 photonConnectTimeoutMsecs = 10000;

		public TimeSpan photonConnectTimeout
		{
			get { return new TimeSpan(photonConnectTimeoutMsecs * TimeSpan.TicksPerMillisecond); } 
			set { photonConnectTimeoutMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(8)]
		public Int32 photonSendRate = 8;

		[System.ComponentModel.DefaultValue(8)]
		public Int32 photonSendOnSerialize = 8;

		/// <summary>
		/// photonViewSyncType starts at 1 and photonConnectionProtocol starts at 0. Write checks
		/// each against its own default, so changing an initializer also needs the matching literal
		/// in Write changed.
		/// </summary>
		[System.ComponentModel.DefaultValue(1)]
		public UInt32 photonViewSyncType = 1;

		[System.ComponentModel.DefaultValue(0)]
		public UInt32 photonConnectionProtocol;

		public MultiplayerVersionStringOverride[] multiplayerVersionStringOverrideList = new MultiplayerVersionStringOverride[0];

		[System.ComponentModel.DefaultValue(50)]
		public UInt32 numLobbiesToDisplay = 50;

		[System.ComponentModel.DefaultValue(3000)]
		public Int64 racePauseTimeOutMsecs = 3000;

		public TimeSpan racePauseTimeOut
		{
			get { return new TimeSpan(racePauseTimeOutMsecs * TimeSpan.TicksPerMillisecond); } 
			set { racePauseTimeOutMsecs = value.Ticks / TimeSpan.TicksPerMillisecond; }
		}

		[System.ComponentModel.DefaultValue(1400)]
		public Int32 offlineEloExponent = 1400;

		[System.ComponentModel.DefaultValue(50)]
		public Int32 offlineEloTransfer = 50;

		// Creates a new item.
		public MultiplayerConfig()
		{
		}
		public MultiplayerConfig(RakshaRoot root) : base(root) {
		}
		/// <summary>
		/// Key 3 has no case, so it is skipped like any unknown key. Each numeric key uses the
		/// reader that matches its field type: ReadLong for Int64, ReadUint for UInt32 and ReadInt
		/// for Int32.
		/// </summary>
		override protected void ReadKey(Int32 _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					reconnectIntervalMsecs = _input.ReadLong();
					break;
				}
				case 2:
				{
					timeoutMsecs = _input.ReadLong();
					break;
				}
				case 4:
				{
					maxPlayers = _input.ReadUint();
					break;
				}
				case 5:
				{
					lobbyWaitForPlayersTimeoutMsecs = _input.ReadLong();
					break;
				}
				case 6:
				{
					raceStartWaitForPlayersTimeoutMsecs = _input.ReadLong();
					break;
				}
				case 7:
				{
					staggeredForceDelayStartMsecs = _input.ReadLong();
					break;
				}
				case 8:
				{
					loadOutWaitForPlayersTimeoutMsecs = _input.ReadLong();
					break;
				}
				case 9:
				{
					raceEndTimeOutMsecs = _input.ReadLong();
					break;
				}
				case 10:
				{
					loadOutDurationMsecs = _input.ReadLong();
					break;
				}
				case 11:
				{
					maxTimeDisconnectedBeforeOfflineMsecs = _input.ReadLong();
					break;
				}
				case 12:
				{
					// The cast succeeds only if ReadObjects returns a RaceRewardsTemplate array or
					// an array of a derived element type. Any other result throws
					// InvalidCastException here.
					partyRewards = (RaceRewardsTemplate[])_input.ReadObjects(typeof(RaceRewardsTemplate));
					break;
				}
				case 13:
				{
					raceFinishingUpTimeMsecs = _input.ReadLong();
					break;
				}
				case 14:
				{
					partyModeKartLevel = _input.ReadInt();
					break;
				}
				case 15:
				{
					scanForRoomMsecs = _input.ReadLong();
					break;
				}
				case 16:
				{
					raceEndAfterFinishingUpTimeMsecs = _input.ReadLong();
					break;
				}
				case 17:
				{
					predicationFormula = _input.ReadString();
					break;
				}
				case 18:
				{
					powerTransferFormula = _input.ReadString();
					break;
				}
				case 19:
				{
					minPower = _input.ReadInt();
					break;
				}
				case 20:
				{
					matchingMaxElo = _input.ReadInt();
					break;
				}
				case 21:
				{
					matchingMinElo = _input.ReadInt();
					break;
				}
				case 22:
				{
					// A null result from ReadObject passes the cast and leaves the curve null.
					// That null then also makes Write skip key 22.
					matchingSearchCurve = (AnimationCurveTO)_input.ReadObject(typeof(AnimationCurveTO));
					break;
				}
				case 23:
				{
					regions = (NetworkRegion[])_input.ReadObjects(typeof(NetworkRegion));
					break;
				}
				case 24:
				{
					lobbyFillTimeMsecs = _input.ReadLong();
					break;
				}
				case 25:
				{
					photonConnectTimeoutMsecs = _input.ReadLong();
					break;
				}
				case 26:
				{
					photonSendRate = _input.ReadInt();
					break;
				}
				case 27:
				{
					photonSendOnSerialize = _input.ReadInt();
					break;
				}
				case 28:
				{
					photonViewSyncType = _input.ReadUint();
					break;
				}
				case 29:
				{
					photonConnectionProtocol = _input.ReadUint();
					break;
				}
				case 30:
				{
					multiplayerVersionStringOverrideList = (MultiplayerVersionStringOverride[])_input.ReadObjects(typeof(MultiplayerVersionStringOverride));
					break;
				}
				case 31:
				{
					numLobbiesToDisplay = _input.ReadUint();
					break;
				}
				case 32:
				{
					racePauseTimeOutMsecs = _input.ReadLong();
					break;
				}
				case 33:
				{
					offlineEloExponent = _input.ReadInt();
					break;
				}
				case 34:
				{
					offlineEloTransfer = _input.ReadInt();
					break;
				}
				default:
				{
					_input.Skip();
					break;
				}
			}// switch
		}

		/// <summary>
		/// Keys are written in ascending order, 1 to 34 with 3 absent, which matches the cases in
		/// ReadKey.
		/// </summary>
		override public void Write(ProtoOutput _output)
		{
			if (reconnectIntervalMsecs != 5000)
			{
				_output.Write(1u, reconnectIntervalMsecs);
			}
			if (timeoutMsecs != 5000)
			{
				_output.Write(2u, timeoutMsecs);
			}
			if (maxPlayers != 6)
			{
				_output.Write(4u, maxPlayers);
			}
			// Example: a lobby wait left at 120000 writes nothing. Set to 90000, it writes key 5
			// with the value 90000.
			if (lobbyWaitForPlayersTimeoutMsecs != 120000)
			{
				_output.Write(5u, lobbyWaitForPlayersTimeoutMsecs);
			}
			if (raceStartWaitForPlayersTimeoutMsecs != 10000)
			{
				_output.Write(6u, raceStartWaitForPlayersTimeoutMsecs);
			}
			if (staggeredForceDelayStartMsecs != 2000)
			{
				_output.Write(7u, staggeredForceDelayStartMsecs);
			}
			if (loadOutWaitForPlayersTimeoutMsecs != 30000)
			{
				_output.Write(8u, loadOutWaitForPlayersTimeoutMsecs);
			}
			if (raceEndTimeOutMsecs != 10000)
			{
				_output.Write(9u, raceEndTimeOutMsecs);
			}
			if (loadOutDurationMsecs != 20000)
			{
				_output.Write(10u, loadOutDurationMsecs);
			}
			if (maxTimeDisconnectedBeforeOfflineMsecs != 10000)
			{
				_output.Write(11u, maxTimeDisconnectedBeforeOfflineMsecs);
			}
			// The check is for null only, so the empty array from the initializer still reaches
			// Write.
			if (partyRewards != null)
			{
				// The cast to RakshaItem[] is an array reference conversion. No new array is
				// built; the same array object is passed.
				_output.Write(12u, (RakshaItem[])partyRewards);
			}
			if (raceFinishingUpTimeMsecs != 10000)
			{
				_output.Write(13u, raceFinishingUpTimeMsecs);
			}
			if (partyModeKartLevel != 20)
			{
				_output.Write(14u, partyModeKartLevel);
			}
			if (scanForRoomMsecs != 6000)
			{
				_output.Write(15u, scanForRoomMsecs);
			}
			if (raceEndAfterFinishingUpTimeMsecs != 10000)
			{
				_output.Write(16u, raceEndAfterFinishingUpTimeMsecs);
			}
			// The != operator on strings compares contents, so a formula whose text equals the
			// default is skipped even when it was read from the stream as a separate string
			// instance.
			if (predicationFormula != "elo(competitor1Power,competitor2Power,1400)")
			{
				_output.Write(17u, predicationFormula);
			}
			if (powerTransferFormula != "(result-prediction)*20")
			{
				_output.Write(18u, powerTransferFormula);
			}
			if (minPower != 100)
			{
				_output.Write(19u, minPower);
			}
			if (matchingMaxElo != 250)
			{
				_output.Write(20u, matchingMaxElo);
			}
			if (matchingMinElo != -250)
			{
				_output.Write(21u, matchingMinElo);
			}
			if (matchingSearchCurve != null)
			{
				_output.Write(22u, matchingSearchCurve, true);
			}
			if (regions != null)
			{
				_output.Write(23u, (RakshaItem[])regions);
			}
			if (lobbyFillTimeMsecs != 5000)
			{
				_output.Write(24u, lobbyFillTimeMsecs);
			}
			if (photonConnectTimeoutMsecs != 10000)
			{
				_output.Write(25u, photonConnectTimeoutMsecs);
			}
			if (photonSendRate != 8)
			{
				_output.Write(26u, photonSendRate);
			}
			if (photonSendOnSerialize != 8)
			{
				_output.Write(27u, photonSendOnSerialize);
			}
			if (photonViewSyncType != 1)
			{
				_output.Write(28u, photonViewSyncType);
			}
			if (photonConnectionProtocol != 0)
			{
				_output.Write(29u, photonConnectionProtocol);
			}
			if (multiplayerVersionStringOverrideList != null)
			{
				_output.Write(30u, (RakshaItem[])multiplayerVersionStringOverrideList);
			}
			if (numLobbiesToDisplay != 50)
			{
				_output.Write(31u, numLobbiesToDisplay);
			}
			if (racePauseTimeOutMsecs != 3000)
			{
				_output.Write(32u, racePauseTimeOutMsecs);
			}
			if (offlineEloExponent != 1400)
			{
				_output.Write(33u, offlineEloExponent);
			}
			if (offlineEloTransfer != 50)
			{
				_output.Write(34u, offlineEloTransfer);
			}
		}

	} // MultiplayerConfig
} // com.torvinex.orca.config
