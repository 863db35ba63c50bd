/// <summary>
/// Values shared by the race views and controllers.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Layer of karts, held weapons and spawned effects: the first user layer.
    /// </summary>
    public const int MidLayer = 8;

    /// <summary>
    /// View event animation trigger that spins the kart round in code instead of an animator.
    /// </summary>
    public const string SPIN_ANIM_TRIGGER = "Spin";

    /// <summary>
    /// Seconds between kart syncs: 8 a second.
    /// </summary>
    public const float KART_SYNC_INTERVAL = 1f / 8f;
}
