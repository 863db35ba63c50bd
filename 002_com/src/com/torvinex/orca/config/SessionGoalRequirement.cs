/*
 * Describes conditions on the current state of a session goal: two flags, plus a lower and an
 * upper bound on progress. Each value is optional. Write sends a flag only when it is true and a
 * bound only when it is non-zero. ReadKey leaves any field it gets no key for at false or 0.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class SessionGoalRequirement : RakshaItem
    {
        [DefaultValue(false)]
        public bool currentlyReadyToClaim;

        [DefaultValue(false)]
        public bool currentlyOnCooldown;

        /// <summary>
        /// After a round trip, a bound of 0 cannot be told apart from a missing bound, because zero
        /// is never sent.
        /// </summary>
        [DefaultValue(0)]
        public int currentProgressAtLeast;

        [DefaultValue(0)]
        public int currentProgressAtMost;

        public SessionGoalRequirement()
        {
        }

        public SessionGoalRequirement(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys 1 to 4 follow field order, and anything else is skipped.
            switch (_key)
            {
                case 1:
                    currentlyReadyToClaim = _input.ReadBool();
                    break;
                case 2:
                    currentlyOnCooldown = _input.ReadBool();
                    break;
                case 3:
                    // Both bounds use the plain ReadInt, matching the plain Write calls for keys 3
                    // and 4.
                    currentProgressAtLeast = _input.ReadInt();
                    break;
                case 4:
                    currentProgressAtMost = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (currentlyReadyToClaim)
            {
                _output.Write(1u, currentlyReadyToClaim);
            }
            if (currentlyOnCooldown)
            {
                _output.Write(2u, currentlyOnCooldown);
            }
            if (currentProgressAtLeast != 0)
            {
                _output.Write(3u, currentProgressAtLeast);
            }
            if (currentProgressAtMost != 0)
            {
                _output.Write(4u, currentProgressAtMost);
            }
        }
    }
}
