/*
 * Ties a surface tag name to a surface type enum value, read from and written to numbered protocol
 * fields.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.orca.config
{
	public class TrackSurfaceLookup : RakshaItem
	{
		[DefaultValue("")]	public string			trackSurfaceId					= String.Empty;		// holds the surface tag name
		[DefaultValue(TrackEntitySurfaceType.NA)]	public TrackEntitySurfaceType surfaceType	= TrackEntitySurfaceType.NA;	// Holds what surface does this tag represent	

		#region ctor
		public TrackSurfaceLookup() {}

		public TrackSurfaceLookup(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		#endregion
		#region Item implementation
		protected override void			ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					trackSurfaceId = _input.ReadString();
				break;

				case 2:
					// Read as an unsigned number and cast to the enum; a value with no named
					// member is kept as it is.
					surfaceType = (TrackEntitySurfaceType)_input.ReadUint();
				break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			// Both fields are optional: with an empty tag and an NA type nothing is written, and
			// reading that back leaves both defaults.
			if(!String.IsNullOrEmpty(trackSurfaceId)) {
			_output.Write(1, trackSurfaceId);
			}

			if(this.surfaceType != TrackEntitySurfaceType.NA){
			_output.Write(2, (uint)surfaceType);
			}
		}
		#endregion
	}
}
