/*
 * Describes one line of a gacha box item display: an icon asset, a description, a second
 * description for when the item is unavailable, and a colour string. The icon is looked up through
 * AssetsConfig and both descriptions through LangConfig on each access, with no caching.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using com.torvinex.assets;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class GachaBoxItemDisplayEntry : RakshaItem {
    public GachaBoxItemDisplayEntry() : base() {}
    public GachaBoxItemDisplayEntry(RakshaRoot root) : base(root) {}

    [DefaultValue("")]
    public String uiIcon_id = String.Empty;

    [DefaultValue("")]
    public String description_id = String.Empty;

    [DefaultValue("")]
    public String unavailableDescription_id = String.Empty;

    /// <summary>
    /// The colour is kept as raw text; this class does no lookup or parsing on it.
    /// </summary>
    [DefaultValue("")]
    public String colour = String.Empty;

    [JsonIgnore]
    public UnityAsset uiIcon {
        get { return GetDb<AssetsConfig>().GetAssetById(uiIcon_id); }
    }

    [JsonIgnore]
    public Translation description {
        get { return GetDb<LangConfig>().GetTranslationById(description_id); }
    }

    [JsonIgnore]
    public Translation unavailableDescription {
        get { return GetDb<LangConfig>().GetTranslationById(unavailableDescription_id); }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.uiIcon_id = _input.ReadString(); break;
        case 2: this.description_id = _input.ReadString(); break;
        case 3: this.unavailableDescription_id = _input.ReadString(); break;
        case 4: this.colour = _input.ReadString(); break;
        default: _input.Skip(); break;
        }
    }

    /// <summary>
    /// All four keys are optional and left out when empty. An entry with nothing set writes no keys
    /// at all, which matches the empty-string initializers.
    /// </summary>
    public override void Write(ProtoOutput _output) {
        if (!String.IsNullOrEmpty(uiIcon_id)) _output.Write(1, this.uiIcon_id);
        if (!String.IsNullOrEmpty(description_id)) _output.Write(2, this.description_id);
        if (!String.IsNullOrEmpty(unavailableDescription_id)) _output.Write(3, this.unavailableDescription_id);
        if (!String.IsNullOrEmpty(colour)) _output.Write(4, this.colour);
    }
}
} // com.torvinex.orca.config
