/*
 * Holds one difficulty level of a daily challenge. It has an elo number and string ids for a name,
 * a requirement, an AI group, a reward set and a retry cost. The *_id strings are the stored form:
 * ReadKey fills them from numbered keys and Write emits them. The JsonIgnore properties turn those
 * ids into objects. The name is looked up through LangConfig on every access, while the other four
 * are fetched from GameConfig and cached in private fields.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using com.torvinex.assets;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class DailyChallengeDifficultyTemplate : RakshaItem {
    public DailyChallengeDifficultyTemplate() : base() {}
    public DailyChallengeDifficultyTemplate(RakshaRoot root) : base(root) {}

    public String id = String.Empty;

    [DefaultValue("")]
    public String name_id = String.Empty;

    [DefaultValue("")]
    public String requirement_id = String.Empty;

    [DefaultValue("")]
    public String aiGroup_id = String.Empty;
    /// <summary>
    /// This starting value is kept when the input has no key 5. Write always emits it, so a written
    /// object reads back with the same number.
    /// </summary>
    public int elo = 800;

    [DefaultValue("")]
    public String rewards_id = String.Empty;

    [DefaultValue("")]
    public String retryCosts_id = String.Empty;

    [JsonIgnore]
    public Translation name {
        get { return GetDb<LangConfig>().GetTranslationById(name_id); }
    }

    private DailyChallengeRequirement _requirement;

    [JsonIgnore]
    public DailyChallengeRequirement requirement {
        // The cached object is fetched from GameConfig only when _IsPropertyDirty(cache, id)
        // returns true; otherwise the earlier result is returned as is. The AI group, rewards and
        // retry cost getters below follow the same pattern.
        get {
            if (_IsPropertyDirty(_requirement, requirement_id)) {
                _requirement = GetDb<GameConfig>().GetDailyChallengeRequirementById(requirement_id);
            }
            return _requirement;
        }
        set {
            // Setting null empties requirement_id, so Write then leaves out key 3. The id and the
            // cache are assigned together so they name the same object.
            this.requirement_id = value == null ? String.Empty : value.id;
            _requirement = value;
        }
    }
    private AiGroupTemplate _aiGroup;

    [JsonIgnore]
    public AiGroupTemplate aiGroup {
        get {
            if (_IsPropertyDirty(_aiGroup, aiGroup_id)) {
                _aiGroup = GetDb<GameConfig>().GetAiGroupById(aiGroup_id);
            }
            return _aiGroup;
        }
        set {
            this.aiGroup_id = value == null ? String.Empty : value.id;
            _aiGroup = value;
        }
    }
    private RewardSetTemplate _rewards;

    [JsonIgnore]
    public RewardSetTemplate rewards {
        get {
            if (_IsPropertyDirty(_rewards, rewards_id)) {
                _rewards = GetDb<GameConfig>().GetRewardSetById(rewards_id);
            }
            return _rewards;
        }
        set {
            this.rewards_id = value == null ? String.Empty : value.id;
            _rewards = value;
        }
    }
    private DailyChallengeRetryCost _retryCosts;

    [JsonIgnore]
    public DailyChallengeRetryCost retryCosts {
        get {
            if (_IsPropertyDirty(_retryCosts, retryCosts_id)) {
                _retryCosts = GetDb<GameConfig>().GetDailyChallengeRetryCostById(retryCosts_id);
            }
            return _retryCosts;
        }
        set {
            this.retryCosts_id = value == null ? String.Empty : value.id;
            _retryCosts = value;
        }
    }

    /// <summary>
    /// Each numbered key sets one field. Any other key goes to Skip so reading can go on past it. A
    /// field whose key never appears keeps its initial value, for example elo stays 800.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadString(); break;
        case 2: this.name_id = _input.ReadString(); break;
        case 3: this.requirement_id = _input.ReadString(); break;
        case 4: this.aiGroup_id = _input.ReadString(); break;
        case 5: this.elo = _input.ReadInt(); break;
        case 6: this.rewards_id = _input.ReadString(); break;
        case 7: this.retryCosts_id = _input.ReadString(); break;
        default: _input.Skip(); break;
        }
    }

    /// <summary>
    /// The name, requirement and AI group ids are left out when null or empty. The id, elo, rewards
    /// and retry cost ids are written every time, including empty strings.
    /// </summary>
    public override void Write(ProtoOutput _output) {
        _output.Write(1, this.id);
        if (!String.IsNullOrEmpty(name_id)) _output.Write(2, this.name_id);
        if (!String.IsNullOrEmpty(requirement_id)) _output.Write(3, this.requirement_id);
        if (!String.IsNullOrEmpty(aiGroup_id)) _output.Write(4, this.aiGroup_id);
        _output.Write(5, this.elo);
        _output.Write(6, this.rewards_id);
        _output.Write(7, this.retryCosts_id);
    }
}
} // com.torvinex.orca.config
