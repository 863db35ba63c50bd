/*
 * Bit flags for cloud regions; each is a distinct power of two, so eu|jp is 9.
 */
using System;

[Flags]
public enum CloudRegionFlag
{
	eu = 1,
	us = 2,
	asia = 4,
	jp = 8,
    au = 16
}
