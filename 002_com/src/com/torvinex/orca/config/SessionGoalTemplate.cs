/*
 * Defines a session goal: its type, its target amount, its cooldown and the rewards it grants,
 * with a second set of reward amounts in the video fields. Write leaves out every field that
 * equals its initializer. Two of those initializers are not zero, so goalAmount is compared with 3
 * and cooldownMsecs with 240. The cooldown property is a TimeSpan view over cooldownMsecs and is
 * not itself read or written.
 */
using raksha;
using System;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class SessionGoalTemplate : RakshaItem
    {
        public string id = string.Empty;

        [DefaultValue(SessionGoalType.Podium)]
        public SessionGoalType goalType;

        [DefaultValue(3)]
        public int goalAmount = 3;

        /// <summary>
        /// The value is in milliseconds, per the conversion in cooldown, so 240 here is 0.24
        /// seconds.
        /// </summary>
        [DefaultValue(240L)]
        public long cooldownMsecs = 240L;

        [DefaultValue(0)]
        public int softCurrency;

        [DefaultValue(0)]
        public int premium;

        [DefaultValue(0)]
        public int xp;

        [DefaultValue(0)]
        public int videoSoftCurrency;

        [DefaultValue(0)]
        public int videoPremium;

        [DefaultValue(0)]
        public int videoXp;

        /// <summary>
        /// Reading or setting this property only converts to and from cooldownMsecs. It holds no
        /// state of its own.
        /// </summary>
        public TimeSpan cooldown
        {
            get
            {
                // Milliseconds become ticks: 240 ms times 10,000 ticks per millisecond gives
                // 2,400,000 ticks.
                return new TimeSpan(cooldownMsecs * TimeSpan.TicksPerMillisecond);
            }
            set
            {
                // Integer division drops anything below a millisecond, so 1.5 ms (15,000 ticks) is
                // stored as 1.
                cooldownMsecs = value.Ticks / TimeSpan.TicksPerMillisecond;
            }
        }

        public SessionGoalTemplate()
        {
        }

        public SessionGoalTemplate(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    // The unsigned value is narrowed through int into the enum, matching the uint
                    // cast in Write.
                    goalType = (SessionGoalType)(int)_input.ReadUint();
                    break;
                case 3:
                    goalAmount = _input.ReadInt();
                    break;
                case 4:
                    // The value is read as a long, to match the long value Write passes for key 4.
                    cooldownMsecs = _input.ReadLong();
                    break;
                case 5:
                    softCurrency = _input.ReadInt();
                    break;
                case 6:
                    premium = _input.ReadInt();
                    break;
                case 7:
                    xp = _input.ReadInt();
                    break;
                case 8:
                    videoSoftCurrency = _input.ReadInt();
                    break;
                case 9:
                    videoPremium = _input.ReadInt();
                    break;
                case 10:
                    videoXp = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1u, id);
            // goalType is left out when the enum's underlying value is 0. A reader with no key 2
            // keeps that zero value.
            if (goalType != 0)
            {
                _output.Write(2u, (uint)goalType);
            }
            // goalAmount is sent only when it is not 3. A goal needing exactly 3 writes nothing
            // under key 3 and reads back 3 from the initializer.
            if (goalAmount != 3)
            {
                _output.Write(3u, goalAmount);
            }
            // The same applies to 240 ms. If either initializer changes, its comparison here must
            // change with it.
            if (cooldownMsecs != 240)
            {
                _output.Write(4u, cooldownMsecs);
            }
            // Each of the six reward amounts is left out at zero.
            if (softCurrency != 0)
            {
                _output.Write(5u, softCurrency);
            }
            if (premium != 0)
            {
                _output.Write(6u, premium);
            }
            if (xp != 0)
            {
                _output.Write(7u, xp);
            }
            if (videoSoftCurrency != 0)
            {
                _output.Write(8u, videoSoftCurrency);
            }
            if (videoPremium != 0)
            {
                _output.Write(9u, videoPremium);
            }
            if (videoXp != 0)
            {
                _output.Write(10u, videoXp);
            }
        }
    }
}
