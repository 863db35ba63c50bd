/*
 * Pairs a surface type, kept as a free string rather than an enum, with a left/right VFX template
 * under an id. ReadKey and Write convert it to and from numbered protocol fields.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.orca.config
{
	public class TrackSurfaceVFXTemplate : RakshaItem
	{
		public string			id									= String.Empty;							// holds the id for the template of the effect for a weapon
		[DefaultValue("")]	public string type							= String.Empty;							// holds the surface type for this template (Heavy etc)
		[DefaultValue(null)] 	public KartLeftRightVFXTemplate VFX	= null;

		#region ctor
		public TrackSurfaceVFXTemplate() {}

		public TrackSurfaceVFXTemplate(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		#endregion
		#region Item implementation
		/// <summary>
		/// Keys not listed here are skipped.
		/// </summary>
		protected override void			ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					id = _input.ReadString();
				break;

				case 2:
					type = _input.ReadString();
				break;

				case 3:
					VFX = (KartLeftRightVFXTemplate)_input.ReadObject(typeof(KartLeftRightVFXTemplate));
				break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			// The id is always written, but type and VFX only when set, so their defaults come
			// back on read.
			_output.Write(1, id);

			if(!String.IsNullOrEmpty(type)) {
			_output.Write(2, type);
			}

			if(this.VFX != null) {
			_output.Write(3, this.VFX);
			}
		}
		#endregion
	}
}
