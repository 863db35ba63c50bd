/*
 * Maps one track entity surface type to a left/right VFX template, stored under an id. ReadKey
 * fills the fields from numbered protocol keys, and Write emits them back.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.orca.config
{
	public class TrackSurfaceEntityVFXTemplate : RakshaItem
	{
		public string			id									= String.Empty;							// holds the id for the template of the effect for a weapon
		[DefaultValue(TrackEntitySurfaceType.NA)]	
				public TrackEntitySurfaceType surfaceType			= TrackEntitySurfaceType.NA;			// holds the surface type for this template (Heavy etc)
		[DefaultValue(null)] 	public KartLeftRightVFXTemplate VFX	= null;

		#region ctor
		public TrackSurfaceEntityVFXTemplate() {}

		public TrackSurfaceEntityVFXTemplate(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		#endregion
		#region Item implementation
		protected override void			ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					id = _input.ReadString();
				break;

				case 2:
					// The surface type travels as an unsigned number and is cast back to the enum.
					surfaceType = (TrackEntitySurfaceType)_input.ReadUint();
				break;

				case 3:
					// The nested VFX is read as a whole object of the given type.
					VFX = (KartLeftRightVFXTemplate)_input.ReadObject(typeof(KartLeftRightVFXTemplate));
				break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			_output.Write(1, id);

			// NA is the default, so it is left out, and a record read without key 2 stays NA.
			if(this.surfaceType != TrackEntitySurfaceType.NA) {
			_output.Write(2, (uint)surfaceType);
			}

			if(this.VFX != null) {
			_output.Write(3, this.VFX);
			}
		}
		#endregion
	}
}
