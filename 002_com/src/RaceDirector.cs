/// <summary>
/// Ends the race once the player asks to quit it (quitRace, set by the race HUD): a race not yet
/// over becomes PlayerQuit, then the world's race-ended event is raised.
/// </summary>
public class RaceDirector : KartWorldComponent
{
    public bool quitRace;

    public override void Tick(float deltaTime)
    {
        if (!quitRace || World.HasRaceEnded)
        {
            return;
        }
        if (World.State != KartWorldState.AllPlayersFinished)
        {
            World.SetState(KartWorldState.PlayerQuit);
        }
        World.EndRace();
    }
}
