using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// ユニットの強化
/// </summary>
public static partial class HttpLitJsonRequest
{
	// _status: 上げるステータス、_upLevel: 上げるレベル数
	public static Coroutine UnitPowerup( int _userUnitId, MenuEnums.STATUS _status, int _upLevel, Action<UnitPowerupReturn> _callback )
	{
		return Request( "UnitPowerup", Params( "user_unit_id", _userUnitId, "status", _status.ToString(), "lv", _upLevel ), _callback );
	}
}
