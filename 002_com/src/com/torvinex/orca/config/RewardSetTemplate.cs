/*
 * Maps up to six finishing positions to reward templates. Each slot stores a string id, which
 * ReadKey and Write handle under keys 2 to 7. Each slot also has a property that resolves the id
 * to a GenericRewardTemplate through GameConfig and keeps the result in a private field. The
 * getter looks the reward up again whenever _IsPropertyDirty reports that the cached object needs
 * it for the current id. The setter writes the id and the cache together. An empty id marks a slot
 * as unset, and Write leaves it out.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;
namespace com.torvinex.orca.config
{
    public class RewardSetTemplate : RakshaItem
    {
        /// <summary>
        /// id is the only field written on every call.
        /// </summary>
        public string id = string.Empty;

        [DefaultValue("")]
        public string p1Reward_id = string.Empty;

        [DefaultValue("")]
        public string p2Reward_id = string.Empty;

        [DefaultValue("")]
        public string p3Reward_id = string.Empty;

        [DefaultValue("")]
        public string p4Reward_id = string.Empty;

        [DefaultValue("")]
        public string p5Reward_id = string.Empty;

        [DefaultValue("")]
        public string p6Reward_id = string.Empty;
        /// <summary>
        /// These fields back p1Reward to p6Reward. They are never serialized; only the _id strings
        /// are.
        /// </summary>
        private GenericRewardTemplate _p1Reward;
        private GenericRewardTemplate _p2Reward;
        private GenericRewardTemplate _p3Reward;
        private GenericRewardTemplate _p4Reward;
        private GenericRewardTemplate _p5Reward;
        private GenericRewardTemplate _p6Reward;

        [JsonIgnore]
        public GenericRewardTemplate p1Reward
        {
            get
            {
                // _IsPropertyDirty is given both the cached object and the current id, and its
                // answer decides whether the lookup runs. When it says no, the cached object is
                // returned as it is.
                if (base._IsPropertyDirty(_p1Reward, p1Reward_id))
                {
                    _p1Reward = base.GetDb<GameConfig>().GetGenericRewardById(p1Reward_id);
                }
                return _p1Reward;
            }
            set
            {
                // Setting null stores an empty id, which Write then leaves out. A non-null value
                // stores its own id, so the id and the cache name the same reward.
                p1Reward_id = ((value == null) ? string.Empty : value.id);
                _p1Reward = value;
            }
        }

        /// <summary>
        /// This property works the same way as p1Reward, using p2Reward_id and _p2Reward.
        /// </summary>
        [JsonIgnore]
        public GenericRewardTemplate p2Reward
        {
            get
            {
                if (base._IsPropertyDirty(_p2Reward, p2Reward_id))
                {
                    _p2Reward = base.GetDb<GameConfig>().GetGenericRewardById(p2Reward_id);
                }
                return _p2Reward;
            }
            set
            {
                p2Reward_id = ((value == null) ? string.Empty : value.id);
                _p2Reward = value;
            }
        }

        /// <summary>
        /// The third to sixth slots repeat the same getter and setter pattern, each with its own id
        /// and cache field.
        /// </summary>
        [JsonIgnore]
        public GenericRewardTemplate p3Reward
        {
            get
            {
                if (base._IsPropertyDirty(_p3Reward, p3Reward_id))
                {
                    _p3Reward = base.GetDb<GameConfig>().GetGenericRewardById(p3Reward_id);
                }
                return _p3Reward;
            }
            set
            {
                p3Reward_id = ((value == null) ? string.Empty : value.id);
                _p3Reward = value;
            }
        }

        [JsonIgnore]
        public GenericRewardTemplate p4Reward
        {
            get
            {
                if (base._IsPropertyDirty(_p4Reward, p4Reward_id))
                {
                    _p4Reward = base.GetDb<GameConfig>().GetGenericRewardById(p4Reward_id);
                }
                return _p4Reward;
            }
            set
            {
                p4Reward_id = ((value == null) ? string.Empty : value.id);
                _p4Reward = value;
            }
        }

        [JsonIgnore]
        public GenericRewardTemplate p5Reward
        {
            get
            {
                if (base._IsPropertyDirty(_p5Reward, p5Reward_id))
                {
                    _p5Reward = base.GetDb<GameConfig>().GetGenericRewardById(p5Reward_id);
                }
                return _p5Reward;
            }
            set
            {
                p5Reward_id = ((value == null) ? string.Empty : value.id);
                _p5Reward = value;
            }
        }

        [JsonIgnore]
        public GenericRewardTemplate p6Reward
        {
            get
            {
                if (base._IsPropertyDirty(_p6Reward, p6Reward_id))
                {
                    _p6Reward = base.GetDb<GameConfig>().GetGenericRewardById(p6Reward_id);
                }
                return _p6Reward;
            }
            set
            {
                p6Reward_id = ((value == null) ? string.Empty : value.id);
                _p6Reward = value;
            }
        }

        public RewardSetTemplate()
        {
        }

        public RewardSetTemplate(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Key numbers run one ahead of slot numbers: key 2 is p1 and key 7 is p6.
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    // Reading sets only the id string. The cached object is left for the getter to
                    // reconcile through _IsPropertyDirty.
                    p1Reward_id = _input.ReadString();
                    break;
                case 3:
                    p2Reward_id = _input.ReadString();
                    break;
                case 4:
                    p3Reward_id = _input.ReadString();
                    break;
                case 5:
                    p4Reward_id = _input.ReadString();
                    break;
                case 6:
                    p5Reward_id = _input.ReadString();
                    break;
                case 7:
                    p6Reward_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // id is sent unconditionally, and each reward id only when it is not empty. For
            // example, a set with rewards in slots 1 to 3 writes keys 1, 2, 3 and 4.
            _output.Write(1u, id);
            if (!string.IsNullOrEmpty(p1Reward_id))
            {
                _output.Write(2u, p1Reward_id);
            }
            if (!string.IsNullOrEmpty(p2Reward_id))
            {
                _output.Write(3u, p2Reward_id);
            }
            if (!string.IsNullOrEmpty(p3Reward_id))
            {
                _output.Write(4u, p3Reward_id);
            }
            if (!string.IsNullOrEmpty(p4Reward_id))
            {
                _output.Write(5u, p4Reward_id);
            }
            if (!string.IsNullOrEmpty(p5Reward_id))
            {
                _output.Write(6u, p5Reward_id);
            }
            if (!string.IsNullOrEmpty(p6Reward_id))
            {
                _output.Write(7u, p6Reward_id);
            }
        }
    }
}
