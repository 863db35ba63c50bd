// Stand-in for PUN classic's CloudRegionCode enum (this file came with the game's sources).
/// <summary>
/// The numeric values are not in declaration order: au is 5 and none is 4.
/// </summary>
public enum CloudRegionCode
{
	eu = 0,
	us = 1,
	asia = 2,
	jp = 3,
    au = 5,
    none = 4
}
