/*
 * Carries race tuning values: jump and fall-off timings, camera and kart lerp rates, weapon
 * distances and the podium cutoff. ReadKey assigns one field per numbered key and skips any other
 * key. Write emits a field only when it differs from the literal in its field initializer, so each
 * compared literal in Write must match its initializer and DefaultValue. If they drift apart, a
 * value equal to the new default is dropped on write and then read back as the old one.
 */
using com.torvinex.sharedlang;
using com.torvinex.assets;
using System.ComponentModel;

namespace com.torvinex.orca.config
{
	public class GameplayConfig : raksha.RakshaItem
	{
		public GameplayConfig()
		{
		}

		public GameplayConfig(raksha.RakshaRoot root) : base(root)
		{
		}

		/// <summary>
		/// Each case returns at once, so only one field is set per call, and a repeated key
		/// overwrites the earlier value.
		/// </summary>
		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch (_key) {
			case 1:
				this.timeUntilWeaponUsable = _input.ReadFloat();
				return;
			case 2:
				// The whole array comes from a single key; it replaces the default empty array
				// rather than adding to it.
				this.trackSurfaceLookups = (TrackSurfaceLookup[])_input.ReadObjects(typeof(TrackSurfaceLookup));
				return;
			case 3:
				this.smallJumpDecelStart = _input.ReadFloat();
				return;
			case 4:
				this.smallJumpDecelValueBase = _input.ReadFloat();
				return;
			case 5:
				this.smallJumpAccelForce = _input.ReadFloat();
				return;
			case 6:
				this.smallJumpForceApplyTimeSeconds = _input.ReadFloat();
				return;
			case 7:
				this.cameraTargetLerpYNormal = _input.ReadFloat();
				return;
			case 8:
				this.cameraTargetLerpYSmallJump = _input.ReadFloat();
				return;
			case 9:
				this.fallOffTimeLoss = _input.ReadFloat();
				return;
			case 10:
				this.fallOffMinTime = _input.ReadFloat();
				return;
			case 11:
				this.respawningTime = _input.ReadFloat();
				return;
			case 12:
				this.fallOffDelay = _input.ReadFloat();
				return;
			case 13:
				this.fallOffDropSpeed = _input.ReadFloat();
				return;
			case 14:
				this.fallOffDecel = _input.ReadFloat();
				return;
			case 15:
				// A nested object, read as one whole object under key 15.
				this.kartOrientationBySmallJumpTime = (AnimationCurveTO)_input.ReadObject(typeof(AnimationCurveTO));
				return;
			case 16:
				this.smallJumpEndReturnDuration = _input.ReadFloat();
				return;
			case 17:
				this.cameraTargetLerpChangeSpeed = _input.ReadFloat();
				return;
			case 18:
				this.kartOrientationLerpNormal = _input.ReadFloat();
				return;
			case 19:
				this.kartAngleLerp = _input.ReadFloat();
				return;
			case 20:
				this.wpnPos7Dist = _input.ReadFloat();
				return;
			case 21:
				this.wpnPos8Dist = _input.ReadFloat();
				return;
			case 22:
				this.othersRaceCountdownRandomDirSpeed = _input.ReadFloat();
				return;
			case 23:
				this.kartLerpVert = _input.ReadFloat();
				return;
			case 24:
				this.kartLerpFwd = _input.ReadFloat();
				return;
			case 25:
				this.kartLerpRgt = _input.ReadFloat();
				return;
			case 26:
				this.sessionGoalPositionConsideredPodium = _input.ReadInt();
				return;
			default:
				// Any unlisted key is consumed and dropped, so newer data with extra keys still
				// loads.
				_input.Skip();
				return;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			// The comparisons are exact float equality. For example, smallJumpDecelStart at -9.8f
			// is skipped, but -9.7f is written under key 3.
			if (this.timeUntilWeaponUsable != 0f) {
				_output.Write(1u, this.timeUntilWeaponUsable);
			}
			// The default empty array is not null, so it is written. A field set to null is
			// omitted and reads back as an empty array from the initializer.
			if (this.trackSurfaceLookups != null) {
				_output.Write(2u, this.trackSurfaceLookups);
			}
			// The default here is negative, unlike the other floats, so 0f is not the skip value
			// for this field.
			if (this.smallJumpDecelStart != -9.8f) {
				_output.Write(3u, this.smallJumpDecelStart);
			}
			if (this.smallJumpDecelValueBase != 15f) {
				_output.Write(4u, this.smallJumpDecelValueBase);
			}
			if (this.smallJumpAccelForce != 75f) {
				_output.Write(5u, this.smallJumpAccelForce);
			}
			if (this.smallJumpForceApplyTimeSeconds != 0.25f) {
				_output.Write(6u, this.smallJumpForceApplyTimeSeconds);
			}
			if (this.cameraTargetLerpYNormal != 0.01f) {
				_output.Write(7u, this.cameraTargetLerpYNormal);
			}
			if (this.cameraTargetLerpYSmallJump != 2f) {
				_output.Write(8u, this.cameraTargetLerpYSmallJump);
			}
			if (this.fallOffTimeLoss != 1f) {
				_output.Write(9u, this.fallOffTimeLoss);
			}
			if (this.fallOffMinTime != 0.5f) {
				_output.Write(10u, this.fallOffMinTime);
			}
			if (this.respawningTime != 1f) {
				_output.Write(11u, this.respawningTime);
			}
			if (this.fallOffDelay != 0.2f) {
				_output.Write(12u, this.fallOffDelay);
			}
			if (this.fallOffDropSpeed != 30f) {
				_output.Write(13u, this.fallOffDropSpeed);
			}
			if (this.fallOffDecel != 10f) {
				_output.Write(14u, this.fallOffDecel);
			}
			if (this.kartOrientationBySmallJumpTime != null) {
				// Written only when present, so a missing curve stays null after reading.
				_output.Write(15u, this.kartOrientationBySmallJumpTime, true);
			}
			if (this.smallJumpEndReturnDuration != 40f) {
				_output.Write(16u, this.smallJumpEndReturnDuration);
			}
			if (this.cameraTargetLerpChangeSpeed != 2f) {
				_output.Write(17u, this.cameraTargetLerpChangeSpeed);
			}
			if (this.kartOrientationLerpNormal != 25f) {
				_output.Write(18u, this.kartOrientationLerpNormal);
			}
			if (this.kartAngleLerp != 18f) {
				_output.Write(19u, this.kartAngleLerp);
			}
			if (this.wpnPos7Dist != 200f) {
				_output.Write(20u, this.wpnPos7Dist);
			}
			if (this.wpnPos8Dist != 300f) {
				_output.Write(21u, this.wpnPos8Dist);
			}
			if (this.othersRaceCountdownRandomDirSpeed != 300f) {
				_output.Write(22u, this.othersRaceCountdownRandomDirSpeed);
			}
			if (this.kartLerpVert != 1f) {
				_output.Write(23u, this.kartLerpVert);
			}
			if (this.kartLerpFwd != 1f) {
				_output.Write(24u, this.kartLerpFwd);
			}
			if (this.kartLerpRgt != 1f) {
				_output.Write(25u, this.kartLerpRgt);
			}
			// Three is the integer default. Any other position, including 0, is written under key
			// 26.
			if (this.sessionGoalPositionConsideredPodium != 3) {
				_output.Write(26u, this.sessionGoalPositionConsideredPodium);
			}
		}

		[DefaultValue(0f)]
		public float timeUntilWeaponUsable;

		/// <summary>
		/// Starts empty rather than null, so readers can iterate it without a null check.
		/// </summary>
		public TrackSurfaceLookup[] trackSurfaceLookups = new TrackSurfaceLookup[0];

		[DefaultValue(-9.8f)]
		public float smallJumpDecelStart = -9.8f;

		[DefaultValue(15f)]
		public float smallJumpDecelValueBase = 15f;

		[DefaultValue(75f)]
		public float smallJumpAccelForce = 75f;

		[DefaultValue(0.25f)]
		public float smallJumpForceApplyTimeSeconds = 0.25f;

		[DefaultValue(0.01f)]
		public float cameraTargetLerpYNormal = 0.01f;

		[DefaultValue(2f)]
		public float cameraTargetLerpYSmallJump = 2f;

		[DefaultValue(1f)]
		public float fallOffTimeLoss = 1f;

		[DefaultValue(0.5f)]
		public float fallOffMinTime = 0.5f;

		[DefaultValue(1f)]
		public float respawningTime = 1f;

		[DefaultValue(0.2f)]
		public float fallOffDelay = 0.2f;

		[DefaultValue(30f)]
		public float fallOffDropSpeed = 30f;

		[DefaultValue(10f)]
		public float fallOffDecel = 10f;

		/// <summary>
		/// The only field whose default is null, so it must be checked for null before use.
		/// </summary>
		[DefaultValue(null)]
		public AnimationCurveTO kartOrientationBySmallJumpTime;

		[DefaultValue(40f)]
		public float smallJumpEndReturnDuration = 40f;

		[DefaultValue(2f)]
		public float cameraTargetLerpChangeSpeed = 2f;

		[DefaultValue(25f)]
		public float kartOrientationLerpNormal = 25f;

		[DefaultValue(18f)]
		public float kartAngleLerp = 18f;

		[DefaultValue(200f)]
		public float wpnPos7Dist = 200f;

		[DefaultValue(300f)]
		public float wpnPos8Dist = 300f;

		[DefaultValue(300f)]
		public float othersRaceCountdownRandomDirSpeed = 300f;

		[DefaultValue(1f)]
		public float kartLerpVert = 1f;

		[DefaultValue(1f)]
		public float kartLerpFwd = 1f;

		[DefaultValue(1f)]
		public float kartLerpRgt = 1f;

		/// <summary>
		/// Kept in step with the literal 3 used in Write.
		/// </summary>
		[DefaultValue(3)]
		public int sessionGoalPositionConsideredPodium = 3;
	}
}
