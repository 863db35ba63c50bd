/*
 * Stores a flat record of handling tuning values: float parameters, two flags, many
 * AnimationCurveTO curves, and three references to other config records. The references are kept
 * as ids and turned into objects through GameConfig only when their properties are read. ReadKey
 * assigns one field for each numbered key in the input. Write emits id and then only the fields
 * that differ from their DefaultValue, so a default round-trips by being absent. The properties
 * for the referenced records cache what they resolve, and each setter updates both the id and the
 * cached object together.
 */
namespace com.torvinex.orca.config
{
    public class HandlingTemplate : raksha.RakshaItem
    {
        /// <summary>
        /// Key 1 is written on every call to Write, whatever its value.
        /// </summary>
        public string id = string.Empty; // 1

        [System.ComponentModel.DefaultValue(0.0f)]
        public float minSpeed; // 2

        [System.ComponentModel.DefaultValue(0.0f)]
        public float maxSpeed; // 3

        [System.ComponentModel.DefaultValue(0.0f)]
        public float acceleration; // 4

        /// <summary>
        /// No field uses key 5. Keys 5, 7, 14, 18, 19 and 31 through 34 have no case in ReadKey and
        /// fall through to Skip.
        /// </summary>
        [System.ComponentModel.DefaultValue(0.0f)]
        public float fwdAssistStrength; // 6

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftFwdAssistStrength; // 8

        [System.ComponentModel.DefaultValue(0.0f)]
        public float ensureForwardThreshold; // 9

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftStartSteerThreshold; // 10

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftThrottleThreshold; // 11

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftEndSteerThreshold; // 12

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftEndTimeThreshold; // 13

        [System.ComponentModel.DefaultValue(0.0f)]
        public float wallDeceleration; // 15

        [System.ComponentModel.DefaultValue(0.0f)]
        public float rubberBandFactor; // 16

        [System.ComponentModel.DefaultValue(0.0f)]
        public float rubberBandCap; // 17

        [System.ComponentModel.DefaultValue(0.0f)]
        public float offTrackSpeed; // 20

        /// <summary>
        /// Curve fields start as null and stay null unless their key appears in the input. Code
        /// that reads them has to expect null.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO accelBySpeed; // 21

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO decelBySpeed; // 22

        [System.ComponentModel.DefaultValue(0.0f)]
        public float deceleration; // 23

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO fwdAssistByDistFromCentre; // 24

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO fwdAssistByDistFromEdge; // 25

        [System.ComponentModel.DefaultValue(0.0f)]
        public float cntrAssistLookAhead; // 26

        [System.ComponentModel.DefaultValue(0.0f)]
        public float cntrAssistStrength; // 27

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftCntrAssistStrength; // 28

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO cntrAssistByDistFromCentre; // 29

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO cntrAssistByDistFromEdge; // 30

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO steerRateCurve; // 35

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO driftSteerRateCurve; // 36

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO steeringWheelRate; // 37

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO driftSteeringWheelRate; // 38

        [System.ComponentModel.DefaultValue(false)]
        public bool driftBreaksBoost; // 39

        /// <summary>
        /// This caches the object resolved from defaultPassive_id. On the wire, key 40 carries only
        /// the id string, never this object.
        /// </summary>
        private KartPassiveTemplate _defaultPassive; // 40

        [System.ComponentModel.DefaultValue(0.0f)]
        public float edgeBounceStrength; // 41

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftSpeedMultiplier; // 42

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftAccelMultiplier; // 43

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO rubberBandCurve; // 44

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO assistMultiplierByAngle; // 45

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO cntrAssistMultiplierByAngle; // 46

        [System.ComponentModel.DefaultValue(0.0f)]
        public float assistAngleMultiplierLookAhead; // 47

        [System.ComponentModel.DefaultValue(0.0f)]
        public float assistAngleMultiplierSteerRange; // 48

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO addRubberBand; // 49

        /// <summary>
        /// This caches the object resolved from buffOnHitWall_id. Key 50 on the wire carries only
        /// the id.
        /// </summary>
        private BuffTemplate _buffOnHitWall; // 50

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO steerSpeedLoss; // 51

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftSpeedAdd; // 52

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO overdriveDragCurve; // 53

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO rubberBandToCarAheadMult; // 54

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO rubberBandToCarAheadAdd; // 55

        /// <summary>
        /// This caches the array resolved from startLineEffects_id, which is the field key 56
        /// actually carries.
        /// </summary>
        private StartLineBuffTemplate[] _startLineEffects; // 56

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO cntrAssistByDistFromOfftrackEdge; // 57

        [System.ComponentModel.DefaultValue(false)]
        public bool offroadCancelsDrift; // 58

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO buttonHeldSteeringDuration; // 59

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO speedSensitivity; // 60

        [System.ComponentModel.DefaultValue(null)]
        public AnimationCurveTO steeringDecay; // 61

        [System.ComponentModel.DefaultValue(0.0f)]
        public float inputDecayRate; // 62

        [System.ComponentModel.DefaultValue(0.0f)]
        public float driftDecayPause; // 63

        /// <summary>
        /// This is the stored form of defaultPassive. An empty string means no reference, and Write
        /// omits it.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        public string defaultPassive_id = string.Empty; // 40

        [System.ComponentModel.DefaultValue("")]
        public string buffOnHitWall_id = string.Empty; // 50

        /// <summary>
        /// It starts as an empty array rather than null. Write emits key 56 on every call, whatever
        /// the array's length.
        /// </summary>
        public string[] startLineEffects_id = new string[0]; // 56

        public HandlingTemplate() {}
        public HandlingTemplate( raksha.RakshaRoot root ) : base(root) {}

        
        /// <summary>
        /// JsonIgnore keeps the resolved object out of JSON output, so only defaultPassive_id
        /// represents the reference there.
        /// </summary>
        [JsonFx.Json.JsonIgnore]
        public KartPassiveTemplate defaultPassive 
        {
            get
            {
                // The passive is looked up through GameConfig only when _IsPropertyDirty flags the
                // cached object against the current id. Otherwise the cached object is returned
                // unchanged.
                if( _IsPropertyDirty( _defaultPassive, defaultPassive_id ) )
                { 
                    _defaultPassive = GetDb<GameConfig>().GetKartPassiveById( defaultPassive_id );
                }
                return _defaultPassive;
            }
        
            set
            {
                // Assigning null clears the id to empty, which Write then leaves out. A non-null
                // value stores its own id, so the id and the cached object agree.
                defaultPassive_id = (value == null ? string.Empty : value.id);
                _defaultPassive = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public BuffTemplate buffOnHitWall 
        {
            get
            {
                // This follows the same check-then-resolve pattern as defaultPassive, using
                // GetBuffDatabaseById with buffOnHitWall_id.
                if( _IsPropertyDirty( _buffOnHitWall, buffOnHitWall_id ) )
                { 
                    _buffOnHitWall = GetDb<GameConfig>().GetBuffDatabaseById( buffOnHitWall_id );
                }
                return _buffOnHitWall;
            }
        
            set
            {
                // Assigning null here empties buffOnHitWall_id, so key 50 drops out of the next
                // Write.
                buffOnHitWall_id = (value == null ? string.Empty : value.id);
                _buffOnHitWall = value;
            }
        }

        [JsonFx.Json.JsonIgnore]
        public StartLineBuffTemplate[] startLineEffects 
        {
            get
            {
                // Only a null cache triggers the lookup, and there is no comparison against the
                // ids. After the first resolved read, assigning startLineEffects_id directly
                // (ReadKey does this for key 56) leaves the cached array as it was. Use the setter
                // to change both together. If the lookup returns null, the next read tries again.
                if( _startLineEffects == null )
                    _startLineEffects = GetDb<GameConfig>().GetStartLineBuffsList( startLineEffects_id );
                return _startLineEffects;
            }
        
            set
            {
                // The id array is rebuilt from the assigned array with _GetListIds, taking each
                // element's id, and the assigned array itself becomes the cache.
                startLineEffects_id = _GetListIds( value, o => o.id );
                _startLineEffects = value;
            }
        }

        /// <summary>
        /// This is called once for each key in the input, and later keys overwrite earlier ones. If
        /// a record contains only key 1, every float stays 0, every bool false and every curve
        /// null.
        /// </summary>
        protected override void ReadKey( int _key, raksha.ProtoInput _input )
        {
            switch( _key )
            {
                case 1: id = _input.ReadString(); break;
                // Float keys are read with ReadFloat, and Write emits them through the float
                // overload. The two must stay paired for each key.
                case 2: minSpeed = _input.ReadFloat(); break;
                case 3: maxSpeed = _input.ReadFloat(); break;
                case 4: acceleration = _input.ReadFloat(); break;
                case 6: fwdAssistStrength = _input.ReadFloat(); break;
                case 8: driftFwdAssistStrength = _input.ReadFloat(); break;
                case 9: ensureForwardThreshold = _input.ReadFloat(); break;
                case 10: driftStartSteerThreshold = _input.ReadFloat(); break;
                case 11: driftThrottleThreshold = _input.ReadFloat(); break;
                case 12: driftEndSteerThreshold = _input.ReadFloat(); break;
                case 13: driftEndTimeThreshold = _input.ReadFloat(); break;
                case 15: wallDeceleration = _input.ReadFloat(); break;
                case 16: rubberBandFactor = _input.ReadFloat(); break;
                case 17: rubberBandCap = _input.ReadFloat(); break;
                case 20: offTrackSpeed = _input.ReadFloat(); break;
                // Curves are read as nested objects. The type passed to ReadObject must match the
                // cast, or the assignment throws.
                case 21: accelBySpeed = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 22: decelBySpeed = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 23: deceleration = _input.ReadFloat(); break;
                case 24: fwdAssistByDistFromCentre = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 25: fwdAssistByDistFromEdge = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 26: cntrAssistLookAhead = _input.ReadFloat(); break;
                case 27: cntrAssistStrength = _input.ReadFloat(); break;
                case 28: driftCntrAssistStrength = _input.ReadFloat(); break;
                case 29: cntrAssistByDistFromCentre = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 30: cntrAssistByDistFromEdge = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 35: steerRateCurve = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 36: driftSteerRateCurve = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 37: steeringWheelRate = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 38: driftSteeringWheelRate = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 39: driftBreaksBoost = _input.ReadBool(); break;
                // Keys 40, 50 and 56 set only the id fields and leave the cached objects alone.
                // Resolution is left to the property getters.
                case 40: defaultPassive_id = _input.ReadString(); break;
                case 41: edgeBounceStrength = _input.ReadFloat(); break;
                case 42: driftSpeedMultiplier = _input.ReadFloat(); break;
                case 43: driftAccelMultiplier = _input.ReadFloat(); break;
                case 44: rubberBandCurve = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 45: assistMultiplierByAngle = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 46: cntrAssistMultiplierByAngle = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 47: assistAngleMultiplierLookAhead = _input.ReadFloat(); break;
                case 48: assistAngleMultiplierSteerRange = _input.ReadFloat(); break;
                case 49: addRubberBand = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 50: buffOnHitWall_id = _input.ReadString(); break;
                case 51: steerSpeedLoss = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 52: driftSpeedAdd = _input.ReadFloat(); break;
                case 53: overdriveDragCurve = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 54: rubberBandToCarAheadMult = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 55: rubberBandToCarAheadAdd = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                // ReadStrings replaces the whole id array; it is not appended to the existing one.
                case 56: startLineEffects_id = _input.ReadStrings(); break;
                case 57: cntrAssistByDistFromOfftrackEdge = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 58: offroadCancelsDrift = _input.ReadBool(); break;
                case 59: buttonHeldSteeringDuration = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 60: speedSensitivity = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 61: steeringDecay = (AnimationCurveTO)_input.ReadObject( typeof(AnimationCurveTO) ); break;
                case 62: inputDecayRate = _input.ReadFloat(); break;
                case 63: driftDecayPause = _input.ReadFloat(); break;
                // Every unlisted key, including the gaps in the numbering, is skipped.
                default: _input.Skip(); break;
            }
        }

        /// <summary>
        /// Write emits key 1 unconditionally, then each remaining field only when it differs from
        /// its default, in ascending key order. Keys 23 and 56 interleave with the curves,
        /// following their numbers.
        /// </summary>
        public override void Write( raksha.ProtoOutput _output )
        {
            _output.Write( 1, id );
            // Floats are compared with != 0.0f, so -0.0f counts as zero and is dropped, and it
            // reads back as 0. NaN compares unequal to zero, so it is written.
            if( minSpeed != 0.0f ) _output.Write( 2, minSpeed );
            if( maxSpeed != 0.0f ) _output.Write( 3, maxSpeed );
            if( acceleration != 0.0f ) _output.Write( 4, acceleration );
            if( fwdAssistStrength != 0.0f ) _output.Write( 6, fwdAssistStrength );
            if( driftFwdAssistStrength != 0.0f ) _output.Write( 8, driftFwdAssistStrength );
            if( ensureForwardThreshold != 0.0f ) _output.Write( 9, ensureForwardThreshold );
            if( driftStartSteerThreshold != 0.0f ) _output.Write( 10, driftStartSteerThreshold );
            if( driftThrottleThreshold != 0.0f ) _output.Write( 11, driftThrottleThreshold );
            if( driftEndSteerThreshold != 0.0f ) _output.Write( 12, driftEndSteerThreshold );
            if( driftEndTimeThreshold != 0.0f ) _output.Write( 13, driftEndTimeThreshold );
            if( wallDeceleration != 0.0f ) _output.Write( 15, wallDeceleration );
            if( rubberBandFactor != 0.0f ) _output.Write( 16, rubberBandFactor );
            if( rubberBandCap != 0.0f ) _output.Write( 17, rubberBandCap );
            if( offTrackSpeed != 0.0f ) _output.Write( 20, offTrackSpeed );
            // A curve is written only when it is non-null. Absence reads back as the field's null
            // default.
            if ( accelBySpeed != null ) _output.Write( 21, accelBySpeed, true );
            if ( decelBySpeed != null ) _output.Write( 22, decelBySpeed, true );
            if( deceleration != 0.0f ) _output.Write( 23, deceleration );
            if ( fwdAssistByDistFromCentre != null ) _output.Write( 24, fwdAssistByDistFromCentre, true );
            if ( fwdAssistByDistFromEdge != null ) _output.Write( 25, fwdAssistByDistFromEdge, true );
            if( cntrAssistLookAhead != 0.0f ) _output.Write( 26, cntrAssistLookAhead );
            if( cntrAssistStrength != 0.0f ) _output.Write( 27, cntrAssistStrength );
            if( driftCntrAssistStrength != 0.0f ) _output.Write( 28, driftCntrAssistStrength );
            if ( cntrAssistByDistFromCentre != null ) _output.Write( 29, cntrAssistByDistFromCentre, true );
            if ( cntrAssistByDistFromEdge != null ) _output.Write( 30, cntrAssistByDistFromEdge, true );
            if ( steerRateCurve != null ) _output.Write( 35, steerRateCurve, true );
            if ( driftSteerRateCurve != null ) _output.Write( 36, driftSteerRateCurve, true );
            if ( steeringWheelRate != null ) _output.Write( 37, steeringWheelRate, true );
            if ( driftSteeringWheelRate != null ) _output.Write( 38, driftSteeringWheelRate, true );
            // A bool is written only when true. False is the default, so leaving it out reads back
            // as false.
            if( driftBreaksBoost ) _output.Write( 39, driftBreaksBoost );
            // An id is written only when it is non-empty, which matches DefaultValue(""). The
            // resolved object itself is never written.
            if( !string.IsNullOrEmpty( defaultPassive_id ) ) _output.Write( 40, defaultPassive_id );
            if( edgeBounceStrength != 0.0f ) _output.Write( 41, edgeBounceStrength );
            if( driftSpeedMultiplier != 0.0f ) _output.Write( 42, driftSpeedMultiplier );
            if( driftAccelMultiplier != 0.0f ) _output.Write( 43, driftAccelMultiplier );
            if ( rubberBandCurve != null ) _output.Write( 44, rubberBandCurve, true );
            if ( assistMultiplierByAngle != null ) _output.Write( 45, assistMultiplierByAngle, true );
            if ( cntrAssistMultiplierByAngle != null ) _output.Write( 46, cntrAssistMultiplierByAngle, true );
            if( assistAngleMultiplierLookAhead != 0.0f ) _output.Write( 47, assistAngleMultiplierLookAhead );
            if( assistAngleMultiplierSteerRange != 0.0f ) _output.Write( 48, assistAngleMultiplierSteerRange );
            if ( addRubberBand != null ) _output.Write( 49, addRubberBand, true );
            if( !string.IsNullOrEmpty( buffOnHitWall_id ) ) _output.Write( 50, buffOnHitWall_id );
            if ( steerSpeedLoss != null ) _output.Write( 51, steerSpeedLoss, true );
            if( driftSpeedAdd != 0.0f ) _output.Write( 52, driftSpeedAdd );
            if ( overdriveDragCurve != null ) _output.Write( 53, overdriveDragCurve, true );
            if ( rubberBandToCarAheadMult != null ) _output.Write( 54, rubberBandToCarAheadMult, true );
            if ( rubberBandToCarAheadAdd != null ) _output.Write( 55, rubberBandToCarAheadAdd, true );
            // Key 56 has no guard, unlike keys 40 and 50. The id array goes out on every call,
            // including when it is empty.
            _output.Write( 56, startLineEffects_id );
            if ( cntrAssistByDistFromOfftrackEdge != null ) _output.Write( 57, cntrAssistByDistFromOfftrackEdge, true );
            if( offroadCancelsDrift ) _output.Write( 58, offroadCancelsDrift );
            if ( buttonHeldSteeringDuration != null ) _output.Write( 59, buttonHeldSteeringDuration, true );
            if ( speedSensitivity != null ) _output.Write( 60, speedSensitivity, true );
            if ( steeringDecay != null ) _output.Write( 61, steeringDecay, true );
            if( inputDecayRate != 0.0f ) _output.Write( 62, inputDecayRate );
            // The last key written is 63, the highest key ReadKey recognises.
            if( driftDecayPause != 0.0f ) _output.Write( 63, driftDecayPause );
        }
    }
} // namespace com.torvinex.orca.config
