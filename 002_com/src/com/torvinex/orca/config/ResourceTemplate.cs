/*
 * Defines a resource type, with references for its display and a list of conversion rates. The
 * icon, name, description and image are kept as string ids. The matching properties look them up
 * through AssetsConfig or LangConfig each time they are read, with no caching. Only the ids and
 * plain values go through ReadKey and Write. Key 2 is not used, so it is skipped like any unknown
 * key.
 */
using com.torvinex.assets;
using com.torvinex.sharedlang;
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.orca.config
{
    public class ResourceTemplate : RakshaItem
    {
        public string id = string.Empty;

        [DefaultValue("")]
        public string icon_id = string.Empty;

        [DefaultValue("")]
        public string name_id = string.Empty;

        [DefaultValue("")]
        public string desc_id = string.Empty;

        /// <summary>
        /// Filled from key 6. Each entry's own fields are described in ResourceConversionLookup.
        /// </summary>
        public ResourceConversionLookup[] premiumConversion = new ResourceConversionLookup[0];

        [DefaultValue("")]
        public string image_id = string.Empty;

        [DefaultValue(0)]
        public int resourceCap;

        /// <summary>
        /// Each of these four properties is kept out of JSON, and each read repeats the lookup.
        /// Callers that use one value many times can hold the result themselves.
        /// </summary>
        [JsonIgnore]
        public UnityAsset icon => base.GetDb<AssetsConfig>().GetAssetById(icon_id);

        [JsonIgnore]
        public Translation name => base.GetDb<LangConfig>().GetTranslationById(name_id);

        [JsonIgnore]
        public Translation desc => base.GetDb<LangConfig>().GetTranslationById(desc_id);

        [JsonIgnore]
        public UnityAsset image => base.GetDb<AssetsConfig>().GetAssetById(image_id);

        public ResourceTemplate()
        {
        }

        public ResourceTemplate(RakshaRoot root)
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
                case 3:
                    icon_id = _input.ReadString();
                    break;
                case 4:
                    name_id = _input.ReadString();
                    break;
                case 5:
                    desc_id = _input.ReadString();
                    break;
                case 6:
                    // The array read here replaces the whole premiumConversion array.
                    premiumConversion = (ResourceConversionLookup[])_input.ReadObjects(typeof(ResourceConversionLookup));
                    break;
                case 7:
                    image_id = _input.ReadString();
                    break;
                case 8:
                    resourceCap = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1u, id);
            // Null and empty ids are both left out. A reader that sees no key keeps string.Empty
            // from the initializer.
            if (!string.IsNullOrEmpty(icon_id))
            {
                _output.Write(3u, icon_id);
            }
            if (!string.IsNullOrEmpty(name_id))
            {
                _output.Write(4u, name_id);
            }
            if (!string.IsNullOrEmpty(desc_id))
            {
                _output.Write(5u, desc_id);
            }
            // Only a null array is skipped. The cast through object lets the typed array be passed
            // as ProtoItem[].
            if (premiumConversion != null)
            {
                _output.Write(6u, (ProtoItem[])(object)premiumConversion);
            }
            if (!string.IsNullOrEmpty(image_id))
            {
                _output.Write(7u, image_id);
            }
            // A cap of 0 is not written and reads back as 0.
            if (resourceCap != 0)
            {
                _output.Write(8u, resourceCap);
            }
        }
    }
}
