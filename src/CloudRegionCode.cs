using System;

[Flags]
public enum CloudRegionFlag
{
	eu = 1,
	us = 2,
	asia = 4,
	jp = 8,
	au = 0x10
}

public enum CloudRegionCode
{
	eu = 0,
	us = 1,
	asia = 2,
	jp = 3,
	/// <summary>
	/// au is 5 and none is 4, so values do not follow declaration order.
	/// </summary>
	au = 5,
	none = 4
}
