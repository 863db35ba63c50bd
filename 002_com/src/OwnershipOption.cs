/// <summary>
/// Whether object ownership stays fixed, can be taken over, or must be requested.
/// </summary>
public enum OwnershipOption
{
	Fixed,
	Takeover,
	Request
}
