/*
 * Lists what one finishing position earns in a race: soft currency, XP, party points and a set of
 * typed resources. The keys are numbered in a different order from the fields, with position under
 * key 1 and id under key 6. Both of these are written on every call, while the three amounts are
 * left out when they are zero.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class RaceRewardsTemplate : RakshaItem
    {
        public string id = string.Empty;

        public int position;

        [DefaultValue(0)]
        public int softCurrency;

        [DefaultValue(0)]
        public int xp;

        [DefaultValue(0)]
        public int partyPoints;

        public Resource[] resources = new Resource[0];

        public RaceRewardsTemplate()
        {
        }

        public RaceRewardsTemplate(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // position is read with the plain ReadInt, matching the plain Write call for
                    // key 1.
                    position = _input.ReadInt();
                    break;
                case 2:
                    // The array read here replaces the whole resources array rather than adding to
                    // it.
                    resources = (Resource[])_input.ReadObjects(typeof(Resource));
                    break;
                case 3:
                    softCurrency = _input.ReadInt();
                    break;
                case 4:
                    xp = _input.ReadInt();
                    break;
                case 5:
                    partyPoints = _input.ReadInt();
                    break;
                case 6:
                    id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1u, position);
            // Only a null array is skipped. An empty array is still written under key 2.
            if (resources != null)
            {
                // The cast goes through object so the compiler accepts Resource[] as ProtoItem[].
                // At run time this relies on array covariance.
                _output.Write(2u, (ProtoItem[])(object)resources);
            }
            if (softCurrency != 0)
            {
                _output.Write(3u, softCurrency);
            }
            if (xp != 0)
            {
                _output.Write(4u, xp);
            }
            if (partyPoints != 0)
            {
                _output.Write(5u, partyPoints);
            }
            // id goes last even though it is read like any other key, because Write follows key
            // order.
            _output.Write(6u, id);
        }
    }
}
