using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.orca.config
{
	/// <summary>
	/// Race-count window that decides when a tutorial race is offered.
	/// </summary>
	public class TutorialRaceRequirement : RakshaItem
	{
		/// <summary>
		/// 0 is the default and is not written, so an unset bound and a bound of 0 cannot be told
		/// apart once stored.
		/// </summary>
		[DefaultValue(0)]	public int			racesCompletedAtLeast								;        // After how many RACES should we show this. Empty means endless. (applies to boss race only)
		[DefaultValue(0)]	public int			racesCompletedAtMost								;        // After how many RACES should we stop showing this. 0 for endless race. (applies to boss race only)

		#region ctor
		public TutorialRaceRequirement() {}

		public TutorialRaceRequirement(RakshaRoot root) : base(root) {}
		#endregion
		#region properties
		#endregion
		#region Item implementation
		protected override void			ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1:
					racesCompletedAtLeast = _input.ReadInt();
				break;

				case 2:
					racesCompletedAtMost = _input.ReadInt();
				break;

				default:
					_input.Skip();
				break;
			}
		}

		public override void			Write(ProtoOutput _output) {
			// Both bounds are left out when they are 0, so a record with both at 0 writes no keys.
			if(this.racesCompletedAtLeast != 0) {
			_output.Write(1, this.racesCompletedAtLeast);
			}

			if(this.racesCompletedAtMost != 0) {
			_output.Write(2, this.racesCompletedAtMost);
			}
		}
		#endregion
	}
}
