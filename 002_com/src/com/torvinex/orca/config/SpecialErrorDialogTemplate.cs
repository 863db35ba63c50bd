/*
 * Maps a numeric error code to a dialog asset id, under a string id of its own. ReadKey and Write
 * use keys 1 to 3. Write always emits id and leaves out errorCode or dialog_id when they are 0 or
 * empty. The dialog property resolves dialog_id through AssetsConfig on every read, with no
 * caching.
 */
namespace com.torvinex.orca.config
{
    using com.torvinex.assets;
    using JsonFx.Json;
    using raksha;
    using System.ComponentModel;

    public class SpecialErrorDialogTemplate : RakshaItem
    {
        /// <summary>
        /// Declared first but carried under key 2; key 1 belongs to id.
        /// </summary>
        [DefaultValue(0)]
        public int errorCode;
        public string id = string.Empty;
        [DefaultValue("")]
        public string dialog_id = string.Empty;

        public SpecialErrorDialogTemplate()
        {
        }

        public SpecialErrorDialogTemplate(RakshaRoot root) : base(root)
        {
        }

        [JsonIgnore]
        public UnityAsset dialog
        {
            get
            {
                return base.GetDb<AssetsConfig>().GetAssetById(this.dialog_id);
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    return;

                case 2:
                    this.errorCode = _input.ReadInt();
                    return;

                case 3:
                    this.dialog_id = _input.ReadString();
                    return;
            }
            _input.Skip();
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, this.id);
            // An error code of 0 is not written, so a fresh instance reads it back as 0.
            if (this.errorCode != 0)
            {
                _output.Write(2, this.errorCode);
            }
            if (!string.IsNullOrEmpty(this.dialog_id))
            {
                _output.Write(3, this.dialog_id);
            }
        }
    }
}
