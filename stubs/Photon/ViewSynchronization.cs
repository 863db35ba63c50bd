// Stand-in for PUN classic's ViewSynchronization enum (this file came with the game's sources).
/// <summary>
/// How a view's state is sent.
/// </summary>
public enum ViewSynchronization
{
	Off,
	ReliableDeltaCompressed,
	Unreliable,
	UnreliableOnChange
}
