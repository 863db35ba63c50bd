/*
 * Carries two integers, nodeAtLeast and nodeAtMost, through the raksha keyed stream. ReadKey fills
 * one field for each key it recognises, and Write emits the fields under the same keys 1 and 2,
 * leaving out any field that is zero.
 */
using System;
using raksha;
using JsonFx.Json;


namespace com.torvinex.orca.config
{
    public class MapNodeRequirement : RakshaItem
    {
        // Creates a new item.
        public MapNodeRequirement()
        {
        }
        public MapNodeRequirement(RakshaRoot root) : base(root) {
        }
        [System.ComponentModel.DefaultValue(0)]
        public Int32 nodeAtLeast;

        [System.ComponentModel.DefaultValue(0)]
        public Int32 nodeAtMost;

        /// <summary>
        /// Runs once for each key read from the input. Key 1 sets nodeAtLeast and key 2 sets
        /// nodeAtMost. Any other key goes to Skip and is not assigned to anything, so a key this
        /// class does not know leaves both fields unchanged.
        /// </summary>
        override protected void ReadKey(Int32 _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                {
                    nodeAtLeast = _input.ReadInt();
                    break;
                }
                case 2:
                {
                    nodeAtMost = _input.ReadInt();
                    break;
                }
                default:
                {
                    _input.Skip();
                    break;
                }
            }// switch
        }

        /// <summary>
        /// Zero matches the DefaultValue on both fields, so a zero field writes nothing. Reading
        /// that output back into a new item leaves the field at its initial zero, which gives the
        /// same value.
        /// </summary>
        override public void Write(ProtoOutput _output)
        {
            if (nodeAtLeast != 0)
            {
                _output.Write(1u, nodeAtLeast);
            }
            if (nodeAtMost != 0)
            {
                _output.Write(2u, nodeAtMost);
            }
        }

    } // MapNodeRequirement
} // com.torvinex.orca.config
