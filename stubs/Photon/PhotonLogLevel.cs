// Stand-in for PUN classic's PhotonLogLevel enum (this file came with the game's sources).
/// <summary>
/// Ordered from least to most output.
/// </summary>
public enum PhotonLogLevel
{
	ErrorsOnly = 0,
	Informational = 1,
	Full = 2
};
