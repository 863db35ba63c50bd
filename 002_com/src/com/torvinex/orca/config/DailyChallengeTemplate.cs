/*
 * Describes one daily challenge: its name and description text, an image asset, a track, start and
 * end times in milliseconds, three difficulty levels, an event type and an opponent count. Text
 * and image are looked up on each access through LangConfig and AssetsConfig. The track and the
 * easy, medium and hard levels are fetched from GameConfig and cached in private fields, and their
 * setters keep each cache in step with the matching id string. The millisecond fields are the
 * stored form; startTime and endTime convert them to and from DateTime relative to
 * RakshaConstants.Epoch.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using com.torvinex.assets;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class DailyChallengeTemplate : RakshaItem {
    public DailyChallengeTemplate() : base() {}
    public DailyChallengeTemplate(RakshaRoot root) : base(root) {}

    public String id = String.Empty;

    [DefaultValue("")]
    public String name_id = String.Empty;

    [DefaultValue("")]
    public String description_id = String.Empty;

    [DefaultValue("")]
    public String image_id = String.Empty;

    [DefaultValue("")]
    public String track_id = String.Empty;
    /// <summary>
    /// Both values count milliseconds after RakshaConstants.Epoch and are read from keys 14 and 15.
    /// A value of 0 means the epoch itself.
    /// </summary>
    public long startTimeMsecs = default(long);
    public long endTimeMsecs = default(long);

    [DefaultValue("")]
    public String easy_id = String.Empty;

    [DefaultValue("")]
    public String medium_id = String.Empty;

    [DefaultValue("")]
    public String hard_id = String.Empty;

    [DefaultValue(DailyChallengeEventType.Dash)]
    public DailyChallengeEventType eventType = default(DailyChallengeEventType);
    /// <summary>
    /// This stays 5 unless the input has key 24, and Write always emits it.
    /// </summary>
    public int numOpponents = 5;

    [JsonIgnore]
    public Translation name {
        get { return GetDb<LangConfig>().GetTranslationById(name_id); }
    }

    [JsonIgnore]
    public Translation description {
        get { return GetDb<LangConfig>().GetTranslationById(description_id); }
    }

    [JsonIgnore]
    public UnityAsset image {
        get { return GetDb<AssetsConfig>().GetAssetById(image_id); }
    }
    private TrackTemplate _track;

    [JsonIgnore]
    public TrackTemplate track {
        get {
            // The track is reloaded from GameConfig only when _IsPropertyDirty returns true for
            // the cache and track_id. The easy, medium and hard getters work the same way, and all
            // three use GetDailyChallengeDifficultyById.
            if (_IsPropertyDirty(_track, track_id)) {
                _track = GetDb<GameConfig>().GetTrackDatabaseById(track_id);
            }
            return _track;
        }
        set {
            this.track_id = value == null ? String.Empty : value.id;
            _track = value;
        }
    }

    public DateTime startTime {
        // For example, a startTimeMsecs of 90000 gives the epoch plus 90 seconds.
        get { return RakshaConstants.Epoch.AddMilliseconds(startTimeMsecs); }
        // TotalMilliseconds is a double, and the cast to long drops any fraction, so 1500.7 ms is
        // stored as 1500. A DateTime before the epoch gives a negative value.
        set { startTimeMsecs = (long)((value - RakshaConstants.Epoch).TotalMilliseconds); }
    }

    public DateTime endTime {
        get { return RakshaConstants.Epoch.AddMilliseconds(endTimeMsecs); }
        set { endTimeMsecs = (long)((value - RakshaConstants.Epoch).TotalMilliseconds); }
    }
    private DailyChallengeDifficultyTemplate _easy;

    [JsonIgnore]
    public DailyChallengeDifficultyTemplate easy {
        get {
            if (_IsPropertyDirty(_easy, easy_id)) {
                _easy = GetDb<GameConfig>().GetDailyChallengeDifficultyById(easy_id);
            }
            return _easy;
        }
        set {
            // Setting null empties easy_id, and Write still emits key 16 with that empty string.
            this.easy_id = value == null ? String.Empty : value.id;
            _easy = value;
        }
    }
    private DailyChallengeDifficultyTemplate _medium;

    [JsonIgnore]
    public DailyChallengeDifficultyTemplate medium {
        get {
            if (_IsPropertyDirty(_medium, medium_id)) {
                _medium = GetDb<GameConfig>().GetDailyChallengeDifficultyById(medium_id);
            }
            return _medium;
        }
        set {
            this.medium_id = value == null ? String.Empty : value.id;
            _medium = value;
        }
    }
    private DailyChallengeDifficultyTemplate _hard;

    [JsonIgnore]
    public DailyChallengeDifficultyTemplate hard {
        get {
            if (_IsPropertyDirty(_hard, hard_id)) {
                _hard = GetDb<GameConfig>().GetDailyChallengeDifficultyById(hard_id);
            }
            return _hard;
        }
        set {
            this.hard_id = value == null ? String.Empty : value.id;
            _hard = value;
        }
    }

    /// <summary>
    /// Cases match by key, not by their order in the switch, so listing key 30 ahead of 24 changes
    /// nothing. Any key not listed is skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.id = _input.ReadString(); break;
        case 2: this.name_id = _input.ReadString(); break;
        case 3: this.description_id = _input.ReadString(); break;
        case 4: this.image_id = _input.ReadString(); break;
        case 7: this.track_id = _input.ReadString(); break;
        case 14: this.startTimeMsecs = _input.ReadLong(); break;
        case 15: this.endTimeMsecs = _input.ReadLong(); break;
        case 16: this.easy_id = _input.ReadString(); break;
        case 17: this.medium_id = _input.ReadString(); break;
        case 18: this.hard_id = _input.ReadString(); break;
        // The enum is sent as an unsigned integer and cast back with no range check, so an unknown
        // number becomes an unnamed enum value.
        case 30: this.eventType = (DailyChallengeEventType)_input.ReadUint(); break;
        case 24: this.numOpponents = _input.ReadInt(); break;
        default: _input.Skip(); break;
        }
    }

    /// <summary>
    /// The text, image and track ids are left out when empty. The difficulty ids, both times and
    /// the opponent count are always written. eventType is written last and only when it differs
    /// from the enum's default, which a new instance already holds.
    /// </summary>
    public override void Write(ProtoOutput _output) {
        _output.Write(1, this.id);
        if (!String.IsNullOrEmpty(name_id)) _output.Write(2, this.name_id);
        if (!String.IsNullOrEmpty(description_id)) _output.Write(3, this.description_id);
        if (!String.IsNullOrEmpty(image_id)) _output.Write(4, this.image_id);
        if (!String.IsNullOrEmpty(track_id)) _output.Write(7, this.track_id);
        _output.Write(14, this.startTimeMsecs);
        _output.Write(15, this.endTimeMsecs);
        _output.Write(16, this.easy_id);
        _output.Write(17, this.medium_id);
        _output.Write(18, this.hard_id);
        _output.Write(24, this.numOpponents);
        if (this.eventType != default(DailyChallengeEventType)) _output.Write(30, (uint)this.eventType);
    }
}
} // com.torvinex.orca.config
