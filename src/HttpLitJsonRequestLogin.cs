using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// ログイン：この端末のアカウント (its UUID) で入る。The answer's sid is the session from now on;
/// the server makes the account on its first login.
/// </summary>
public static partial class HttpLitJsonRequest
{
	public static Coroutine Login( string _uuid, Action<LoginReturn> _callback )
	{
		return Request( "Login", Params( "uuid", _uuid ), _callback );
	}
}
