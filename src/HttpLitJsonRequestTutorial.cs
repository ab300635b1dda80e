using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// アカウント作成（必須チュートリアル）：この端末のUUIDでアカウントを仮作成し、進んだ段階を保存し、
/// 名前入力で作成する。None of them needs a session: the account is named by its hashed_id.
/// </summary>
public static partial class HttpLitJsonRequest
{
	// 仮作成
	public static Coroutine UserPrecreate( string _uuid, Action<UserPrecreateReturn> _callback )
	{
		return Request( "UserPrecreate", Params( "uuid", _uuid ), _callback );
	}

	// チュートリアル保存
	public static Coroutine UserTutorial( string _hashedId, TutorialSequence.MustTutorialStates _state, Action<UserTutorialReturn> _callback )
	{
		return Request( "UserTutorial", Params( "hashed_id", _hashedId, "state", (int)_state ), _callback );
	}

	// 作成（名前）
	public static Coroutine UserCreate( string _hashedId, string _name, Action<CreateReturn> _callback )
	{
		return Request( "UserCreate", Params( "hashed_id", _hashedId, "name", _name ), _callback );
	}
}
