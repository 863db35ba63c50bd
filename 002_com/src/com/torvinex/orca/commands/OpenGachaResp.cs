/*
 * Returns the rewards of a gacha opening as an array of RewardTO under key 1.
 */
using raksha;
using com.torvinex.orca.model;
using com.torvinex.orca.config;

namespace com.torvinex.orca.commands
{
	public class OpenGachaResp : ProtoItem
	{
		/// <summary>
		/// Starts empty, so a message without key 1 leaves an empty array rather than null.
		/// </summary>
		public RewardTO[] rewards = new RewardTO[0];

		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:
				rewards = (RewardTO[]) _input.ReadObjects (typeof(RewardTO));
				break;
			default:
				_input.Skip();
				break;
			}
		}

		public override void Write (ProtoOutput _output)
		{
			if (rewards != null) {
				_output.Write (1, rewards);
			}
		}
	}
}
