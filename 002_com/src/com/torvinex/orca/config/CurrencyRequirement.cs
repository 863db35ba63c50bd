/*
 * Holds soft and premium currency bounds as four ints under keys 1 to 4, and Write leaves each one
 * out at 0.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class CurrencyRequirement : RakshaItem
    {
#region Properties
        /// <summary>
        /// Each bound is stored as given. Nothing here checks that an at-least value is below its
        /// at-most value, and 0 is special only in being skipped by Write.
        /// </summary>
        [DefaultValue(0)]
        public int softAtLeast = 0;
        [DefaultValue(0)]
        public int softAtMost = 0;
        [DefaultValue(0)]
        public int premiumAtLeast = 0;
        [DefaultValue(0)]
        public int premiumAtMost = 0;
#endregion

#region Constructors
        public CurrencyRequirement() : base() { }
        public CurrencyRequirement(RakshaRoot root) : base(root) { }
#endregion

#region IO
        /// <summary>
        /// Keys other than 1 to 4 go to _input.Skip(), and each value is read with ReadInt.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    softAtLeast = _input.ReadInt();
                    break;
                case 2:
                    softAtMost = _input.ReadInt();
                    break;
                case 3:
                    premiumAtLeast = _input.ReadInt();
                    break;
                case 4:
                    premiumAtMost = _input.ReadInt();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// An instance with all four bounds at 0 writes no keys.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (softAtLeast != 0)
            {
                _output.Write(1, softAtLeast);
            }
            if (softAtMost != 0)
            {
                _output.Write(2, softAtMost);
            }
            if (premiumAtLeast != 0)
            {
                _output.Write(3, premiumAtLeast);
            }
            if (premiumAtMost != 0)
            {
                _output.Write(4, premiumAtMost);
            }
        }
#endregion
    }
}
