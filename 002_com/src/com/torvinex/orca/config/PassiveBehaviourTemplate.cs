/*
 * Holds one passive movement modifier as a set of keyed fields. ReadKey fills one field for each
 * incoming key, and Write sends the same keys back, so every key number and its read call must
 * stay matched with the write call for that key. Write leaves out any field that still equals its
 * field initializer. A reader that gets no key for a field keeps that initializer, which is how
 * absent values survive a round trip.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class PassiveBehaviourTemplate : RakshaItem
    {
        public string id = string.Empty;

        [DefaultValue(0f)]
        public float speedMultiplier;

        [DefaultValue(0f)]
        public float accelMultiplier;

        [DefaultValue(0f)]
        public float speedAdd;

        [DefaultValue(0f)]
        public float accelAdd;

        [DefaultValue(0f)]
        public float dropOffTime;

        [DefaultValue(0f)]
        public float steerAssist;

        [DefaultValue(false)]
        public bool lockSpeed;

        [DefaultValue(0f)]
        public float minSpeed;

        /// <summary>
        /// This is the only field here whose initializer is not zero, so Write compares it with 1
        /// instead of 0. For example, 1.5 goes out under key 11, while exactly 1 is never sent and
        /// reads back as 1 from the initializer.
        /// </summary>
        [DefaultValue(1f)]
        public float smallJumpFloatMultiplier = 1f;

        public PassiveBehaviourTemplate()
        {
        }

        public PassiveBehaviourTemplate(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Key 9 has no case, so like any unknown key it falls to default and is passed to
            // Skip. The fields already set are left untouched.
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    speedMultiplier = _input.ReadFloat();
                    break;
                case 3:
                    accelMultiplier = _input.ReadFloat();
                    break;
                case 4:
                    speedAdd = _input.ReadFloat();
                    break;
                case 5:
                    accelAdd = _input.ReadFloat();
                    break;
                case 6:
                    dropOffTime = _input.ReadFloat();
                    break;
                case 7:
                    steerAssist = _input.ReadFloat();
                    break;
                case 8:
                    lockSpeed = _input.ReadBool();
                    break;
                case 10:
                    minSpeed = _input.ReadFloat();
                    break;
                case 11:
                    smallJumpFloatMultiplier = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // id has no default check and is written on every call, even when it is still
            // string.Empty.
            _output.Write(1u, id);
            if (speedMultiplier != 0f)
            {
                _output.Write(2u, speedMultiplier);
            }
            if (accelMultiplier != 0f)
            {
                _output.Write(3u, accelMultiplier);
            }
            if (speedAdd != 0f)
            {
                _output.Write(4u, speedAdd);
            }
            if (accelAdd != 0f)
            {
                _output.Write(5u, accelAdd);
            }
            if (dropOffTime != 0f)
            {
                _output.Write(6u, dropOffTime);
            }
            if (steerAssist != 0f)
            {
                _output.Write(7u, steerAssist);
            }
            // Booleans are sent only when true, because false is the field default a reader would
            // keep anyway.
            if (lockSpeed)
            {
                _output.Write(8u, lockSpeed);
            }
            // minSpeed takes key 10 because key 9 is not used by this class.
            if (minSpeed != 0f)
            {
                _output.Write(10u, minSpeed);
            }
            // This check must follow the initializer: if the default of smallJumpFloatMultiplier
            // changes, this comparison has to change with it, or the default value would start
            // being written, or would be lost on reading.
            if (smallJumpFloatMultiplier != 1f)
            {
                _output.Write(11u, smallJumpFloatMultiplier);
            }
        }
    }
}
