/// <summary>
/// Ordered from least to most output.
/// </summary>
public enum PhotonLogLevel
{
	ErrorsOnly = 0,
	Informational = 1,
	Full = 2
};
