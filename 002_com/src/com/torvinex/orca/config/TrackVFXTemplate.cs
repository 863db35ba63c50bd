using System;
using JsonFx.Json;
using raksha;

namespace com.torvinex.orca.config
{
	/// <summary>
	/// Groups the surface effects and the effects triggered by track entities that belong to one
	/// track.
	/// </summary>
	public class TrackVFXTemplate : RakshaItem
	{
		public string			id						= String.Empty;							// holds the id for the template of the track vfx
		public TrackSurfaceVFXTemplate[]			trackSurfaceVFX		= new TrackSurfaceVFXTemplate[] {};		// Holds a reference to all the VFX linked to the track. Go over this list at scene load and then store all the unitys internal ids of the particle system with the correct id
		public TrackSurfaceEntityVFXTemplate[]		trackSurfaceEntityVFX	= new TrackSurfaceEntityVFXTemplate[] {};	// Holds all the VFX linked to the track that is triggered by the car entities on the track. 

		#region ctor
		public TrackVFXTemplate() {}

		public TrackVFXTemplate(RakshaRoot root) : base(root) {}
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
					// A key that is not present keeps the empty-array initializer, so readers
					// never see null after a load.
					trackSurfaceVFX = (TrackSurfaceVFXTemplate[])_input.ReadObjects(typeof(TrackSurfaceVFXTemplate));
				break;

				case 3:
					trackSurfaceEntityVFX = (TrackSurfaceEntityVFXTemplate[])_input.ReadObjects(typeof(TrackSurfaceEntityVFXTemplate));
				break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			_output.Write(1, id);

			// An empty array is still written. Only null is left out.
			if(this.trackSurfaceVFX != null) {
			_output.Write(2, this.trackSurfaceVFX);
			}

			if(this.trackSurfaceEntityVFX != null) {
			_output.Write(3, this.trackSurfaceEntityVFX);
			}
		}
		#endregion
	}
}
