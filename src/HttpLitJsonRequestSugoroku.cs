/*
 * Wraps the board calls on the shared Request path. SugorokuCast and SugorokuFacilityLv accept an
 * optional error callback, which lets the caller handle a refusal itself instead of seeing the
 * connection error dialog.
 */
using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// すごろく：サイコロを振る、施設
/// </summary>
public static partial class HttpLitJsonRequest
{
	// _useGem: ストックが無いときクリスタルで振る
	public static Coroutine SugorokuCast( bool _useGem, Action<SugorokuCastReturn> _callback, Action<FFOHttpError> _errorCallback = null )
	{
		// _useGem is sent as a JSON boolean.
		return Request( "SugorokuCast", Params( "use_gem", _useGem ), _callback, _errorCallback );
	}

	public static Coroutine SugorokuFacility( Action<SugorokuFacilityReturn> _callback )
	{
		return Request( "SugorokuFacility", null, _callback );
	}

	// 施設を一つ上のレベルに
	public static Coroutine SugorokuFacilityLv( int _facilityId, Action<SugorokuFacilityLvReturn> _callback, Action<FFOHttpError> _errorCallback = null )
	{
		return Request( "SugorokuFacilityLv", Params( "facility_id", _facilityId ), _callback, _errorCallback );
	}
}
