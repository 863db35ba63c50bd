/*
 * Command with ID "ApetessoFinishRace" that logs the given position, asks WorldView.Current to
 * finish the race with the player at that position, and then always reports success.
 */
using System;

using jallanor.messages;
using com.torvinex.orca;

public class ApetessoFinishRace : com.torvinex.apelink.ApeLinkCommand<TalmeniaFinishRaceInput, TalmeniaFinishRaceResult>
{
    public override string GetID()
    {
        return "ApetessoFinishRace";
    }

    protected override void Execute(TalmeniaFinishRaceInput parameters, Action<TalmeniaFinishRaceResult> onResponse)
    {
        Logger.DebugCh("Apetesso", "Finishing race", parameters.position);
        WorldView.Current.DebugFinishRaceWithPlayerPosition(parameters.position);
        onResponse(new TalmeniaFinishRaceResult() { success = true });
    }
}
