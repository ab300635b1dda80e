/*
 * Starts a gacha draw. The gacha type enum is sent as its number, beside the gacha and ticket ids.
 */
using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// ガチャを引く
/// </summary>
public static partial class HttpLitJsonRequest
{
	public static Coroutine GachaStart( int _gachaId, MainMenuConst.GachaType _gachaType, int _ticketId, Action<GachaStartReturn> _callback )
	{
		return Request( "GachaStart", Params( "gacha_id", _gachaId, "gacha_type", (int)_gachaType, "ticket_id", _ticketId ), _callback );
	}
}
