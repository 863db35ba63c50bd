namespace com.torvinex.orca.config
{
	using System.ComponentModel;
	using JsonFx.Json;
	using raksha;
	using com.torvinex.orca;
	using com.torvinex.sharedlang;
	using com.torvinex.assets;

	/// <summary>
	/// Only keys whose value differs from the default are written, so every field initializer must
	/// equal both its DefaultValue and the value that Write compares against. If they drift apart,
	/// a field left at its default will read back with a different value.
	/// </summary>
	public class TutorialSettings : RakshaItem 
	{
		/// <summary>
		/// 0 is the CLR default for float, so no initializer is needed. Write compares against 0.0f
		/// to match.
		/// </summary>
		[DefaultValue(0.0f)]
		public float noInputPauseTimer;

		[DefaultValue(false)]
		public bool goStraightToLoadoutOnFirstRace;

		/// <summary>
		/// An empty array, not null, is what a reader gets when key 1 is absent.
		/// </summary>
		public TutorialRace[] tutorialRaces = new TutorialRace[0];

		[DefaultValue(2)]
		public int numForceUpgrades = 2;

		[DefaultValue(5)]
		public int numMapNodesForTutorial = 5;

		public TutorialRace[] tutorialRacesV2 = new TutorialRace[0];

		[DefaultValue(0.5f)]
		public float boostPadTutorialSteerAmount = 0.5f;

		[DefaultValue(0.25f)]
		public float boostPadTutorialInputDelayTime = 0.25f;

		[DefaultValue(2.0f)]
		public float weaponBoxTutorialWaitTime = 2f;

		[DefaultValue(2.0f)]
		public float weaponBoxTutorialDuration = 2f;

		[DefaultValue(0.6f)]
		public float aiDistanceSlowMultiplier = 0.6f;

		[DefaultValue(1.2f)]
		public float aiDistanceFastMultiplier = 1.2f;

		[DefaultValue(1.2f)]
		public float aiDistanceFastCap = 1.2f;

		[DefaultValue(30.0f)]
		public float boostPadTutorialFirstDistance = 30f;

		[DefaultValue(100.0f)]
		public float boostPadTutorialSecondDistance = 100f;

		/// <summary>
		/// Both constructors leave the initializers in place, and ReadKey overwrites only the keys
		/// present in the input.
		/// </summary>
		public TutorialSettings() : base() { }
		public TutorialSettings(RakshaRoot root) : base(root) { }

		/// <summary>
		/// Each key maps to one field for good. Reusing a key number or changing its type would
		/// misread older data. Unknown keys, including 6, which this switch does not handle, fall
		/// to Skip so the rest of the record still loads.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{		
			// inline at 1 _dataVersion 3
				case 1:		this.tutorialRaces = (TutorialRace[])_input.ReadObjects(typeof(TutorialRace));
					break;
			// inline at 2 added _dataVersion 6
				case 2:		this.noInputPauseTimer = _input.ReadFloat();
					break;
			// inline at 3 added _dataVersion 20
				case 3:		this.numForceUpgrades = _input.ReadInt();
					break;
			// inline at 4 added _dataVersion 21
				case 4:		this.numMapNodesForTutorial = _input.ReadInt();
					break;
			// inline at 5 added _dataVersion 35
				case 5:		this.tutorialRacesV2 = (TutorialRace[])_input.ReadObjects(typeof(TutorialRace));
					break;
			// inline at 7 added _dataVersion 40
				case 7:		this.boostPadTutorialSteerAmount = _input.ReadFloat();
					break;
			// inline at 8 added _dataVersion 40
				case 8:		this.boostPadTutorialInputDelayTime = _input.ReadFloat();
					break;
			// inline at 9 added _dataVersion 40
				case 9:		this.weaponBoxTutorialWaitTime = _input.ReadFloat();
					break;
			// inline at 10 added _dataVersion 40
				case 10:	this.weaponBoxTutorialDuration = _input.ReadFloat();
					break;
			// inline at 11 added _dataVersion 41
				case 11:	this.goStraightToLoadoutOnFirstRace = _input.ReadBool();
					break;
			// inline at 12 added _dataVersion 67
				case 12:	this.aiDistanceSlowMultiplier = _input.ReadFloat();
					break;
			// inline at 13 added _dataVersion 67
				case 13:	this.aiDistanceFastMultiplier = _input.ReadFloat();
					break;
			// inline at 14 added _dataVersion 67
				case 14:	this.aiDistanceFastCap = _input.ReadFloat();
					break;
			// inline at 15 added _dataVersion 67
				case 15:	this.boostPadTutorialFirstDistance = _input.ReadFloat();
					break;
			// inline at 16 added _dataVersion 67
				case 16:	this.boostPadTutorialSecondDistance = _input.ReadFloat();
					break;
			// end generated
				default:	_input.Skip(); break;
			}
		}

		/// <summary>
		/// Keys are written in ascending order. Each default compared here must match the field
		/// initializer and the DefaultValue attribute.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{			// inline at 1 _dataVersion 3
			// A non-null array is written even when it is empty. Only null is omitted, and null
			// then reads back as the empty initializer.
			if(this.tutorialRaces != null)
			{
				_output.Write(1,(ProtoItem[])this.tutorialRaces);
			}
			if(this.noInputPauseTimer != 0.0f)
			{
				// inline at 2, added 6
				_output.Write(2,this.noInputPauseTimer);
			}
			if(this.numForceUpgrades != 2)
			{
				// inline at 3, added 20
				_output.Write(3,this.numForceUpgrades);
			}
			if(this.numMapNodesForTutorial != 5)
			{
				// inline at 4, added 21
				_output.Write(4,this.numMapNodesForTutorial);
			}
			if(this.tutorialRacesV2 != null)
			{
				// inline at 5, added 35
				_output.Write(5,(ProtoItem[])this.tutorialRacesV2);
			}
			// This is an exact float comparison. The literal matches the initializer, so an
			// unchanged value is skipped, but any computed value near 0.5 is still written.
			if(this.boostPadTutorialSteerAmount != 0.5f)
			{
				// inline at 7, added 40
				_output.Write(7,this.boostPadTutorialSteerAmount);
			}
			if(this.boostPadTutorialInputDelayTime != 0.25f)
			{
				// inline at 8, added 40
				_output.Write(8,this.boostPadTutorialInputDelayTime);
			}
			if(this.weaponBoxTutorialWaitTime != 2.0f)
			{
				// inline at 9, added 40
				_output.Write(9,this.weaponBoxTutorialWaitTime);
			}
			if(this.weaponBoxTutorialDuration != 2.0f)
			{
				// inline at 10, added 40
				_output.Write(10,this.weaponBoxTutorialDuration);
			}
			// False is the bool default, so only true is written.
			if(this.goStraightToLoadoutOnFirstRace != false)
			{
				// inline at 11, added 41
				_output.Write(11,this.goStraightToLoadoutOnFirstRace);
			}
			if(this.aiDistanceSlowMultiplier != 0.6f)
			{
				// inline at 12, added 67
				_output.Write(12,this.aiDistanceSlowMultiplier);
			}
			if(this.aiDistanceFastMultiplier != 1.2f)
			{
				// inline at 13, added 67
				_output.Write(13,this.aiDistanceFastMultiplier);
			}
			if(this.aiDistanceFastCap != 1.2f)
			{
				// inline at 14, added 67
				_output.Write(14,this.aiDistanceFastCap);
			}
			if(this.boostPadTutorialFirstDistance != 30.0f)
			{
				// inline at 15, added 67
				_output.Write(15,this.boostPadTutorialFirstDistance);
			}
			if(this.boostPadTutorialSecondDistance != 100.0f)
			{
				// inline at 16, added 67
				_output.Write(16,this.boostPadTutorialSecondDistance);
			}		
		}
	}
}
