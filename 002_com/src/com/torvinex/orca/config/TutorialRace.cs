using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

using com.torvinex.sharedlang;

namespace com.torvinex.orca.config
{
	/// <summary>
	/// Scripted setup for one tutorial race: the track, the AI opponents and their weapons, which
	/// UI parts are shown, and which rewards are held back.
	/// </summary>
	public class TutorialRace : RakshaItem
	{
		[DefaultValue(0)]		public int			numOpponents								                ;		// the number of kart that will be racing
		[DefaultValue("")]		public string		track_id					= String.Empty					;
		private					TrackTemplate		_track														;
		[DefaultValue(0)]		public int			elo											                ;			// the AI's "Elo" for this race (used as a multiplier for AI speed)
		/// <summary>
		/// Weapon template ids used by the AI, in order, going back to the start after the last
		/// one.
		/// </summary>
		public string[]			scriptedWeapons_id			= new string[] {};			// the weaponTemplates the AI should use in order (cycling at the end)
		private WeaponTemplate[]					_scriptedWeapons;									// the cache of the AI weapons
		public AnimationCurveTO[]	aiDistances					= new AnimationCurveTO[] {};	// placeholder for the AI distances. controlled by script for doing race over time experimenting with AI.
		[DefaultValue(null)]
		public AnimationCurveTO		raceTimeToElo				= null;			// curve for mapping race time to elo
        [DefaultValue(false)]   public bool			showUIPositionIndicator						                ;
        [DefaultValue(false)]   public bool			showUIWeaponBox								                ;
        [DefaultValue(false)]   public bool			showUIKartsPositionsBar						                ;
        [DefaultValue(false)]   public bool         showPreRaceLineupCamera						                ;
        [DefaultValue(false)]   public bool         autoLoadIntoNextTutorialRace				                ;                                // on race complete, should we go straight into the next tutorial race
        [DefaultValue(false)]   public bool         showBoostPadTutorial						                ;
        [DefaultValue(false)]   public bool         showWeaponBoxTutorial						                ;
		[DefaultValue(false)]	public bool			heavyTutorialPauseEnabled					                ;		// if this is set pressing heavy will pause the game, then the next heavy will play
		[DefaultValue("")]		public string		loadOutCustomMessage_id     = String.Empty	                ;		// Displayed on loadout if not empty
		[DefaultValue(false)]	public bool			showJustPositionOnRaceResults				                ;
		[DefaultValue("")]		public string		raceResultsCustomMessage_id = String.Empty	                ;		// Displayed on raceresults if not empty
		[DefaultValue(false)]	public bool			suppressSoftCurrencyReward					                ;		// if set, no soft currency will be rewarded for this race
		[DefaultValue(false)]	public bool			suppressHonorReward							                ;		// if set, no honor will be rewarded for this race
		[DefaultValue(false)]	public bool			raceResultsShowMetaProgress					                ;		// if set, shows player's standing in the current  meta progression event (if any) on the race results screen

		#region ctor
		public TutorialRace() {}

		public TutorialRace(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		[JsonIgnore]
		public TrackTemplate	track {
			get {
				// The track is looked up again whenever the cache no longer matches track_id.
				if(_IsPropertyDirty(_track, track_id)) {
					_track = GetDb<GameConfig>().GetTrackDatabaseById(track_id);
				}
				return _track;
			}

			set {
				track_id = value == null ? String.Empty : value.id;
				_track	    = value;
			}
		}

		[JsonIgnore]
		public WeaponTemplate[]		scriptedWeapons {
			get {
				// The weapon list is cached once and goes stale if scriptedWeapons_id is changed
				// directly. Use the setter instead.
				if(_scriptedWeapons == null) {
					_scriptedWeapons = GetDb<GameConfig>().GetWeaponDatabaseList(scriptedWeapons_id);
				}
				return _scriptedWeapons;
			}

			set {
				// The setter rebuilds the id list from the given templates, so the ids and the
				// cache stay consistent.
				this.scriptedWeapons_id	= _GetListIds<WeaponTemplate>(value, o => o.id);
				_scriptedWeapons			= value;
			}
		}

		[JsonIgnore]
		public Translation			loadOutCustomMessage								{get {return GetDb<LangConfig>().GetTranslationById(this.loadOutCustomMessage_id);}}

		[JsonIgnore]
		public Translation			raceResultsCustomMessage							{get {return GetDb<LangConfig>().GetTranslationById(this.raceResultsCustomMessage_id);}}
		#endregion
		#region Item implementation
		protected override void		ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					numOpponents = _input.ReadInt();
				break;

				case 2:
					track_id = _input.ReadString();
				break;

				case 3:
					elo = _input.ReadInt();
				break;

				case 4:
					scriptedWeapons_id = _input.ReadStrings();
				break;

				case 5:
					aiDistances = (AnimationCurveTO[])_input.ReadObjects(typeof(AnimationCurveTO)); 
				break;

				case 6:
					raceTimeToElo = (AnimationCurveTO)_input.ReadObject(typeof(AnimationCurveTO));	
				break;

				case 7:
					showUIPositionIndicator = _input.ReadBool();
				break;

				case 8:
					showUIWeaponBox = _input.ReadBool();
				break;

				case 9:
					showUIKartsPositionsBar = _input.ReadBool();
				break;

				case 10:
					showPreRaceLineupCamera = _input.ReadBool();
				break;

				case 11:
					autoLoadIntoNextTutorialRace = _input.ReadBool();
				break;

				case 12:
					showBoostPadTutorial = _input.ReadBool();
				break;

				case 13:
					showWeaponBoxTutorial = _input.ReadBool();
				break;
				
				case 14:
					heavyTutorialPauseEnabled = _input.ReadBool();
				break;

				case 15:
					loadOutCustomMessage_id = _input.ReadString();
				break;

				case 16:
					showJustPositionOnRaceResults = _input.ReadBool();
				break;

				case 17:
					raceResultsCustomMessage_id = _input.ReadString();
				break;

				case 18:
					suppressSoftCurrencyReward = _input.ReadBool();
				break;

				case 19:
					suppressHonorReward = _input.ReadBool();
				break;

				case 20:
					raceResultsShowMetaProgress = _input.ReadBool();
				break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void	Write(ProtoOutput _output) {
			// Unlike the track records, this record has no id key. Key 1 is numOpponents and is
			// left out when it is 0.
			if(this.numOpponents != 0) {
			_output.Write(1, this.numOpponents);
			}

			if(!String.IsNullOrEmpty(this.track_id)) {
			_output.Write(2, this.track_id);
			}

			if(this.elo != 0) {
			_output.Write(3, this.elo);
			}

			// The weapon id list is always written, even when empty.
			_output.Write(4, this.scriptedWeapons_id);

			// aiDistances is written even when empty. Only null is left out.
			if(this.aiDistances != null) {
			_output.Write(5, this.aiDistances);
			}

			if (this.raceTimeToElo != null) {
				_output.Write(6, this.raceTimeToElo);
			}

			// Every flag defaults to false and is written only when true, so a missing key turns
			// the feature off.
			if(this.showUIPositionIndicator != false) {
			_output.Write(7, this.showUIPositionIndicator);
			}

			if(this.showUIWeaponBox != false) {
			_output.Write(8, this.showUIWeaponBox);
			}

			if(this.showUIKartsPositionsBar != false) {
			_output.Write(9, this.showUIKartsPositionsBar);
			}

			if(this.showPreRaceLineupCamera != false) {
			_output.Write(10, this.showPreRaceLineupCamera);
			}

			if(this.autoLoadIntoNextTutorialRace != false) {
			_output.Write(11, this.autoLoadIntoNextTutorialRace);
			}

			if(this.showBoostPadTutorial != false) {
			_output.Write(12, this.showBoostPadTutorial);
			}

			if(this.showWeaponBoxTutorial != false) {
			_output.Write(13, this.showWeaponBoxTutorial);
			}

			if(this.heavyTutorialPauseEnabled != false) {
			_output.Write(14, this.heavyTutorialPauseEnabled);
			}

			if(!String.IsNullOrEmpty(this.loadOutCustomMessage_id)) {
			_output.Write(15, this.loadOutCustomMessage_id);
			}

			if(this.showJustPositionOnRaceResults != false) {
			_output.Write(16, this.showJustPositionOnRaceResults);
			}

			if(!String.IsNullOrEmpty(this.raceResultsCustomMessage_id)) {
			_output.Write(17, this.raceResultsCustomMessage_id);
			}

			if(this.suppressSoftCurrencyReward != false) {
			_output.Write(18, this.suppressSoftCurrencyReward);
			}

			if(this.suppressHonorReward != false) {
			_output.Write(19, this.suppressHonorReward);
			}

			if(this.raceResultsShowMetaProgress != false) {
			_output.Write(20, this.raceResultsShowMetaProgress);
			}
		}
		#endregion
	}
}
