/*
 * Defines a gacha box by numeric id, read and written under keys 1 to 7. It has a name and
 * description, an icon asset, the outputs it yields, an optional link to a GachaBoxItemDisplay and
 * a text label. Name, description and icon are looked up on each access. The display link is a
 * nullable uint that is resolved through GameConfig and cached.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using com.torvinex.assets;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class GachaBoxTemplate : RakshaItem {
    public GachaBoxTemplate() : base() {}
    public GachaBoxTemplate(RakshaRoot root) : base(root) {}

    public uint id = default(uint);

    [DefaultValue("")]
    public String name_id = String.Empty;

    [DefaultValue("")]
    public String desc_id = String.Empty;

    [DefaultValue("")]
    public String icon_id = String.Empty;
    /// <summary>
    /// Each output is an embedded GachaOutputTemplate, read and written as an object array under
    /// key 5.
    /// </summary>
    public GachaOutputTemplate[] outputs = new GachaOutputTemplate[0];

    [DefaultValue(0)]
    public uint? gachaBoxItemDisplays_id = null;

    [DefaultValue("")]
    public String idLabel = String.Empty;

    [JsonIgnore]
    public Translation name {
        get { return GetDb<LangConfig>().GetTranslationById(name_id); }
    }

    [JsonIgnore]
    public Translation desc {
        get { return GetDb<LangConfig>().GetTranslationById(desc_id); }
    }

    [JsonIgnore]
    public UnityAsset icon {
        get { return GetDb<AssetsConfig>().GetAssetById(icon_id); }
    }
    private GachaBoxItemDisplay _gachaBoxItemDisplays;

    [JsonIgnore]
    public GachaBoxItemDisplay gachaBoxItemDisplays {
        get {
            if (_IsPropertyDirty(_gachaBoxItemDisplays, gachaBoxItemDisplays_id)) {
                // A null id gives null without calling GameConfig. Otherwise the id is unwrapped
                // to uint for GetGachaBoxItemDisplayById, and this lookup runs only when
                // _IsPropertyDirty returns true.
                _gachaBoxItemDisplays = gachaBoxItemDisplays_id == null 
                    ? null 
                    : GetDb<GameConfig>().GetGachaBoxItemDisplayById((uint)gachaBoxItemDisplays_id);
            }
            return _gachaBoxItemDisplays;
        }
        set {
            this.gachaBoxItemDisplays_id = value == null ? (uint?)null : value.id;
            _gachaBoxItemDisplays = value;
        }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadUint(); break;
        case 2: this.name_id = _input.ReadString(); break;
        case 3: this.desc_id = _input.ReadString(); break;
        case 4: this.icon_id = _input.ReadString(); break;
        case 5: this.outputs = (GachaOutputTemplate[])_input.ReadObjects(typeof(GachaOutputTemplate)); break;
        case 6: this.gachaBoxItemDisplays_id = _input.ReadUint(); break;
        case 7: this.idLabel = _input.ReadString(); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        // The box id is always written, even when 0.
        _output.Write(1, this.id);
        if (!String.IsNullOrEmpty(name_id)) _output.Write(2, this.name_id);
        if (!String.IsNullOrEmpty(desc_id)) _output.Write(3, this.desc_id);
        if (!String.IsNullOrEmpty(icon_id)) _output.Write(4, this.icon_id);
        if (this.outputs != null) _output.Write(5, this.outputs);
        // Null and 0 both leave key 6 out, so a display id of 0 comes back as null when read into
        // a new instance.
        if (this.gachaBoxItemDisplays_id != null && (uint)this.gachaBoxItemDisplays_id != 0) _output.Write(6, (uint)this.gachaBoxItemDisplays_id);
        if (!String.IsNullOrEmpty(idLabel)) _output.Write(7, this.idLabel);
    }
}
} // com.torvinex.orca.config
