/*
 * Holds the text and look of one local notification: translation ids for the Android headline,
 * body and ticker and the iOS body, plus raw strings for the icons and the background colour.
 * There is no id field, so keys 1 to 7 all carry payload. Write emits only the non-empty strings,
 * and a payload whose strings are all empty writes no keys at all. The translation properties
 * query LangConfig on each read and cache nothing.
 */
namespace com.torvinex.orca.config {
    using System;
    using System.ComponentModel;
    using sharedlang = com.torvinex.sharedlang;
    using JsonFx.Json;
    using raksha;

    /// <summary>LocalNotificationPayload Raksha storage model</summary> 
    public class LocalNotificationPayload : RakshaItem {
        /// <summary>
        /// Key 1; a translation id resolved by androidHeadline.
        /// </summary>
        [DefaultValue("")]
        public string androidHeadline_id = string.Empty;

        [DefaultValue("")]
        public string androidBody_id = string.Empty;

        /// <summary>
        /// Translation id for the Android ticker text; key 3.
        /// </summary>
        [DefaultValue("")]
        public string androidTicker_id = string.Empty;

        /// <summary>
        /// iOS has only this body text; the headline and ticker ids are used on Android alone.
        /// </summary>
        [DefaultValue("")]
        public string iosBody_id = string.Empty;

        /// <summary>
        /// Name of the small icon the device shows; passed through as a plain string.
        /// </summary>
        [DefaultValue("")]
        public string icon = string.Empty;

        /// <summary>
        /// A raw string, not an id: no property resolves it, and it is stored under key 6.
        /// </summary>
        [DefaultValue("")]
        public string androidBigIcon = string.Empty;

        /// <summary>
        /// Hex colour string, RRGGBB or AARRGGBB (e.g. "FF8800"); empty means transparent.
        /// </summary>
        [DefaultValue("")]
        public string backgroundColour = string.Empty;

        public LocalNotificationPayload()
            : base() { }

        public LocalNotificationPayload(RakshaRoot root)
            : base(root) { }

        [JsonIgnore]
        public sharedlang::Translation androidHeadline {
            //config: lang.xml
            get {
                // Looked up anew each time; an empty id is still passed to GetTranslationById.
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.androidHeadline_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation androidBody {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.androidBody_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation androidTicker {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.androidTicker_id);
            }
        }

        [JsonIgnore]
        public sharedlang::Translation iosBody {
            //config: lang.xml
            get {
                return this.GetDb<sharedlang::LangConfig>().GetTranslationById(this.iosBody_id);
            }
        }

        /// <summary>
        /// Keys start with androidHeadline_id at 1 because this class has no id.
        /// </summary>
        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    this.androidHeadline_id = _input.ReadString();
                    break;
                case 2:
                    this.androidBody_id = _input.ReadString();
                    break;
                case 3:
                    this.androidTicker_id = _input.ReadString();
                    break;
                case 4:
                    this.iosBody_id = _input.ReadString();
                    break;
                case 5:
                    this.icon = _input.ReadString();
                    break;
                case 6:
                    this.androidBigIcon = _input.ReadString();
                    break;
                case 7:
                    this.backgroundColour = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// No key is written unconditionally here, unlike the id-bearing templates.
        /// </summary>
        public override void Write(ProtoOutput _output) {
            if (!string.IsNullOrEmpty(this.androidHeadline_id))
                _output.Write(1, this.androidHeadline_id);
            if (!string.IsNullOrEmpty(this.androidBody_id))
                _output.Write(2, this.androidBody_id);
            if (!string.IsNullOrEmpty(this.androidTicker_id))
                _output.Write(3, this.androidTicker_id);
            if (!string.IsNullOrEmpty(this.iosBody_id))
                _output.Write(4, this.iosBody_id);
            if (!string.IsNullOrEmpty(this.icon))
                _output.Write(5, this.icon);
            if (!string.IsNullOrEmpty(this.androidBigIcon))
                _output.Write(6, this.androidBigIcon);
            // The colour string is stored exactly as given; nothing here checks its format.
            if (!string.IsNullOrEmpty(this.backgroundColour))
                _output.Write(7, this.backgroundColour);
        }
    }
}
