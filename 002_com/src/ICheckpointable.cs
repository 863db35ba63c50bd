/// <summary>
/// The checkpoint is written by SaveToCheckpoint and read back by RestoreFromCheckpoint.
/// </summary>
public interface ICheckpointable
{
    /// <summary>
    /// Records the current state of the checkpoint into the
    /// provided checkpoint data structure - `checkpoint`. 
    /// </summary>
    /// <param name="checkpoint">The Checkpoint object into which the current object's state gets written</param>
    void SaveToCheckpoint( KartCheckpoint checkpoint );

    /// Deserializes the checkpoint into the current object.
    void RestoreFromCheckpoint( KartCheckpoint checkpoint );
}
