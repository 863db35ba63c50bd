/*
 * Holds two kart collision settings under keys 1 and 2, and Write leaves each one out when it
 * equals its initializer.
 */
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class CollisionSettings : RakshaItem
    {
#region Properties
        [DefaultValue(false)]
        public bool kartCollisionsEnabled = false;
        /// <summary>
        /// Starts at 20, so Write tests it against 20f: storing exactly 20 emits nothing, while 0
        /// is written.
        /// </summary>
        [DefaultValue(20f)]
        public float collisionForce = 20f;
#endregion

#region Constructors
        public CollisionSettings() : base() { }
        public CollisionSettings(RakshaRoot root) : base(root) { }
#endregion

#region IO
        /// <summary>
        /// Keys other than 1 and 2 go to _input.Skip().
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    kartCollisionsEnabled = _input.ReadBool();
                    break;
                case 2:
                    collisionForce = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (kartCollisionsEnabled)
            {
                _output.Write(1, kartCollisionsEnabled);
            }
            if (collisionForce != 20f)
            {
                _output.Write(2, collisionForce);
            }
        }
#endregion
    }
}
