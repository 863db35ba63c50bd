/// <summary>
/// Objects with a per-tick Update step and a Dispose step, both driven by an owner.
/// </summary>
public interface ISessionManaged
{
    void Update();
    void Dispose();
}
