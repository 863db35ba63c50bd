using System;
using System.Collections.Generic;
using com.torvinex.apelink;

namespace Assets.Scripts.apetesso
{
	/// <summary>
	/// The game's automation commands, registered with the test link when it loads the module.
	/// </summary>
	public class ApetessoModule : IApeLinkModule
	{
		public void Load(Action<IApeLinkCommand> registerCommand)
		{
			registerCommand(new ApetessoButtonClick());
			registerCommand(new ApetessoFinishRace());
		}

		public IEnumerable<ApeLinkViewDescriptor> GetViews()
		{
			return new ApeLinkViewDescriptor[0];
		}
	}
}
