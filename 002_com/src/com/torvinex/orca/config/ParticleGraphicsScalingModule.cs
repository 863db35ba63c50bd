/*
 * Carries a single integer, particleRayCastBudget, under key 1 of the raksha keyed stream. On read
 * it skips any other key, and on write it emits the value only when it is non-zero.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.orca.config
{
	public class ParticleGraphicsScalingModule : RakshaItem
	{
		[System.ComponentModel.DefaultValue(0)]
		public Int32 particleRayCastBudget;

		// Creates a new item.
		public ParticleGraphicsScalingModule()
		{
		}
		public ParticleGraphicsScalingModule(RakshaRoot root) : base(root) {
		}
		override protected void ReadKey(Int32 _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
				{
					particleRayCastBudget = _input.ReadInt();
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
		/// A zero budget writes nothing. Because the field starts at zero, reading that empty
		/// output into a new item gives zero again.
		/// </summary>
		override public void Write(ProtoOutput _output)
		{
			if (particleRayCastBudget != 0)
			{
				_output.Write(1u, particleRayCastBudget);
			}
		}

	} // ParticleGraphicsScalingModule
} // com.torvinex.orca.config
