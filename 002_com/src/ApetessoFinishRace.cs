using System;

using jallanor.messages;

public class ApetessoFinishRace : com.torvinex.apelink.ApeLinkCommand<ApetessoFinishRaceInput, ApetessoFinishRaceResult>
{
    public override string GetID()
    {
        return "ApetessoFinishRace";
    }

    /// <summary>
    /// Always reports success once the debug finish call returns; it does not check that a race is
    /// running, and WorldView.Current must be set or this throws.
    /// </summary>
    protected override void Execute(ApetessoFinishRaceInput parameters, Action<ApetessoFinishRaceResult> onResponse)
    {
        Logger.DebugCh("Apetesso", "Finishing race", parameters.position);
        WorldView.Current.DebugFinishRaceWithPlayerPosition(parameters.position);
        onResponse(new ApetessoFinishRaceResult() { success = true });
    }
}
