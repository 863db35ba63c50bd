using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

using com.torvinex.sharedlang;
using com.torvinex.assets;

namespace com.torvinex.orca.config
{
	/// <summary>
	/// Full setup for one track: the scene, linked entity, effect and passive templates, music, lap
	/// and grid values, and optional colour grading curves.
	/// </summary>
	public class TrackTemplate : RakshaItem
	{
		public string				id							= String.Empty;							// holds the id for the template of the track
		public string				    sceneName					= String.Empty;				// holds the name for the scene for the end user
		[DefaultValue("")]	public string			name_id						= String.Empty;				// holds a reference to a translation for displaying to the end user
		[DefaultValue(false)]	public bool			reverseTrack								   ;        // should the track go thru backwards. Requires an update to the end of track sign being at the end of the track for the card to render.
		[DefaultValue("")]	public string			trackEntityList_id			= String.Empty;				
		private TrackEntityListTemplate				_trackEntityList;										// Holds a reference to all the track entities that the track contains, displayed by going thru the scene entities
        
		[DefaultValue("")]	public string			worldParticle_id			= String.Empty;				// holds a reference to a world particles we have placed in this scene. the cahce system adds to a cache and then wil pool it up when the scene is loaded. 
		[DefaultValue("")]	public string           trackVFX_id					= String.Empty;
		[DefaultValue("")]	public string			trackPassive_id				= String.Empty;				// holds the id of the track passive if this track has one
		private TrackVFXTemplate					_trackVFX;											// Holds the reference to the track VFX. The Track VFX will point to the SurfaceEntoty VFX and ProtoCar Hit VFX
		private TrackPassiveTemplate				_trackPassive;
		[DefaultValue("")]	public string			preRaceMusic				= String.Empty;              // holds the music file that should be played on this track before the race
		[DefaultValue("")]	public string			raceMusic					= String.Empty;              // holds the music file that should be played on this track during the race
		[DefaultValue("")]	public string			preRaceAnimationPrefab_id	= String.Empty;
		[DefaultValue("")]	public string			kartSelectBg_id				= String.Empty;			// holds the bg that will be shown in the garage for the player when player is trying to select a kart
		/// <summary>
		/// Must be true for the track to appear on the track selection screen.
		/// </summary>
		[DefaultValue(false)]	public bool			visible		= false;                                // should the track be shown in the track selection screen. This is a bit of eye candy. You can remove the track from user visiblity

        [DefaultValue(false)]	public bool		    proTrack	= false;                               // is this a pro track (requires special permission to access)

        // metaprogress data
        [DefaultValue(2)]		public int			numLaps        = 2;                             
        [DefaultValue(-2.5f)]	public float		gridLeft       = -2.5f;                               // where are the left karts positioned on the grid
        [DefaultValue(2.5f)]	public float		gridRight      = 2.5f;                                // where are the right karts positioned on the grid
        [DefaultValue(3.8f)]	public float		gridSpacing    = 3.8f;              	                  // what's the distance between the karts? (this is used because karts may not have the same model widths and we can do things about that)

        // Mobile/Platform performance controls.
        [DefaultValue(false)]	public bool			colourCorrection = false;
        [DefaultValue(null)]	public AnimationCurveTO red = null;										// The Red colour channel for the colour correction.
        [DefaultValue(null)]	public AnimationCurveTO green = null;									// The Green colour channel for the colour correction. 
        [DefaultValue(null)]	public AnimationCurveTO blue  = null;									// The Blue colour channel for the colour correction.

		#region ctor
		public TrackTemplate() {}

		public TrackTemplate(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		[JsonIgnore]
		public Translation						name					{get {return GetDb<LangConfig>().GetTranslationById(this.name_id);}}

		/// <summary>
		/// The linked templates below are cached and looked up again when the cached object no
		/// longer matches its id. Setting one also updates its id.
		/// </summary>
		[JsonIgnore]
		public TrackEntityListTemplate			trackEntityList {
			get {
				if(_IsPropertyDirty(_trackEntityList, trackEntityList_id)) {
					_trackEntityList = GetDb<GameConfig>().GetTrackEntityListDatabaseById(trackEntityList_id);
				}
				return _trackEntityList;
			}

			set {
				trackEntityList_id	= value == null ? String.Empty : value.id;
				_trackEntityList	= value;
			}
		}

		[JsonIgnore]
		public UnityAsset						worldParticle			{get {return GetDb<AssetsConfig>().GetAssetById(this.worldParticle_id);}}
        
		[JsonIgnore]
		public TrackVFXTemplate					trackVFX {
			get {
				if(_IsPropertyDirty(_trackVFX, trackVFX_id)) {
					_trackVFX = GetDb<GameConfig>().GetTrackVFXDatabaseById(trackVFX_id);
				}
				return _trackVFX;
			}

			set {
				trackVFX_id	= value == null ? String.Empty : value.id;
				_trackVFX	    = value;
			}
		}

		[JsonIgnore]
		public UnityAsset						preRaceAnimationPrefab	{get {return GetDb<AssetsConfig>().GetAssetById(this.preRaceAnimationPrefab_id);}}

        [JsonIgnore]
        public UnityAsset						kartSelectBg			{get {return GetDb<AssetsConfig>().GetAssetById(this.kartSelectBg_id);}}

		[JsonIgnore]
		public TrackPassiveTemplate				trackPassive {
			get {
				if(_IsPropertyDirty(_trackPassive, trackPassive_id)) {
					_trackPassive = GetDb<GameConfig>().GetTrackPassiveById(trackPassive_id);
				}
				return _trackPassive;
			}

			set {
				trackPassive_id				= value == null ? String.Empty : value.id; 
				_trackPassive				= value;
			}
		}
		#endregion
		#region Item implementation
		protected override void			ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					id = _input.ReadString();
				break;

				case 2:
					sceneName = _input.ReadString();
				break;

				case 3:
					name_id = _input.ReadString();
				break;

				case 4:
					trackEntityList_id = _input.ReadString();
				break;

				case 5:
					worldParticle_id = _input.ReadString();
				break;

				case 6:
					trackVFX_id = _input.ReadString();
				break;

				case 7:
					preRaceMusic = _input.ReadString();
				break;

				case 8:
					raceMusic = _input.ReadString();
				break;

				case 9:
					preRaceAnimationPrefab_id = _input.ReadString();
				break;

				case 10:
					kartSelectBg_id = _input.ReadString();
				break;

				case 11:
					reverseTrack = _input.ReadBool();
				break;

				case 12:
					trackPassive_id = _input.ReadString();
				break;

				case 13:
					visible = _input.ReadBool();
				break;

				case 14:
					proTrack = _input.ReadBool();
				break;

				case 15:
					numLaps = _input.ReadInt();
				break;

				case 16:
					gridLeft = _input.ReadFloat();
				break;

				case 17:
					gridRight = _input.ReadFloat();
				break;

				case 18:
					gridSpacing = _input.ReadFloat();
				break;

				case 19:
					colourCorrection = _input.ReadBool();
				break;

				case 20:
					red = (AnimationCurveTO)_input.ReadObject(typeof(AnimationCurveTO)); 	
				break;

				case 21:
					green = (AnimationCurveTO)_input.ReadObject(typeof(AnimationCurveTO));  	
				break;

				case 22:
					blue = (AnimationCurveTO)_input.ReadObject(typeof(AnimationCurveTO)); 			
				break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			_output.Write(1, id);
			// sceneName is always written, even when empty.
			_output.Write(2, sceneName);

			if(!String.IsNullOrEmpty(name_id)) {
			_output.Write(3, name_id);
			}

			if(!String.IsNullOrEmpty(trackEntityList_id)) {
			_output.Write(4, trackEntityList_id);
			}

			if(!String.IsNullOrEmpty(worldParticle_id)) {
			_output.Write(5, worldParticle_id);
			}

			if(!String.IsNullOrEmpty(trackVFX_id)) {
			_output.Write(6, trackVFX_id);
			}

			if(!String.IsNullOrEmpty(preRaceMusic)) {
			_output.Write(7, preRaceMusic);
			}

			if(!String.IsNullOrEmpty(raceMusic)) {
			_output.Write(8, raceMusic);
			}

			if(!String.IsNullOrEmpty(preRaceAnimationPrefab_id)) {
			_output.Write(9, preRaceAnimationPrefab_id);
			}

			if(!String.IsNullOrEmpty(kartSelectBg_id)) {
			_output.Write(10, kartSelectBg_id);
			}

			if(this.reverseTrack != false) {
			_output.Write(11, this.reverseTrack);
			}

			if(!String.IsNullOrEmpty(this.trackPassive_id)) {
			_output.Write(12, this.trackPassive_id);
			}

			if(this.visible != false) {
			_output.Write(13, this.visible);
			}

			if(this.proTrack != false) {
			_output.Write(14, this.proTrack);
			}

			// Non-zero defaults are compared against the same literals as the initializers and the
			// DefaultValue attributes. All three must change together or values will be lost on a
			// round trip. For example, with numLaps 2, key 15 is left out and reads back as 2.
			if(this.numLaps != 2) {
			_output.Write(15, this.numLaps);
			}

			if(this.gridLeft != -2.5f) {
			_output.Write(16, this.gridLeft);
			}

			if(this.gridRight != 2.5f) {
			_output.Write(17, this.gridRight);
			}

			// Floats are compared exactly, so 3.8f is left out only when it is bit-for-bit equal
			// to the literal.
			if(this.gridSpacing != 3.8f) {
			_output.Write(18, this.gridSpacing);
			}

			if(this.colourCorrection != false) {
			_output.Write(19, this.colourCorrection);
			}

			// Each colour curve is written separately, so any of them may be missing. A missing
			// curve reads back as null.
			if (this.red != null) { 	
				_output.Write(20, this.red);  
			}

			if (this.green != null) { 	
				_output.Write(21, this.green);
			}

			if (this.blue != null) {  		
				_output.Write(22, this.blue);
			}
		}
		#endregion
	}
}
