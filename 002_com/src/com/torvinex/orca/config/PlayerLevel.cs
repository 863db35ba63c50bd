/*
 * Describes one player level, its XP threshold and its rewards, and turns its gacha box reward ids
 * into GachaBoxTemplate objects through GameConfig when they are asked for. Only the ids are read
 * and written by ReadKey and Write. The resolved array is a cache kept out of JSON.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;
using System.Linq;

namespace com.torvinex.orca.config
{
    public class PlayerLevel : RakshaItem
    {
        public string id = string.Empty;

        public int level;

        public int xpRequired;

        [DefaultValue(0)]
        public int softReward;

        [DefaultValue(0)]
        public int premiumReward;

        /// <summary>
        /// This id list is what gets serialized. It starts as an empty array rather than null.
        /// </summary>
        public uint[] gachaBoxReward_id = new uint[0];
        private GachaBoxTemplate[] _gachaBoxReward;

        public PlayerLevel()
        {
        }

        public PlayerLevel(RakshaRoot root)
            : base(root)
        {
        }

        [JsonIgnore]
        public GachaBoxTemplate[] gachaBoxReward
        {
            get
            {
                // The lookup runs only while the cache is null. Once it is filled, the same array
                // is returned and the ids are not looked up again.
                if (_gachaBoxReward == null)
                {
                    _gachaBoxReward = base.GetDb<GameConfig>().GetGachaBoxList(gachaBoxReward_id);
                }
                return _gachaBoxReward;
            }
            set
            {
                // Assigning objects rebuilds the id list from each item's id, so Write sends ids
                // that match the cached array.
                gachaBoxReward_id = base._GetListIds(value, (GachaBoxTemplate o) => o.id);
                _gachaBoxReward = value;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    // level and xpRequired use the Z read and write calls, while the two rewards
                    // use the plain ones. Each read call must stay matched with its write call.
                    level = _input.ReadIntZ();
                    break;
                case 3:
                    xpRequired = _input.ReadIntZ();
                    break;
                case 4:
                    softReward = _input.ReadInt();
                    break;
                case 5:
                    premiumReward = _input.ReadInt();
                    break;
                case 6:
                    gachaBoxReward_id = _input.ReadUints();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1u, id);
            // level and xpRequired are written even when zero, unlike the two reward amounts
            // below.
            _output.WriteZ(2u, level);
            _output.WriteZ(3u, xpRequired);
            if (softReward != 0)
            {
                _output.Write(4u, softReward);
            }
            if (premiumReward != 0)
            {
                _output.Write(5u, premiumReward);
            }
            // The id list is sent even when it is empty.
            _output.Write(6u, gachaBoxReward_id);
        }
    }
}
