/*
 * Stores a language flag record that has nothing but a numeric id, read and written under key 1.
 */
namespace com.torvinex.orca.config {
    using System;
    using raksha;

    /// <summary>LanguageFlag Raksha storage model</summary> 
    public class LanguageFlag : RakshaItem {
        /// <summary>
        /// Numeric id, matching GameConfig.GetLanguageFlagById(uint); always written.
        /// </summary>
        public UInt32 id;

        public LanguageFlag()
            : base() { }

        public LanguageFlag(RakshaRoot root)
            : base(root) { }

        protected override void ReadKey(Int32 _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    // Read as an unsigned integer to match the UInt32 field.
                    this.id = _input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            // Written unconditionally, so an id of 0 is stored as well.
            _output.Write(1, this.id);
        }
    }
}
