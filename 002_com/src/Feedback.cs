/*
 * Sends user feedback. A coroutine started on the session stamps a tick-based feedback id and
 * fills subject and body templates with profile and device fields. It logs the collated recent
 * logs plus those fields to Logstash, holds a UI transition for one second, and then opens a
 * mailto link. feedbackId must be set before DoReplacements runs, since the templates reference
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.orca;
using com.torvinex.unityui;
using UnityEngine;
using Environment = System.Environment;

public class Feedback : MonoBehaviour {
    private string LogstashMessage = "User submitted feedback [feedbackId]";
    private string feedbackId;

    //Send the email in the correct language, with correct platform tags and the clide name
    public void SendFeedback() {
        DoSend();
    }

    void DoSend() {
        Session.Instance.StartCoroutine(SendFeedbackTask());
    }

    IEnumerator SendFeedbackTask() {
        feedbackId = DateTime.UtcNow.Ticks.ToString();
        string subject = DoReplacements(GetSubject(), true);
        string body = DoReplacements(GetBody(), true);
        var profile = !Session.Exists ? null : Session.Instance.Profile;

        string osStr = SystemInfo.operatingSystem;
        // A missing profile blanks the profile fields rather than failing.
        var dict = new Dictionary<string, string> {
            { "feedbackId", feedbackId },
            { "uniqueName", profile == null ? string.Empty : profile.UniqueName },
            { "name", profile == null ? string.Empty : profile.Name },
            { "clide", profile == null ? string.Empty : profile.Clide },
            {"country", LocaleKeyMap.GetSystemIso6391Key("en")},
            {"version", "0.4.0.911"},
            { "os", osStr },
            { "device", GetModel() },
            { "lastError", LogstashLogger.LastErrorCode.ToString() },
            {"category", "Feedback Button"},
            {"spanners", profile == null ? String.Empty : String.Empty + profile.GarageLevel.GetGarageLevel() },
            {"honor", profile == null ? String.Empty : String.Empty + profile.Resources.GetHonor() },
            {"new-line", Environment.NewLine}
        };
        body = SALang.ReplaceString(body, dict);
        subject = SALang.ReplaceString(subject, dict);

        string collated = LogCollator.Collate(DoReplacements(LogstashMessage), JBLogger.instance.GetLogs().ToList(), "comms");
        OrcaLogging.LogstashLogger.SendWithStandardFields(collated, dict.ToDictionary(k => k.Key, k => (object) k.Value));

        // The transition lock is released before the mail client opens.
        var transitionLock = RootUI.Instance.Transitions.Show(null);
        yield return new WaitForSeconds(1);
        transitionLock.Release();
        Application.OpenURL("mailto:" + To() + "?" + URLPart("subject=", subject) + URLPart("&body=", body));
    }

    private string To() {
        return Lang.Tran(Config.Shared.Settings.Feedback.email);
    }

    string GetSubject() {
        return Lang.Tran(Config.Shared.Settings.Feedback.subject);
    }

    string GetBody() {
        return Lang.Tran(Config.Shared.Settings.Feedback.body);
    }

    static string URLPart(string prefix, string body) {
        // EscapeURL turns spaces into '+', and mailto bodies would show those literally, so they
        // become %20. An empty part is left out entirely.
        return string.IsNullOrEmpty(body) ? string.Empty : prefix + WWW.EscapeURL(body).Replace("+", "%20");
    }

    string DoReplacements(string input, bool includeCountry=false) {
        var s = Session.Instance;
        var p = s == null ? null : s.Profile;
        string ret = input
            .Replace("[clide]", p == null ? string.Empty : p.Clide)
            .Replace("[name]", p == null ? string.Empty : p.Name)
            .Replace("[feedbackId]", feedbackId);

        if (includeCountry)
            ret = ret.Replace("[country]", LocaleKeyMap.GetSystemIso6391Key("en"));

        return ret;
    }

    static string _model;

    static string GetModel() {
        // The model string is looked up once and cached in _model for later calls.
        if (_model == null) {
            try {
                AndroidJavaClass build = new AndroidJavaClass("android.os.Build");
                _model = build.GetStatic<string>("MODEL");
            }
            catch (Exception e) {
                Logger.Warn("Failed to get android.os.Build.MODEL" + e);
            }

            try {
                _model = SystemInfo.deviceModel;
            }
            catch (Exception) {
                _model = "unknown";
            }
        }
        return _model;
    }
}
