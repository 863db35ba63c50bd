/*
 * Pairs a clide with a list of StatTO entries for serialization.
 */
using raksha;
using System.ComponentModel;
namespace com.torvinex.orca.model
{
	public class PlayerStatsTO : ProtoItem
	{
		[DefaultValue("")]
		public string clide = string.Empty;

		public StatTO[] stats = new StatTO[0];

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.clide = _input.ReadString();
				break;
			case 2:
				// Key 2 is read with ReadObjects and written with the non-packed Write overload,
				// unlike the packed arrays in other classes. Change both sides together.
				this.stats = ((StatTO[])_input.ReadObjects(typeof(StatTO)));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(this.clide))
				_output.Write(1u, this.clide);
			if(this.stats != null)
				_output.Write(2u, this.stats);
		}

		#endregion ProtoItem Implementation
	}
}
