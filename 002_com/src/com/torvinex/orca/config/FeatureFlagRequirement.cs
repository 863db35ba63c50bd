/*
 * Names a feature flag by id and says whether it should be enabled. The feature property turns the
 * id into a FeatureFlagTemplate through GameConfig and caches it.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class FeatureFlagRequirement : RakshaItem {
    public FeatureFlagRequirement() : base() {}
    public FeatureFlagRequirement(RakshaRoot root) : base(root) {}

    [DefaultValue("")]
    public String feature_id = String.Empty;

    [DefaultValue(false)]
    public bool enabled = false;
    private FeatureFlagTemplate _feature;

    [JsonIgnore]
    public FeatureFlagTemplate feature {
        get {
            // The template is reloaded only when _IsPropertyDirty returns true. The setter stores
            // the template's id, or an empty string for null, at the same time as the cache.
            if (_IsPropertyDirty(_feature, feature_id)) {
                _feature = GetDb<GameConfig>().GetFeatureFlagById(feature_id);
            }
            return _feature;
        }
        set {
            this.feature_id = value == null ? String.Empty : value.id;
            _feature = value;
        }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.feature_id = _input.ReadString(); break;
        case 2: this.enabled = _input.ReadBool(); break;
        default: _input.Skip(); break;
        }
    }

    public override void Write(ProtoOutput _output) {
        // Both keys are optional. An empty id and a false flag are left out, and a new instance
        // starts with those same values.
        if (!String.IsNullOrEmpty(feature_id)) _output.Write(1, this.feature_id);
        if (this.enabled != false) _output.Write(2, this.enabled);
    }
}
} // com.torvinex.orca.config
