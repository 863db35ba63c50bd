/*
 * Holds an optional player profile under key 1 and a list of Resource values under key 2. Write
 * sends each one only when it is not null.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class RequestHeader : ProtoItem
	{
		[DefaultValue(null)] public UserProfileTO lockStepPlayerValidation;
		/// <summary>
		/// Starts as an empty array, so a missing key 2 never leaves it null.
		/// </summary>
		public Resource[] lockStepResourcesValidation = new Resource[0];

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				lockStepPlayerValidation = (UserProfileTO) _input.ReadObject (typeof(UserProfileTO));
				break;
			case 2:
				// Key 2 is read in packed form to match WritePacked in Write. Changing one side
				// alone breaks the pairing.
				lockStepResourcesValidation = (Resource[]) _input.ReadPackedObjects (typeof(Resource));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			if (lockStepPlayerValidation != null) {
				_output.Write (1, lockStepPlayerValidation, true);
			}
			if (lockStepResourcesValidation != null) {
				_output.WritePacked (2, lockStepResourcesValidation);
			}
		}
	}
}
