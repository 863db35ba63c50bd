/*
 * Holds two geometry quality settings, an LOD bias and a blend weight count. Each is written only
 * when it differs from its default, 0f and Four, so an absent key reads back as that default.
 */
using System.ComponentModel;

namespace com.torvinex.orca.config
{
	public class GeometryGraphicsScalingModule : raksha.RakshaItem
	{
		public GeometryGraphicsScalingModule()
		{
		}

		public GeometryGraphicsScalingModule(raksha.RakshaRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch (_key) {
			case 1:
				this.lodBias = _input.ReadFloat();
				return;
			case 2:
				// Read as a uint and cast to the enum without a range check.
				this.blendWeights = (BlendWeightCount)((int)_input.ReadUint());
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public override void Write(raksha.ProtoOutput _output)
		{
			if (this.lodBias != 0f) {
				_output.Write(1u, this.lodBias);
			}
			// Four matches both the initializer and DefaultValue, so any other count, including
			// zero, is written.
			if (this.blendWeights != BlendWeightCount.Four) {
				_output.Write(2u, (uint)this.blendWeights);
			}
		}

		[DefaultValue(0f)]
		public float lodBias;

		[DefaultValue(BlendWeightCount.Four)]
		public BlendWeightCount blendWeights = BlendWeightCount.Four;
	}
}
