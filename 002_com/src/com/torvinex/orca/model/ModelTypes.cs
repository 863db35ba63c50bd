/*
 * Competitor, challenge difficulty, race and stat kinds for the game model.
 */
namespace com.torvinex.orca.model
{
    public enum CompetitorType
    {
        NA = 0,
        localPlayer = 1,
        remotePlayer = 2,
        ai = 3,
        simulatedRemotePlayer = 4,
        ghostReplay = 5
    }

    public enum DailyChallengeDifficulty
    {
        /// <summary>
        /// Easy is 0 and NA is 3, so an unset DailyChallengeDifficulty reads as Easy, not NA,
        /// unlike the other enums here.
        /// </summary>
        Easy = 0,
        Medium = 1,
        Hard = 2,
        NA = 3
    }

    public enum RaceType
    {
        NA = 0,
        Arena = 1,
        Party = 2,
        DailyChallenge = 3,
        Tutorial = 4,
        MapNode = 5
    }

    public enum StatId
    {
        NA = 0,
        Wins = 1,
        Points = 2
    }
}
