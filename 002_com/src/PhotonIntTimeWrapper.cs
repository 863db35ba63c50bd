/// <summary>
/// Turns the wrapping int server time into a race clock that starts small and positive.
/// </summary>
public class PhotonIntTimeWrapper
{
    private int? offset;

    public PhotonIntTimeWrapper()
    {

    }

    /// <summary>
    /// Clears the offset so the next nonzero time picks a fresh one.
    /// </summary>
    public void Reset()
    {
        offset = null;
    }

    /// <summary>
    /// Photon returns a time stamp as an int which loops back to -(2^31) at the highest int value.
    /// This is enough room for the race,
    /// but we need to unwrap it back to 0 to avoid overflow exceptions in places that use the timestamp.
    /// This is a Photon design flaw.
    /// 
    /// By calling this method every time we get the time value, we work out the offset,
    /// so we can wrap back to 0 and don't suffer from the value going negative.
    /// </summary>
    public int Get(int photonServerTime)
    {
        if (!offset.HasValue)
        {
            // 0 is taken as not yet known; no offset is stored and the next call tries again.
            if (photonServerTime == 0)
            {

                Logger.WarnCh(LogChannels.Multiplayer, "Photon timestamp returned 0 on the first call, we are going to assume server time is not known yet.");
                return 0;
            } 
            else if (photonServerTime < 0)
            {
                // Shifts the first reading to 1, e.g. -500 gives offset 501, leaving about 2^31
                // ticks before overflow.
                offset = 1 - photonServerTime;
            } 
            else if (photonServerTime > 1073741823)
            {
                offset = 1 - photonServerTime;
            }
            else
            {
                offset = 0;
            }

            Logger.LogCh(LogChannels.Multiplayer, "PhotonIntTimeWrapper server time " + (photonServerTime + offset.Value) + ", offset = " + offset);
        }

        return photonServerTime + offset.Value;
    }
}
