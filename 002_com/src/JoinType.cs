/// <summary>
/// Ways to enter a game: create one, join a given or random game, or join-or-create.
/// </summary>
enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
    JoinOrCreateOnDemand
}
