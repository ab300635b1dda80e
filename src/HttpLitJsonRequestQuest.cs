/*
 * Reports how a quest ended through the shared Request path. Only QuestResult carries data,
 * sending the clear numbers and the defeat table, while the other two send only the session.
 */
using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// クエストの終了(クリア・ゲームオーバー・全滅)
/// </summary>
public static partial class HttpLitJsonRequest
{
	// クリア: _defeats は出現ごとの [spawn_id, 倒した数]
	public static Coroutine QuestResult( int _clearTime, int _maxChain, int _partsBreak, int[][] _defeats, Action<QuestResultReturn> _callback )
	{
		// _defeats goes out as nested JSON arrays, one pair per spawn.
		return Request( "QuestResult", Params( "clear_time", _clearTime, "max_chain", _maxChain, "parts_break", _partsBreak, "defeats", _defeats ), _callback );
	}

	// リタイア
	public static Coroutine QuestGameover( Action<QuestGameoverReturn> _callback )
	{
		return Request( "QuestGameover", null, _callback );
	}

	// 全滅
	public static Coroutine QuestAnnihilation( Action<QuestAnnihilationReturn> _callback )
	{
		return Request( "QuestAnnihilation", null, _callback );
	}
}
