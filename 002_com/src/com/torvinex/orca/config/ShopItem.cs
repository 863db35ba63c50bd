/*
 * Describes one shop entry: costs in two currencies, a cooldown in milliseconds, a from and to map
 * node, visibility and sort order, plus ids for a gacha box, two UI prefabs and a subtitle
 * translation. ReadKey fills fields from keys 1 to 14 and Write emits them under the same keys.
 * Write always emits id and leaves out the other fields when they hold their default. Each read of
 * the prefab and subtitle properties resolves the id again through AssetsConfig or LangConfig. The
 * gacha box is kept in a private cache and fetched from GameConfig only when the base-class check
 * returns true.
 */
namespace com.torvinex.orca.config
{
    using com.torvinex.assets;
    using com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;
    using System;
    using System.ComponentModel;

    public class ShopItem : RakshaItem
    {
        /// <summary>
        /// Has no DefaultValue attribute and Write always emits it under key 1, even when it is 0.
        /// </summary>
        public uint id;
        [DefaultValue(false)]
        public bool visible;
        [DefaultValue(0)]
        public int sortOrder;
        /// <summary>
        /// Null means no gacha box is linked.
        /// </summary>
        [DefaultValue(0)]
        public uint? gachaBox_id;
        /// <summary>
        /// Cache behind the gachaBox property, filled by its getter's lookup or by its setter.
        /// </summary>
        private GachaBoxTemplate _gachaBox;
        [DefaultValue(0)]
        public int premiumCurrencyCost;
        [DefaultValue(0)]
        public int softCurrencyCost;
        /// <summary>
        /// Stored as whole milliseconds; availableAgainAfter converts to and from TimeSpan.
        /// </summary>
        [DefaultValue(0)]
        public long availableAgainAfterMsecs;
        [DefaultValue(0)]
        public int videoExtraAmount;
        [DefaultValue(0)]
        public int fromMapNode;
        [DefaultValue(0)]
        public int toMapNode;
        [DefaultValue("")]
        public string uiListPrefab_id = string.Empty;
        [DefaultValue("")]
        public string uiDialogPrefab_id = string.Empty;
        [DefaultValue("")]
        public string subtitle_id = string.Empty;
        [DefaultValue("")]
        public string idLabel = string.Empty;

        public ShopItem()
        {
        }

        public ShopItem(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public GachaBoxTemplate gachaBox
        {
            get
            {
                // The lookup runs only when the base-class check on cache and id returns true;
                // otherwise the earlier object is returned as is. A null id yields null without
                // querying GameConfig.
                if (base._IsPropertyDirty(this._gachaBox, this.gachaBox_id))
                {
                    this._gachaBox = !this.gachaBox_id.HasValue ? null : base.GetDb<GameConfig>().GetGachaBoxById(this.gachaBox_id.Value);
                }
                return this._gachaBox;
            }
            set
            {
                // Keeps id and cache in step: a non-null box stores its id, and null clears both.
                this.gachaBox_id = (value != null) ? new uint?(value.id) : null;
                this._gachaBox = value;
            }
        }

        public TimeSpan availableAgainAfter
        {
            get
            {
                // One millisecond is 10,000 ticks. For example, 1,500 ms becomes
                // 15,000,000 ticks, which is 1.5 s.
                return new TimeSpan(this.availableAgainAfterMsecs * TimeSpan.TicksPerMillisecond);
            }
            set
            {
                // Integer division drops any ticks below one millisecond, so 15,000 ticks (1.5 ms)
                // is stored as 1 ms. A negative span truncates toward zero.
                this.availableAgainAfterMsecs = value.Ticks / TimeSpan.TicksPerMillisecond;
            }
        }

        [JsonIgnore]
        public UnityAsset uiListPrefab
        {
            get
            {
                // Not cached: each get asks AssetsConfig again with the current id, so a change to
                // uiListPrefab_id shows up at once.
                return base.GetDb<AssetsConfig>().GetAssetById(this.uiListPrefab_id);
            }
        }

        [JsonIgnore]
        public UnityAsset uiDialogPrefab
        {
            get
            {
                return base.GetDb<AssetsConfig>().GetAssetById(this.uiDialogPrefab_id);
            }
        }

        [JsonIgnore]
        public Translation subtitle
        {
            get
            {
                // Resolved afresh on every read through LangConfig, the same way the prefab
                // getters are.
                return base.GetDb<LangConfig>().GetTranslationById(this.subtitle_id);
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys 13 and 14 carry fromMapNode and toMapNode even though those fields are declared
            // earlier. The key numbers, not the field order, tie reads to writes.
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadUint();
                    return;

                case 2:
                    this.visible = _input.ReadBool();
                    return;

                case 3:
                    this.sortOrder = _input.ReadInt();
                    return;

                case 4:
                    // Wrapping the value sets HasValue to true, even when the number read is 0.
                    this.gachaBox_id = new uint?(_input.ReadUint());
                    return;

                case 5:
                    this.premiumCurrencyCost = _input.ReadInt();
                    return;

                case 6:
                    this.softCurrencyCost = _input.ReadInt();
                    return;

                case 7:
                    this.availableAgainAfterMsecs = _input.ReadLong();
                    return;

                case 8:
                    this.videoExtraAmount = _input.ReadInt();
                    return;

                case 9:
                    this.uiListPrefab_id = _input.ReadString();
                    return;

                case 10:
                    this.uiDialogPrefab_id = _input.ReadString();
                    return;

                case 11:
                    this.subtitle_id = _input.ReadString();
                    return;

                case 12:
                    this.idLabel = _input.ReadString();
                    return;

                case 13:
                    this.fromMapNode = _input.ReadInt();
                    return;

                case 14:
                    this.toMapNode = _input.ReadInt();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            // Written without a default check, unlike every field after it.
            _output.Write(1, this.id);
            if (this.visible)
            {
                _output.Write(2, this.visible);
            }
            if (this.sortOrder != 0)
            {
                _output.Write(3, this.sortOrder);
            }
            // Both null and 0 are left out, so an id of 0 is not written and reads back as null on
            // a fresh instance.
            if (this.gachaBox_id.HasValue && (this.gachaBox_id.Value != 0))
            {
                _output.Write(4, this.gachaBox_id.Value);
            }
            if (this.premiumCurrencyCost != 0)
            {
                _output.Write(5, this.premiumCurrencyCost);
            }
            if (this.softCurrencyCost != 0)
            {
                _output.Write(6, this.softCurrencyCost);
            }
            if (this.availableAgainAfterMsecs != 0L)
            {
                _output.Write(7, this.availableAgainAfterMsecs);
            }
            if (this.videoExtraAmount != 0)
            {
                _output.Write(8, this.videoExtraAmount);
            }
            if (!string.IsNullOrEmpty(this.uiListPrefab_id))
            {
                _output.Write(9, this.uiListPrefab_id);
            }
            if (!string.IsNullOrEmpty(this.uiDialogPrefab_id))
            {
                _output.Write(10, this.uiDialogPrefab_id);
            }
            if (!string.IsNullOrEmpty(this.subtitle_id))
            {
                _output.Write(11, this.subtitle_id);
            }
            if (!string.IsNullOrEmpty(this.idLabel))
            {
                _output.Write(12, this.idLabel);
            }
            if (this.fromMapNode != 0)
            {
                _output.Write(13, this.fromMapNode);
            }
            if (this.toMapNode != 0)
            {
                _output.Write(14, this.toMapNode);
            }
        }
    }
}
