/// <summary>
/// Byte-backed authentication kinds; None sits at 255, apart from the sequential 0 to 2.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    None = 255,
}
