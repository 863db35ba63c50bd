/*
 * A character dialog row in the raksha format: fourteen keyed strings and flags, read by ReadKey
 * and written by Write with defaults left out. Its character and text properties are not stored.
 * Each one turns an _id string into an asset or translation through the database that GetDb
 * returns.
 */
using System.ComponentModel;

namespace com.torvinex.orca.config
{
	/// <summary>
	/// Dialog row; its links resolve on every access with no cache, so edits to the ids show at
	/// once.
	/// </summary>
	public class GenericCharacterDialogTemplate : raksha.RakshaItem
	{
		/// <summary>
		/// Leaves every field at its initializer: empty strings and false flags.
		/// </summary>
		public GenericCharacterDialogTemplate()
		{
		}

		public GenericCharacterDialogTemplate(raksha.RakshaRoot root) : base(root)
		{
		}

		/// <summary>
		/// JsonIgnore keeps the looked-up objects out of JSON, so JSON holds the id strings rather
		/// than the objects.
		/// </summary>
		[JsonFx.Json.JsonIgnore]
		public global::com.torvinex.assets.UnityAsset character
		{
			get {
				// Each of these getters queries the asset or language database on every call;
				// cache the result locally if it is read in a loop.
				return this.GetDb<global::com.torvinex.assets.AssetsConfig>().GetAssetById(this.character_id);
			}
		}

		[JsonFx.Json.JsonIgnore]
		public global::com.torvinex.sharedlang.Translation title
		{
			get {
				// Title, message and both buttons use the same LangConfig lookup, each with its
				// own id field.
				return this.GetDb<global::com.torvinex.sharedlang.LangConfig>().GetTranslationById(this.title_id);
			}
		}

		[JsonFx.Json.JsonIgnore]
		public global::com.torvinex.sharedlang.Translation message
		{
			get {
				return this.GetDb<global::com.torvinex.sharedlang.LangConfig>().GetTranslationById(this.message_id);
			}
		}

		[JsonFx.Json.JsonIgnore]
		public global::com.torvinex.sharedlang.Translation buttonPrimary
		{
			get {
				return this.GetDb<global::com.torvinex.sharedlang.LangConfig>().GetTranslationById(this.buttonPrimary_id);
			}
		}

		[JsonFx.Json.JsonIgnore]
		public global::com.torvinex.sharedlang.Translation buttonSecondary
		{
			get {
				return this.GetDb<global::com.torvinex.sharedlang.LangConfig>().GetTranslationById(this.buttonSecondary_id);
			}
		}

		/// <summary>
		/// The key numbers match those in Write. Any other key is skipped, which leaves its field
		/// at the default.
		/// </summary>
		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch (_key) {
			case 1:
				// If key 1 is missing, id stays the empty string.
				this.id = _input.ReadString();
				return;
			case 2:
				this.character_id = _input.ReadString();
				return;
			case 3:
				// backgroundColour is kept as a plain string and never resolved here.
				this.backgroundColour = _input.ReadString();
				return;
			case 4:
				this.title_id = _input.ReadString();
				return;
			case 5:
				this.message_id = _input.ReadString();
				return;
			case 6:
				this.buttonPrimary_id = _input.ReadString();
				return;
			case 7:
				this.buttonSecondary_id = _input.ReadString();
				return;
			case 8:
				this.autoCloseOnClick = _input.ReadBool();
				return;
			case 9:
				this.showButtonPrimary = _input.ReadBool();
				return;
			case 10:
				this.showButtonSecondary = _input.ReadBool();
				return;
			case 11:
				this.uppercaseTitle = _input.ReadBool();
				return;
			case 12:
				this.uppercaseMessage = _input.ReadBool();
				return;
			case 13:
				this.uppercasePrimaryButton = _input.ReadBool();
				return;
			case 14:
				this.uppercaseSecondaryButton = _input.ReadBool();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		/// <summary>
		/// For example, a dialog with an id, a message_id and showButtonPrimary true writes only
		/// keys 1, 5 and 9.
		/// </summary>
		public override void Write(raksha.ProtoOutput _output)
		{
			_output.Write(1u, this.id);
			// Empty strings are left out; id is the only string always written.
			if (!string.IsNullOrEmpty(this.character_id)) {
				_output.Write(2u, this.character_id);
			}
			if (!string.IsNullOrEmpty(this.backgroundColour)) {
				_output.Write(3u, this.backgroundColour);
			}
			if (!string.IsNullOrEmpty(this.title_id)) {
				_output.Write(4u, this.title_id);
			}
			if (!string.IsNullOrEmpty(this.message_id)) {
				_output.Write(5u, this.message_id);
			}
			if (!string.IsNullOrEmpty(this.buttonPrimary_id)) {
				_output.Write(6u, this.buttonPrimary_id);
			}
			if (!string.IsNullOrEmpty(this.buttonSecondary_id)) {
				_output.Write(7u, this.buttonSecondary_id);
			}
			// All seven flags default to false, so only true is written, and a missing key reads
			// back as false.
			if (this.autoCloseOnClick) {
				_output.Write(8u, this.autoCloseOnClick);
			}
			if (this.showButtonPrimary) {
				_output.Write(9u, this.showButtonPrimary);
			}
			if (this.showButtonSecondary) {
				_output.Write(10u, this.showButtonSecondary);
			}
			if (this.uppercaseTitle) {
				_output.Write(11u, this.uppercaseTitle);
			}
			if (this.uppercaseMessage) {
				_output.Write(12u, this.uppercaseMessage);
			}
			if (this.uppercasePrimaryButton) {
				_output.Write(13u, this.uppercasePrimaryButton);
			}
			if (this.uppercaseSecondaryButton) {
				_output.Write(14u, this.uppercaseSecondaryButton);
			}
		}

		/// <summary>
		/// This is the only field with no DefaultValue attribute; id is also the one field Write
		/// never leaves out.
		/// </summary>
		public string id = string.Empty;

		[DefaultValue("")]
		public string character_id = string.Empty;

		[DefaultValue("")]
		public string backgroundColour = string.Empty;

		[DefaultValue("")]
		public string title_id = string.Empty;

		[DefaultValue("")]
		public string message_id = string.Empty;

		/// <summary>
		/// The button text ids and the showButtonPrimary and showButtonSecondary flags are separate
		/// fields, read and written independently.
		/// </summary>
		[DefaultValue("")]
		public string buttonPrimary_id = string.Empty;

		[DefaultValue("")]
		public string buttonSecondary_id = string.Empty;

		[DefaultValue(false)]
		public bool autoCloseOnClick;

		[DefaultValue(false)]
		public bool showButtonPrimary;

		[DefaultValue(false)]
		public bool showButtonSecondary;

		[DefaultValue(false)]
		public bool uppercaseTitle;

		[DefaultValue(false)]
		public bool uppercaseMessage;

		[DefaultValue(false)]
		public bool uppercasePrimaryButton;

		[DefaultValue(false)]
		public bool uppercaseSecondaryButton;
	}
}
