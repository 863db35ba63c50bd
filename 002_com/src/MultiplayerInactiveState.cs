public class MultiplayerInactiveState : MultiplayerState
{
    #region MultiplayerState

    public override void TransitionFrom(MultiplayerState previousState)
    {
        base.TransitionFrom(previousState);

        if (UserMultiplayer != null)
        {
            UserMultiplayer.State = PlayerMultiplayer.PlayerState.Unknown;
        }

        if (Protocol != null)
        {
            Protocol.Disconnect();
        }
    }

	/// <summary>
	/// Returns false so no disconnect error dialog is shown from this state.
	/// </summary>
	public override bool OnDisconnected(int errorCode)
	{
		// Do nothing. Silence the message. We don't know why we are disconnecting. The user probably requested it.
		return false;
	}
	
    #endregion
}
