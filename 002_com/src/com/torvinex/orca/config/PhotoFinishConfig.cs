/*
 * Carries the tuning for a photo-finish sequence and its camera as nine optional keyed values.
 * ReadKey sets one field for each key from 1 to 9. Write sends each field back under the same key
 * only when it differs from zero or false, so an instance left at its defaults writes nothing at
 * all. Adding a field means adding a matching case, a matching Write with its own unused key, and
 * the same value type on both sides.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class PhotoFinishConfig : RakshaItem
    {
        [DefaultValue(0f)]
        public float phaseOneDistance;

        [DefaultValue(0f)]
        public float phaseOneSpeed;

        [DefaultValue(0f)]
        public float phaseTwoTime;

        [DefaultValue(0f)]
        public float phaseTwoSpeed;

        /// <summary>
        /// The camera fields start with a capital letter, unlike the phase fields. Their names are
        /// used as they stand, and only the key numbers matter to ReadKey and Write.
        /// </summary>
        [DefaultValue(0f)]
        public float CameraHeight;

        [DefaultValue(0f)]
        public float CameraDistance;

        [DefaultValue(0f)]
        public float CameraFov;

        [DefaultValue(false)]
        public bool CameraFollows;

        /// <summary>
        /// This field is stored under key 9, after the camera fields, so the key order is not the
        /// phase order.
        /// </summary>
        [DefaultValue(0f)]
        public float phaseThreeTime;

        public PhotoFinishConfig()
        {
        }

        public PhotoFinishConfig(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Unknown keys go to Skip, so input carrying keys this class does not know leaves the
            // known fields as they were.
            switch (_key)
            {
                case 1:
                    phaseOneDistance = _input.ReadFloat();
                    break;
                case 2:
                    phaseOneSpeed = _input.ReadFloat();
                    break;
                case 3:
                    phaseTwoTime = _input.ReadFloat();
                    break;
                case 4:
                    phaseTwoSpeed = _input.ReadFloat();
                    break;
                case 5:
                    CameraHeight = _input.ReadFloat();
                    break;
                case 6:
                    CameraDistance = _input.ReadFloat();
                    break;
                case 7:
                    CameraFov = _input.ReadFloat();
                    break;
                case 8:
                    CameraFollows = _input.ReadBool();
                    break;
                case 9:
                    phaseThreeTime = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // A value of exactly 0f is treated as unset and not written, while negative values are
            // sent normally.
            if (phaseOneDistance != 0f)
            {
                _output.Write(1u, phaseOneDistance);
            }
            if (phaseOneSpeed != 0f)
            {
                _output.Write(2u, phaseOneSpeed);
            }
            if (phaseTwoTime != 0f)
            {
                _output.Write(3u, phaseTwoTime);
            }
            if (phaseTwoSpeed != 0f)
            {
                _output.Write(4u, phaseTwoSpeed);
            }
            if (CameraHeight != 0f)
            {
                _output.Write(5u, CameraHeight);
            }
            if (CameraDistance != 0f)
            {
                _output.Write(6u, CameraDistance);
            }
            if (CameraFov != 0f)
            {
                _output.Write(7u, CameraFov);
            }
            // Only true is sent. A reader that sees no key 8 keeps false.
            if (CameraFollows)
            {
                _output.Write(8u, CameraFollows);
            }
            if (phaseThreeTime != 0f)
            {
                _output.Write(9u, phaseThreeTime);
            }
        }
    }
}
