/*
 * Represents one requirement node. It holds a resolve type and optional typed sub-requirements for
 * tutorial race, session goal, currency, arena, map node and feature flag. Under key 50 it can
 * hold another GenericRequirement, so requirements form a chain of any depth. ReadKey and Write
 * use matching key numbers, and only non-default fields are written.
 */
using System.ComponentModel;

namespace com.torvinex.orca.config
{
	public class GenericRequirement : raksha.RakshaItem
	{
		public GenericRequirement()
		{
		}

		public GenericRequirement(raksha.RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch (_key) {
			case 1:
				// The enum travels as a uint and is cast through int, so an unknown number still
				// becomes an enum value rather than failing here.
				this.resolveType = (RequirementResolveType)((int)_input.ReadUint());
				return;
			case 2:
				this.tutorialRaceRequirement = (TutorialRaceRequirement)_input.ReadObject(typeof(TutorialRaceRequirement));
				return;
			case 3:
				this.sessionGoalRequirement = (SessionGoalRequirement)_input.ReadObject(typeof(SessionGoalRequirement));
				return;
			case 4:
				this.currencyRequirement = (CurrencyRequirement)_input.ReadObject(typeof(CurrencyRequirement));
				return;
			case 5:
				this.arenaRequirement = (ArenaRequirement)_input.ReadObject(typeof(ArenaRequirement));
				return;
			case 6:
				this.mapNodeRequirement = (MapNodeRequirement)_input.ReadObject(typeof(MapNodeRequirement));
				return;
			case 7:
				this.featureFlagRequirement = (FeatureFlagRequirement)_input.ReadObject(typeof(FeatureFlagRequirement));
				return;
			case 50:
				// Recursion: the nested requirement is read by this same ReadKey.
				this.subRequirement = (GenericRequirement)_input.ReadObject(typeof(GenericRequirement));
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			// Any is the default and is left out, so an absent key 1 reads back as Any.
			if (this.resolveType != RequirementResolveType.Any) {
				_output.Write(1u, (uint)this.resolveType);
			}
			// Each sub-requirement is optional and is written only when set. Several can be set
			// together on one node.
			if (this.tutorialRaceRequirement != null) {
				_output.Write(2u, this.tutorialRaceRequirement, true);
			}
			if (this.sessionGoalRequirement != null) {
				_output.Write(3u, this.sessionGoalRequirement, true);
			}
			if (this.currencyRequirement != null) {
				_output.Write(4u, this.currencyRequirement, true);
			}
			if (this.arenaRequirement != null) {
				_output.Write(5u, this.arenaRequirement, true);
			}
			if (this.mapNodeRequirement != null) {
				_output.Write(6u, this.mapNodeRequirement, true);
			}
			if (this.featureFlagRequirement != null) {
				_output.Write(7u, this.featureFlagRequirement, true);
			}
			if (this.subRequirement != null) {
				// Nested nodes are written the same way, so the whole chain is serialized in one
				// pass.
				_output.Write(50u, this.subRequirement, true);
			}
		}

		[DefaultValue(RequirementResolveType.Any)]
		public RequirementResolveType resolveType;

		[DefaultValue(null)]
		public TutorialRaceRequirement tutorialRaceRequirement;

		[DefaultValue(null)]
		public SessionGoalRequirement sessionGoalRequirement;

		[DefaultValue(null)]
		public CurrencyRequirement currencyRequirement;

		[DefaultValue(null)]
		public ArenaRequirement arenaRequirement;

		[DefaultValue(null)]
		public MapNodeRequirement mapNodeRequirement;

		[DefaultValue(null)]
		public FeatureFlagRequirement featureFlagRequirement;

		[DefaultValue(null)]
		public GenericRequirement subRequirement;
	}
}
