/*
 * Describes a character entry: a name translation, prefab and icon assets, a scale, a label, a
 * visibility flag and a sort order, all serialized by key. The three object properties resolve
 * their ids on every read through LangConfig and AssetsConfig and have no setters, so changes go
 * through the id fields. Write always emits id and emits the rest only when they are non-empty,
 * non-zero or true.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class CharacterTemplate : RakshaItem
    {
#region Properties
        public string id = String.Empty;
        [DefaultValue("")]
        public string name_id = String.Empty;
        [DefaultValue("")]
        public string prefab_id = String.Empty;
        /// <summary>
        /// Defaults to 0 rather than 1, and Write omits it at 0, so a character with no stored
        /// scale reads back as 0.
        /// </summary>
        [DefaultValue(0f)]
        public float scale = 0f;
        [DefaultValue("")]
        public string icon_id = String.Empty;
        /// <summary>
        /// A plain string with no resolving property, unlike the other id fields.
        /// </summary>
        [DefaultValue("")]
        public string idLabel = String.Empty;
        [DefaultValue(false)]
        public bool visible = false;
        [DefaultValue(0)]
        public int sortOrder = 0;
        /// <summary>
        /// Looked up on each access with the current name_id; no result is cached.
        /// </summary>
        [JsonIgnore]
        public com.torvinex.sharedlang.Translation name
        {
    	    get 
            {
                return GetDb<com.torvinex.sharedlang.LangConfig>().GetTranslationById(name_id);
            }
        }
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset prefab
        {
    	    get 
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(prefab_id);
            }
        }
        [JsonIgnore]
        public com.torvinex.assets.UnityAsset icon
        {
    	    get 
            {
                return GetDb<com.torvinex.assets.AssetsConfig>().GetAssetById(icon_id);
            }
        }
#endregion

#region Constructors
        public CharacterTemplate() : base() { }
        public CharacterTemplate(RakshaRoot root) : base(root) { }
#endregion

#region IO
        /// <summary>
        /// Key 6 has no case, so it goes to _input.Skip() along with any other unlisted key;
        /// idLabel uses key 7.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    name_id = _input.ReadString();
                    break;
                case 3:
                    prefab_id = _input.ReadString();
                    break;
                case 4:
                    scale = _input.ReadFloat();
                    break;
                case 5:
                    icon_id = _input.ReadString();
                    break;
                case 7:
                    idLabel = _input.ReadString();
                    break;
                case 8:
                    visible = _input.ReadBool();
                    break;
                case 9:
                    sortOrder = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// The key order here matches ReadKey, including the jump from 5 to 7. visible is written
        /// only when true.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            if (!String.IsNullOrEmpty(name_id))
            {
                _output.Write(2, name_id);
            }
            if (!String.IsNullOrEmpty(prefab_id))
            {
                _output.Write(3, prefab_id);
            }
            if (scale != 0f)
            {
                _output.Write(4, scale);
            }
            if (!String.IsNullOrEmpty(icon_id))
            {
                _output.Write(5, icon_id);
            }
            if (!String.IsNullOrEmpty(idLabel))
            {
                _output.Write(7, idLabel);
            }
            if (visible)
            {
                _output.Write(8, visible);
            }
            if (sortOrder != 0)
            {
                _output.Write(9, sortOrder);
            }
        }
#endregion
    }
}
