/*
 * Describes one buff as tunable numbers and flags plus links to other buffs, serialized by key
 * through ReadKey and Write. Write leaves out every field that equals its initializer, except id
 * and chainedBuffs_id. As a result, most multipliers are skipped at 1 and additive values at 0.
 * chainedBuffs and buffOnSmashedObstacle turn stored ids back into BuffTemplate objects from
 * GameConfig; the first caches one lookup, and the second re-resolves when _IsPropertyDirty
 * returns true.
 */
using System;
using UnityEngine;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
    public class BuffTemplate : RakshaItem
    {
#region Properties
        public string id = String.Empty;
        [DefaultValue(0f)]
        public float buffTime = 0f;
        /// <summary>
        /// Unlike the other multipliers, throttleMultiplier starts at 0 and is omitted from output
        /// at 0 rather than at 1.
        /// </summary>
        [DefaultValue(0f)]
        public float throttleMultiplier = 0f;
        [DefaultValue(false)]
        public bool bottleExhause = false;
        [DefaultValue(false)]
        public bool bigBottleExhaust = false;
        [DefaultValue(false)]
        public bool isShield = false;
        [DefaultValue(0f)]
        public float instantSpeedAdd = 0f;
        /// <summary>
        /// The speed, acceleration, deceleration and steering multipliers start at 1, and Write
        /// compares them against 1f. So exactly 1 is never written, while 0 is.
        /// </summary>
        [DefaultValue(1f)]
        public float instantSpeedMultiply = 1f;
        [DefaultValue(1f)]
        public float accelerationMultiplier = 1f;
        [DefaultValue(1f)]
        public float decelerationMultiplier = 1f;
        /// <summary>
        /// Ids of other BuffTemplates. The array starts empty and is written under key 11 every
        /// time.
        /// </summary>
        public string[] chainedBuffs_id = new string[0];
        [DefaultValue(1f)]
        public float steeringMultiplier = 1f;
        [DefaultValue(false)]
        public bool obscureScreen = false;
        /// <summary>
        /// NA is the initial value and the one Write skips. Any other member is stored as its uint
        /// value under key 14 and cast back on read, so changing the enum's member values changes
        /// what stored numbers mean.
        /// </summary>
        [DefaultValue(TrackEntitySurfaceType.NA)]
        public TrackEntitySurfaceType forceSurfaceType = TrackEntitySurfaceType.NA;
        [DefaultValue(false)]
        public bool lockToSpline = false;
        [DefaultValue(false)]
        public bool smashesObstacles = false;
        [DefaultValue("")]
        public string buffOnSmashedObstacle_id = String.Empty;
        [DefaultValue(false)]
        public bool jumpOnApply = false;
        /// <summary>
        /// Cache for chainedBuffs; it is filled only while null, so a later direct assignment to
        /// chainedBuffs_id does not refresh it.
        /// </summary>
        [JsonIgnore] private BuffTemplate[] _chainedBuffs;
        [JsonIgnore]
        public BuffTemplate[] chainedBuffs
        {
    	    get 
            {
                if (_chainedBuffs == null)
                    _chainedBuffs = GetDb<GameConfig>().GetBuffDatabaseList(chainedBuffs_id);
                return _chainedBuffs;
            }
    	    set 
            {
    	    	chainedBuffs_id = _GetListIds<BuffTemplate>(value, (o) => o.id);
                _chainedBuffs = value;
            }
        }
        [JsonIgnore] private BuffTemplate _buffOnSmashedObstacle;
        [JsonIgnore]
        public BuffTemplate buffOnSmashedObstacle
        {
    	    get 
            {
                // Re-resolves through GetBuffDatabaseById only when _IsPropertyDirty returns true
                // for the cache and the current id.
                if (_IsPropertyDirty(_buffOnSmashedObstacle, buffOnSmashedObstacle_id))
                    _buffOnSmashedObstacle = GetDb<GameConfig>().GetBuffDatabaseById(buffOnSmashedObstacle_id);
                return _buffOnSmashedObstacle;
            }
    	    set 
            {
    	    	// A null value clears the id to String.Empty, which Write omits under key 17.
    	    	buffOnSmashedObstacle_id = value == null ? String.Empty : value.id;
                _buffOnSmashedObstacle = value;
            }
        }
#endregion

#region Constructors
        public BuffTemplate() : base() { }
        public BuffTemplate(RakshaRoot root) : base(root) { }
#endregion

#region IO
        /// <summary>
        /// Bools are read with ReadBool, floats with ReadFloat, and the enum with ReadUint plus a
        /// cast. Keys outside 1 to 18 go to _input.Skip().
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    buffTime = _input.ReadFloat();
                    break;
                case 3:
                    throttleMultiplier = _input.ReadFloat();
                    break;
                case 4:
                    bottleExhause = _input.ReadBool();
                    break;
                case 5:
                    bigBottleExhaust = _input.ReadBool();
                    break;
                case 6:
                    isShield = _input.ReadBool();
                    break;
                case 7:
                    instantSpeedAdd = _input.ReadFloat();
                    break;
                case 8:
                    instantSpeedMultiply = _input.ReadFloat();
                    break;
                case 9:
                    accelerationMultiplier = _input.ReadFloat();
                    break;
                case 10:
                    decelerationMultiplier = _input.ReadFloat();
                    break;
                case 11:
                    chainedBuffs_id = _input.ReadStrings();
                    break;
                case 12:
                    steeringMultiplier = _input.ReadFloat();
                    break;
                case 13:
                    obscureScreen = _input.ReadBool();
                    break;
                case 14:
                    // A stored number with no matching TrackEntitySurfaceType member is still cast
                    // without error, as C# enum casts allow.
                    forceSurfaceType = (TrackEntitySurfaceType) _input.ReadUint();
                    break;
                case 15:
                    lockToSpline = _input.ReadBool();
                    break;
                case 16:
                    smashesObstacles = _input.ReadBool();
                    break;
                case 17:
                    buffOnSmashedObstacle_id = _input.ReadString();
                    break;
                case 18:
                    jumpOnApply = _input.ReadBool();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// The float checks are exact. A multiplier of 1.0000001f is written while 1f is not, and
        /// -0f compares equal to 0f, so it is omitted.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, id);
            if (buffTime != 0f)
            {
                _output.Write(2, buffTime);
            }
            if (throttleMultiplier != 0f)
            {
                _output.Write(3, throttleMultiplier);
            }
            if (bottleExhause)
            {
                _output.Write(4, bottleExhause);
            }
            if (bigBottleExhaust)
            {
                _output.Write(5, bigBottleExhaust);
            }
            if (isShield)
            {
                _output.Write(6, isShield);
            }
            if (instantSpeedAdd != 0f)
            {
                _output.Write(7, instantSpeedAdd);
            }
            if (instantSpeedMultiply != 1f)
            {
                _output.Write(8, instantSpeedMultiply);
            }
            if (accelerationMultiplier != 1f)
            {
                _output.Write(9, accelerationMultiplier);
            }
            if (decelerationMultiplier != 1f)
            {
                _output.Write(10, decelerationMultiplier);
            }
            // Written unconditionally, even when the array is empty.
            _output.Write(11, chainedBuffs_id);
            if (steeringMultiplier != 1f)
            {
                _output.Write(12, steeringMultiplier);
            }
            if (obscureScreen)
            {
                _output.Write(13, obscureScreen);
            }
            if (forceSurfaceType != TrackEntitySurfaceType.NA)
            {
                // Cast to uint to match the ReadUint used on input.
                _output.Write(14, (uint) forceSurfaceType);
            }
            if (lockToSpline)
            {
                _output.Write(15, lockToSpline);
            }
            if (smashesObstacles)
            {
                _output.Write(16, smashesObstacles);
            }
            if (!String.IsNullOrEmpty(buffOnSmashedObstacle_id))
            {
                _output.Write(17, buffOnSmashedObstacle_id);
            }
            if (jumpOnApply)
            {
                _output.Write(18, jumpOnApply);
            }
        }
#endregion
    }
}
