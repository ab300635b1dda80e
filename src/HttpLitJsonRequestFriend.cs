/*
 * Wraps the friend calls. Each sends one value (a search word, a target user id or a type) through
 * the shared Request path. They queue, carry the session id and handle errors like the other
 * calls. None of them takes an error callback, so a failure shows the connection error dialog.
 */
using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// フレンド：検索、申請と取り消し、承認と拒否、解除。協力の依頼をフレンドに送る
/// </summary>
public static partial class HttpLitJsonRequest
{
	// ユーザーコードか名前で探す
	public static Coroutine FriendSearch( string _word, Action<FriendSearchReturn> _callback )
	{
		return Request( "FriendSearch", Params( "word", _word ), _callback );
	}

	public static Coroutine FriendRequest( int _uid, Action<FriendRequestReturn> _callback )
	{
		// The same uid parameter names the other user in each call here.
		return Request( "FriendRequest", Params( "uid", _uid ), _callback );
	}

	// 送った申請の取り消し
	public static Coroutine FriendRequestCancel( int _uid, Action<FriendRequestCancelReturn> _callback )
	{
		return Request( "FriendRequestCancel", Params( "uid", _uid ), _callback );
	}

	public static Coroutine FriendConsent( int _uid, Action<FriendConsentReturn> _callback )
	{
		return Request( "FriendConsent", Params( "uid", _uid ), _callback );
	}

	// 届いた申請を断る
	public static Coroutine FriendCancel( int _uid, Action<FriendCancelReturn> _callback )
	{
		return Request( "FriendCancel", Params( "uid", _uid ), _callback );
	}

	public static Coroutine FriendDrop( int _uid, Action<FriendDropReturn> _callback )
	{
		return Request( "FriendDrop", Params( "uid", _uid ), _callback );
	}

	// 今の部屋への協力依頼をフレンド全員に送る
	public static Coroutine QuestCoopRequest( int _type, Action<CoopRequestReturn> _callback )
	{
		return Request( "QuestCoopRequest", Params( "type", _type ), _callback );
	}
}
