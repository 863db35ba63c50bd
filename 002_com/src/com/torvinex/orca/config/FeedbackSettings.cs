/*
 * Keeps three translation ids for a feedback message: the email, subject and body, read and
 * written under keys 1 to 3. Each matching property calls LangConfig.GetTranslationById on every
 * access and holds no cache, so a changed id takes effect on the next access.
 */
namespace com.torvinex.orca.config {

using com.torvinex.orca.config;
using com.torvinex.sharedlang;
using raksha;
using System;
using JsonFx.Json;
using System.ComponentModel;

public partial class FeedbackSettings : RakshaItem {
    public FeedbackSettings() : base() {}
    public FeedbackSettings(RakshaRoot root) : base(root) {}

    [DefaultValue("")]
    public String email_id = String.Empty;

    [DefaultValue("")]
    public String subject_id = String.Empty;

    [DefaultValue("")]
    public String body_id = String.Empty;

    [JsonIgnore]
    public Translation email {
        get { return GetDb<LangConfig>().GetTranslationById(email_id); }
    }

    [JsonIgnore]
    public Translation subject {
        get { return GetDb<LangConfig>().GetTranslationById(subject_id); }
    }

    [JsonIgnore]
    public Translation body {
        get { return GetDb<LangConfig>().GetTranslationById(body_id); }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
        switch (_key) {
        case 1: this.email_id = _input.ReadString(); break;
        case 2: this.subject_id = _input.ReadString(); break;
        case 3: this.body_id = _input.ReadString(); break;
        default: _input.Skip(); break;
        }
    }

    /// <summary>
    /// Every id is optional and left out when null or empty, so an object with none set writes no
    /// keys.
    /// </summary>
    public override void Write(ProtoOutput _output) {
        if (!String.IsNullOrEmpty(email_id)) _output.Write(1, this.email_id);
        if (!String.IsNullOrEmpty(subject_id)) _output.Write(2, this.subject_id);
        if (!String.IsNullOrEmpty(body_id)) _output.Write(3, this.body_id);
    }
}
} // com.torvinex.orca.config
