/*
 * Names the four resource types used for soft, premium, xp and honor currency by storing their ids
 * under keys 1 to 4. Each property resolves its id through GameConfig.GetResourceTypeDatabaseById
 * and keeps the result in a private cache. The getter refreshes that cache when _IsPropertyDirty
 * returns true. Setters write the id and the cache together, and Write omits any id that is null
 * or empty.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class CurrencyConfig : RakshaItem
    {
#region Properties
        [DefaultValue("")]
        public string soft_id = String.Empty;
        [DefaultValue("")]
        public string premium_id = String.Empty;
        [DefaultValue("")]
        public string xp_id = String.Empty;
        [DefaultValue("")]
        public string honor_id = String.Empty;
        /// <summary>
        /// Cache behind soft; it is never serialized, only soft_id is.
        /// </summary>
        [JsonIgnore] private ResourceTemplate _soft;
        [JsonIgnore]
        public ResourceTemplate soft
        {
    	    get 
            {
                // All four getters share this pattern, so a lookup happens only when the dirty
                // check returns true, not on every read.
                if (_IsPropertyDirty(_soft, soft_id))
                    _soft = GetDb<GameConfig>().GetResourceTypeDatabaseById(soft_id);
                return _soft;
            }
    	    set 
            {
    	    	// Setting null stores String.Empty, which Write then leaves out, so a cleared
    	    	// currency is absent from the output.
    	    	soft_id = value == null ? String.Empty : value.id;
                _soft = value;
            }
        }
        [JsonIgnore] private ResourceTemplate _premium;
        [JsonIgnore]
        public ResourceTemplate premium
        {
    	    get 
            {
                if (_IsPropertyDirty(_premium, premium_id))
                    _premium = GetDb<GameConfig>().GetResourceTypeDatabaseById(premium_id);
                return _premium;
            }
    	    set 
            {
    	    	premium_id = value == null ? String.Empty : value.id;
                _premium = value;
            }
        }
        [JsonIgnore] private ResourceTemplate _xp;
        [JsonIgnore]
        public ResourceTemplate xp
        {
    	    get 
            {
                if (_IsPropertyDirty(_xp, xp_id))
                    _xp = GetDb<GameConfig>().GetResourceTypeDatabaseById(xp_id);
                return _xp;
            }
    	    set 
            {
    	    	xp_id = value == null ? String.Empty : value.id;
                _xp = value;
            }
        }
        [JsonIgnore] private ResourceTemplate _honor;
        [JsonIgnore]
        public ResourceTemplate honor
        {
    	    get 
            {
                if (_IsPropertyDirty(_honor, honor_id))
                    _honor = GetDb<GameConfig>().GetResourceTypeDatabaseById(honor_id);
                return _honor;
            }
    	    set 
            {
    	    	honor_id = value == null ? String.Empty : value.id;
                _honor = value;
            }
        }
#endregion

#region Constructors
        public CurrencyConfig() : base() { }
        public CurrencyConfig(RakshaRoot root) : base(root) { }
#endregion

#region IO
        /// <summary>
        /// Reading an id here does not touch the cached object. Whether the next get re-resolves is
        /// up to _IsPropertyDirty.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    soft_id = _input.ReadString();
                    break;
                case 2:
                    premium_id = _input.ReadString();
                    break;
                case 3:
                    xp_id = _input.ReadString();
                    break;
                case 4:
                    honor_id = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// This class has no id field, so an instance whose four ids are all empty writes nothing.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(soft_id))
            {
                _output.Write(1, soft_id);
            }
            if (!String.IsNullOrEmpty(premium_id))
            {
                _output.Write(2, premium_id);
            }
            if (!String.IsNullOrEmpty(xp_id))
            {
                _output.Write(3, xp_id);
            }
            if (!String.IsNullOrEmpty(honor_id))
            {
                _output.Write(4, honor_id);
            }
        }
#endregion
    }
}
