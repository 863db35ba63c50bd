/*
 * Records one competitor's finishing position, power and competitor type, and writes every field
 * on each call to Write.
 */
using raksha;

namespace com.torvinex.orca.model
{
	public class RaceResultTO : ProtoItem
	{
		public string clide = string.Empty;

		public int position;

		public int power;

		public CompetitorType competitorType;

		#region ProtoItem Implementation

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 1:
				this.clide = _input.ReadString();
				break;
			case 2:
				this.position = _input.ReadInt();
				break;
			case 3:
				this.power = _input.ReadInt();
				break;
			case 4:
				// The enum is written as an unsigned integer. The cast back does not check its
				// range, so an undefined number is kept unchanged.
				this.competitorType = (CompetitorType)_input.ReadUint();
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.clide);
			_output.Write(2u, this.position);
			_output.Write(3u, this.power);
			_output.Write(4u, (uint)this.competitorType);
		}

		#endregion ProtoItem Implementation
	}
}
