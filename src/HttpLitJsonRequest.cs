/*
 * Wraps each game-server call as a static method. The method packs its arguments into a name/value
 * dictionary with Params and hands it to Request, which runs RequestCR on CoroutineManager.
 * RequestCR queues behind any running call through the shared ConnectWaiting flag, stamps the
 * current SessionID into the body, posts it, and turns the reply into a typed answer or an
 * FFOHttpError through DetectError. An answer that carries a session id replaces SessionID. A
 * failure goes to the caller's error callback or, when there is none, to the partial
 * DispConnectionError, whose choice can repeat the whole send.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using NORVIRIX;
using FFOAPI;

/// <summary>
/// ゲームサーバーAPI通信
/// Each request is a POST of JSON (its parameters and the session id) to
/// <server>/api/<request name>; the answer is read with LitJson into its *Return class and the sid
/// it carries is kept for the next request. One request runs at a time (ConnectWaiting). Each
/// returns a Coroutine that callers can yield on. On a failure the callback is not called: the
/// error callback gets the error, or without one the connection error dialog is shown.
/// </summary>
public static partial class HttpLitJsonRequest
{
	// 接続先
	public static FFO_ServerAddress.APIServers UsingAPIServer { get; set; }

	// 通信中 (the loading indicator and the back key wait on it)
	public static bool ConnectWaiting { get; private set; }

	// セッションID (sent with each request, kept from each answer)
	public static string SessionID { get; set; }

	/// <summary>
	/// API以外に起因するエラーのコード
	/// </summary>
	public const string NonAPIErrorCode = "5000";

	// 送信ヘッダー
	private static readonly Dictionary<string, string> Headers = new Dictionary<string, string>
	{
		{ "Content-Type", "application/json" },
	};

	/// <summary>
	/// LitJSON reads numbers past the int range as long; the times of the answers are ulong.
	/// </summary>
	static HttpLitJsonRequest()
	{
		// Only long values reach this importer, and a negative one makes Convert.ToUInt64 throw an
		// OverflowException instead of mapping.
		JsonMapper.RegisterImporter<long, ulong>( ( long _input ) => { return Convert.ToUInt64( _input ); } );
	}

	/// <summary>
	/// 通信エラー時の選択 (set by the error dialog)
	/// </summary>
	private class ErrorChoice
	{
		/// <summary>
		/// The dialog sets this true while the player is deciding, and RequestCR checks it once per
		/// frame.
		/// </summary>
		public bool IsWaiting;
		/// <summary>
		/// Read only after IsWaiting turns false. True sends the same request again.
		/// </summary>
		public bool IsRetry;
	}

	//------------------------------------------------------------
	// 環境・アカウント
	//------------------------------------------------------------

	public static Coroutine CheckEnvironmentVersion( Action<CheckEnvironmentReturn> _callback )
	{
		// Request infers T from the callback's type, and that type decides how the reply body is
		// parsed.
		return Request( "CheckEnvironmentVersion", null, _callback );
	}

	public static Coroutine GetNativeToken( Action<TokenReturn> _callback )
	{
		return Request( "GetNativeToken", null, _callback );
	}

	public static Coroutine GetNativeSessionID( string _uuid, TokenReturn _token, Action<SessionReturn> _callback )
	{
		// Reads native_token from an earlier GetNativeToken answer, so a null _token throws before
		// any request starts.
		return Request( "GetNativeSessionID", Params( "uuid", _uuid, "native_token", _token.native_token ), _callback );
	}

	public static Coroutine GetTakeOverCheck( string _nativeSessionId, Action<CheckTakeoverReturn> _callback )
	{
		return Request( "GetTakeOverCheck", Params( "native_session_id", _nativeSessionId ), _callback );
	}

	//------------------------------------------------------------
	// ユーザー
	//------------------------------------------------------------

	public static Coroutine DateCheck( Action<UserDateCheckReturn> _callback )
	{
		return Request( "DateCheck", null, _callback );
	}

	public static Coroutine LoginBonus( Action<UserLoginBonusReturn> _callback )
	{
		return Request( "LoginBonus", null, _callback );
	}

	public static Coroutine GetHeader( Action<UserHeaderReturn> _callback )
	{
		return Request( "GetHeader", null, _callback );
	}

	public static Coroutine GetProfileUser( Action<UserProfileReturn> _callback )
	{
		return Request( "GetProfileUser", null, _callback );
	}

	public static Coroutine ChangeUserName( string _name, Action<UserChangeNameReturn> _callback )
	{
		return Request( "ChangeUserName", Params( "name", _name ), _callback );
	}

	public static Coroutine ChangeRoomId( Action<UserRenewalRoomIdReturn> _callback )
	{
		return Request( "ChangeRoomId", null, _callback );
	}

	public static Coroutine GetGemsUser( Action<UserGemsReturn> _callback )
	{
		return Request( "GetGemsUser", null, _callback );
	}

	public static Coroutine PaymentSetBirth( int _year, int _month, Action<PaymentSetBirthReturn> _callback )
	{
		return Request( "PaymentSetBirth", Params( "year", _year, "month", _month ), _callback );
	}

	public static Coroutine PaymentInfoThisMonth( Action<PaymentInfoThisMonthReturn> _callback )
	{
		return Request( "PaymentInfoThisMonth", null, _callback );
	}

	public static Coroutine AchivementNoticeSent( int[] _achievementMissionIds, Action<AchivementNoticeSentReturn> _callback )
	{
		return Request( "AchivementNoticeSent", Params( "achievement_mission_ids", _achievementMissionIds ), _callback );
	}

	// お知らせ (_location: the screen, e.g. "home")
	public static Coroutine Informations( string _location, int _page, Action<UtilityInformationsReturn> _callback, Action<FFOHttpError> _errorCallback = null )
	{
		// With an error callback, a failure skips the dialog and goes to the caller instead.
		return Request( "Informations", Params( "location", _location, "page", _page ), _callback, _errorCallback );
	}

	// お知らせ詳細 (the server marks it read)
	public static Coroutine InformationDetail( int _infoId, Action<UtilityInformationDetailReturn> _callback )
	{
		return Request( "InformationDetail", Params( "info_id", _infoId ), _callback );
	}

	public static Coroutine RequestBannerData( string _location, Action<InformationsReturn> _callback )
	{
		return Request( "RequestBannerData", Params( "location", _location ), _callback );
	}

	//------------------------------------------------------------
	// クエスト
	//------------------------------------------------------------

	// _type: 0 = areas, 1 = event areas
	public static Coroutine AreaList( int _type, Action<QuestAreaReturn> _callback )
	{
		return Request( "AreaList", Params( "type", _type ), _callback );
	}

	public static Coroutine QuestList( int _areaId, Action<QuestListReturn> _callback )
	{
		return Request( "QuestList", Params( "area_id", _areaId ), _callback );
	}

	public static Coroutine QuestView( int _questId, Action<QuestViewReturn> _callback )
	{
		return Request( "QuestView", Params( "quest_id", _questId ), _callback );
	}

	public static Coroutine QuestMap( Action<QuestMapReturn> _callback )
	{
		return Request( "QuestMap", null, _callback );
	}

	public static Coroutine QuestMapSell( int[] _userMapIds, Action<MapSellReturn> _callback )
	{
		return Request( "QuestMapSell", Params( "user_map_ids", _userMapIds ), _callback );
	}

	// _coopType: "solo", "open" or "friend"
	public static Coroutine QuestCreate( int _questId, string _coopType, Action<QuestCreateReturn> _callback )
	{
		return Request( "QuestCreate", Params( "quest_id", _questId, "coop_type", _coopType ), _callback );
	}

	// 一人で出発 (with the partner chosen)
	public static Coroutine QuestStart( int _partnerUid, string _roomKey, int _userMapId, Action<QuestStartReturn> _callback, Action<FFOHttpError> _errorCallback )
	{
		// This overload sends partner_uid with the room key. Both overloads call the same
		// QuestStart API.
		return Request( "QuestStart", Params( "partner_uid", _partnerUid, "room_key", _roomKey, "user_map_id", _userMapId ), _callback, _errorCallback );
	}

	// 部屋から出発
	public static Coroutine QuestStart( QuestStartPhaseType _phase, string _questKey, int _userMapId, Action<QuestStartReturn> _callback, Action<FFOHttpError> _errorCallback = null )
	{
		// The phase goes out as the enum member's name text, not its number, and the quest key is
		// sent under room_key.
		return Request( "QuestStart", Params( "phase", _phase.ToString(), "room_key", _questKey, "user_map_id", _userMapId ), _callback, _errorCallback );
	}

	public static Coroutine SendQuestContinueRequest( int _retryCount, Action<QuestContinueReturn> _callback )
	{
		return Request( "SendQuestContinueRequest", Params( "retry_count", _retryCount ), _callback );
	}

	//------------------------------------------------------------
	// 協力
	//------------------------------------------------------------

	public static Coroutine GetPhoton( Action<QuestPhotonReture> _callback )
	{
		return Request( "GetPhoton", null, _callback );
	}

	public static Coroutine GetQuestCoopRequest( Action<CoopRequestsReturn> _callback )
	{
		return Request( "GetQuestCoopRequest", null, _callback );
	}

	public static Coroutine QuestCoopRequestUpdate( Action<CoopRequestUpdateReturn> _callback )
	{
		return Request( "QuestCoopRequestUpdate", null, _callback );
	}

	public static Coroutine SendQuestCoopRequestDelete( Action<CoopRequestDeleteReturn> _callback )
	{
		return Request( "SendQuestCoopRequestDelete", null, _callback );
	}

	// _page: 0 = all
	public static Coroutine FriendList( int _page, Action<FriendListReturn> _callback )
	{
		return Request( "FriendList", Params( "page", _page ), _callback );
	}

	//------------------------------------------------------------
	// ユニット・パーティ
	//------------------------------------------------------------

	public static Coroutine PartyList( Action<PartyListReturn> _callback )
	{
		return Request( "PartyList", null, _callback );
	}

	// _userUnitIds: [party][slot]
	public static Coroutine PartyMemberReplaseALL( int[][] _userUnitIds, Action<ReplaceAllReturn> _callback )
	{
		// Written as nested JSON arrays, one inner array per party.
		return Request( "PartyMemberReplaseALL", Params( "user_unit_ids", _userUnitIds ), _callback );
	}

	public static Coroutine UnitList( Action<UnitListReturn> _callback )
	{
		return Request( "UnitList", null, _callback );
	}

	public static Coroutine UnitInfo( int _userUnitId, Action<UnitinfoReturn> _callback )
	{
		return Request( "UnitInfo", Params( "user_unit_id", _userUnitId ), _callback );
	}

	public static Coroutine UnitRelease( int[] _userUnitIds, Action<UnitReleaseReturn> _callback )
	{
		return Request( "UnitRelease", Params( "user_unit_ids", _userUnitIds ), _callback );
	}

	public static Coroutine SoulList( Action<SoulListReturn> _callback )
	{
		return Request( "SoulList", null, _callback );
	}

	//------------------------------------------------------------
	// 装備
	//------------------------------------------------------------

	// _page: 0 = all
	public static Coroutine EquipWeaponList( int _page, Action<EQListWeaponReturn> _callback )
	{
		return Request( "EquipWeaponList", Params( "page", _page ), _callback );
	}

	public static Coroutine EquipArmorList( int _page, Action<EQListArmorReturn> _callback )
	{
		return Request( "EquipArmorList", Params( "page", _page ), _callback );
	}

	// _body: the slots to set (user_weapon_id, user_armor_id, user_accessory_ids), 0 = empty
	public static Coroutine EquipReplace( int _userUnitId, Dictionary<string, string> _body, Action<EQRelaceReturn> _callback )
	{
		Dictionary<string, object> _params = Params( "user_unit_id", _userUnitId );
		// _body must not be null, or the foreach throws.
		foreach( var _kv in _body )
		{
			// Entries of _body are written after user_unit_id, so a _body key with that name
			// replaces it. Values stay strings.
			_params[ _kv.Key ] = _kv.Value;
		}
		return Request( "EquipReplace", _params, _callback );
	}

	public static Coroutine WeaponPowerUP( int _userWeaponId, int[] _materialIds, Action<EQPowerupWeaponReturn> _callback )
	{
		return Request( "WeaponPowerUP", Params( "user_weapon_id", _userWeaponId, "material_ids", _materialIds ), _callback );
	}

	public static Coroutine ArmorPowerUP( int _userArmorId, int[] _materialIds, Action<EQPowerupArmorReturn> _callback )
	{
		return Request( "ArmorPowerUP", Params( "user_armor_id", _userArmorId, "material_ids", _materialIds ), _callback );
	}

	//------------------------------------------------------------
	// ガチャ
	//------------------------------------------------------------

	public static Coroutine GachaList( Action<GachaListReturn> _callback )
	{
		return Request( "GachaList", null, _callback );
	}

	public static Coroutine TutorialGachaList( Action<UserGachaListReturn> _callback )
	{
		return Request( "TutorialGachaList", null, _callback );
	}

	public static Coroutine TutorialGacha( Action<UserGachaReturn> _callback )
	{
		return Request( "TutorialGacha", null, _callback );
	}

	//------------------------------------------------------------
	// アイテム
	//------------------------------------------------------------

	public static Coroutine ItemProduct( Action<ItemProductReturn> _callback )
	{
		return Request( "ItemProduct", null, _callback );
	}

	public static Coroutine ItemPurchaseSupplement( int _supplementId, Action<ItemPurchaseSupplementReturn> _callback )
	{
		return Request( "ItemPurchaseSupplement", Params( "supplement_id", _supplementId ), _callback );
	}

	public static Coroutine ItemPurchaseDice( int _dieId, Action<ItemPurchaseDieReturn> _callback )
	{
		return Request( "ItemPurchaseDice", Params( "die_id", _dieId ), _callback );
	}

	public static Coroutine ItemUsedSupplement( int _supplementId, Action<ItemUseSupplementReturn> _callback )
	{
		return Request( "ItemUsedSupplement", Params( "supplement_id", _supplementId ), _callback );
	}

	public static Coroutine ItemUsedDice( int _dieId, Action<ItemUseDieReturn> _callback )
	{
		return Request( "ItemUsedDice", Params( "die_id", _dieId ), _callback );
	}

	//------------------------------------------------------------
	// プレゼント・ミッション
	//------------------------------------------------------------

	public static Coroutine MailCount( Action<MailboxCountReturn> _callback )
	{
		return Request( "MailCount", null, _callback );
	}

	// _target: "unread"/"opened", _category: "present"/"vault"/"unnei", _filter: "all" or a kind
	public static Coroutine MailList( string _target, string _category, string _filter, int _page, Action<MailboxListReturn> _callback )
	{
		return Request( "MailList", Params( "target", _target, "category", _category, "filter", _filter, "page", _page ), _callback );
	}

	public static Coroutine MailOpen( string _category, int[] _mailIds, Action<MailboxOpenReturn> _callback )
	{
		return Request( "MailOpen", Params( "category", _category, "mail_ids", _mailIds ), _callback );
	}

	public static Coroutine InsideMissionsList( string _type, int _page, Action<InsideMissionListReturn> _callback )
	{
		return Request( "InsideMissionsList", Params( "type", _type, "page", _page ), _callback );
	}

	public static Coroutine InsideMissionsReceive( string _type, int[] _missionIds, Action<InsideMissionReceiveReturn> _callback )
	{
		return Request( "InsideMissionsReceive", Params( "type", _type, "mission_ids", _missionIds ), _callback );
	}

	//------------------------------------------------------------
	// すごろく
	//------------------------------------------------------------

	public static Coroutine SugorokuData( Action<SugorokuDataReturn> _callback )
	{
		return Request( "SugorokuData", null, _callback );
	}

	public static Coroutine SugorokuShift( int _sugorokuId, Action<SugorokuShiftReturn> _callback )
	{
		return Request( "SugorokuShift", Params( "sugoroku_id", _sugorokuId ), _callback );
	}

	//------------------------------------------------------------
	// 通信
	//------------------------------------------------------------

	// name, value, name, value...
	private static Dictionary<string, object> Params( params object[] _nameValues )
	{
		var _params = new Dictionary<string, object>();
		// Arguments pair up, with the name at each even position and its value after it. A
		// repeated name keeps its last value, and an odd count reads past the end of the array and
		// throws.
		for( int i = 0; i < _nameValues.Length; i += 2 )
		{
			// The name must be a string. The value can be anything JsonMapper can write, such as
			// an int, string, bool or array.
			_params[ (string)_nameValues[ i ] ] = _nameValues[ i + 1 ];
		}
		return _params;
	}

	/// <summary>
	/// Every public wrapper passes through here. The returned Coroutine ends when the request ends,
	/// whether by success, by the error callback, or by giving up.
	/// </summary>
	private static Coroutine Request<T>( string _api, Dictionary<string, object> _params, Action<T> _callback, Action<FFOHttpError> _errorCallback = null )
	{
		// A null dictionary is swapped for an empty one because RequestCR writes sid into it.
		// Otherwise the caller's dictionary itself is the one changed.
		return CoroutineManager.StartCR( RequestCR( _api, _params ?? new Dictionary<string, object>(), _callback, _errorCallback ) );
	}

	private static IEnumerator RequestCR<T>( string _api, Dictionary<string, object> _params, Action<T> _callback, Action<FFOHttpError> _errorCallback )
	{
		// 前の通信を待つ
		while( ConnectWaiting )
		{
			yield return null;
		}
		// There is no yield between the wait above and this set, and coroutines run one at a time
		// on the main thread, so only one queued request can take the flag at each turn.
		ConnectWaiting = true;

		// Each pass of this loop is one send. It repeats only when the dialog returns a retry.
		while( true )
		{
			// Written on every attempt, so a retry carries the SessionID current at that time. It
			// overwrites any sid the caller put in.
			_params[ "sid" ] = SessionID;
			// JsonMapper writes the dictionary as one JSON object keyed by the parameter names,
			// encoded as UTF-8 bytes.
			byte[] _body = Encoding.UTF8.GetBytes( JsonMapper.ToJson( _params ) );
			// Giving WWW a body makes it a POST. The URL is the chosen server's address plus /api/
			// and the API name.
			WWW _www = new WWW( FFO_ServerAddress.GetAPIAddress( UsingAPIServer ) + "/api/" + _api, _body, Headers );
			// The coroutine resumes when the WWW finishes, with either an answer or an error.
			yield return _www;

			T _ret = default( T );
			// DetectError returns null only when WWW reports no error text, and only then is the
			// body parsed as T.
			FFOHttpError _error = DetectError( _www );
			if( _error == null )
			{
				try
				{
					// A reply that doesn't fit T becomes a NonAPIErrorCode error, so it takes the
					// same path as a transport failure.
					_ret = JsonMapper.ToObject<T>( _www.text );
				}
				catch( JsonException _e )
				{
					_error = new FFOHttpError( NonAPIErrorCode, _e.Message );
				}
			}

			// Cleared before the callbacks, so they can send the next request at once.
			ConnectWaiting = false;

			if( _error == null )
			{
				// Only answer types that implement IFFOSession can pass on a new session id.
				IFFOSession _session = _ret as IFFOSession;
				// An empty sid keeps the old SessionID.
				if( _session != null && !string.IsNullOrEmpty( _session.sid ) )
				{
					SessionID = _session.sid;
				}
				// A null callback still lets the sid update above take place.
				if( _callback != null )
				{
					_callback( _ret );
				}
				// The callback runs inside this coroutine, so if it throws, the coroutine ends
				// with the flag already clear.
				yield break;
			}

			Debug.LogWarning( "API " + _api + " failed: " + _error.app_error_code + " " + _error.error_detail );
			if( _errorCallback != null )
			{
				// With an error callback there is no retry, and the caller decides what happens
				// next.
				_errorCallback( _error );
				yield break;
			}

			// エラーダイアログ: retry sends the request again
			ErrorChoice _choice = new ErrorChoice();
			// The dialog may set IsWaiting and return at once. This coroutine then waits until one
			// of the dialog's buttons clears it.
			DispConnectionError( _error, _choice );
			while( _choice.IsWaiting )
			{
				yield return null;
			}
			// Giving up calls neither callback, so a caller yielding on the Coroutine sees it end
			// with no answer.
			if( !_choice.IsRetry )
			{
				yield break;
			}
			// Other requests may have taken the flag while the dialog was open, so the retry
			// queues behind them like a new call.
			while( ConnectWaiting )
			{
				yield return null;
			}
			// Taken back before the loop sends again. The body is rebuilt from the same _params,
			// so only sid can differ.
			ConnectWaiting = true;
		}
	}

	/// <summary>
	/// 通信失敗の確認: null on success. An error answer of the server carries its app_error_code;
	/// any other failure is NonAPIErrorCode with the HTTP error as detail.
	/// </summary>
	private static FFOHttpError DetectError( WWW _www )
	{
		// An empty error string counts as success, whatever the body holds.
		if( string.IsNullOrEmpty( _www.error ) )
		{
			return null;
		}
		try
		{
			// Parsing and the string casts below sit inside the try. A non-JSON body, or a code
			// that isn't a JSON string, ends in the generic NonAPIErrorCode error at the bottom.
			JsonData _data = JsonMapper.ToObject( _www.text );
			if( _data.IsObject && _data.ContainsKey( "app_error_code" ) )
			{
				// error_detail falls back to the HTTP error text when the server sends none.
				return new FFOHttpError( (string)_data[ "app_error_code" ], _data.ContainsKey( "error_detail" ) ? (string)_data[ "error_detail" ] : _www.error );
			}
		}
		catch( Exception )
		{
		}
		return new FFOHttpError( NonAPIErrorCode, _www.error );
	}

	/// <summary>
	/// 通信エラーダイアログ (HttpLitJsonRequestDialog.cs): sets _choice.IsWaiting while the player
	/// chooses. Without it the request gives up at once.
	/// </summary>
	static partial void DispConnectionError( FFOAPI.FFOHttpError _error, ErrorChoice _choice );
}
