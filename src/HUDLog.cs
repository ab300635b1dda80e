/*
 * Shows a short stack of text log lines on the HUD and can mirror them to other players through
 * Photon RPCs. Each public entry method calls its RPC-marked twin locally and, when playing
 * online, may also send it to the other clients. The twin queues an EntryLogData and starts
 * LogManagementCR only when the queue was empty. That loop shows the head entry in a free pooled
 * LogItem, then slides every visible item one ITEM_SPACE step down, and removes the entry only
 * after the slide and wait finish. Each LogItem fades on its own timer, and items pushed past
 * MAX_HIERARCHY are reset for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUDログ　
/// </summary>
public class HUDLog : Photon.MonoBehaviour
{

	/// <summary>
	/// ログアイテム
	/// </summary>
	[System.Serializable]
	public class LogItem
	{
		/// <summary>
		/// An item counts as free while its GameObject is inactive, and UpdataLogViewCR picks the
		/// first free one for each new line.
		/// </summary>
		[SerializeField]
		GameObject Gobj;
		[SerializeField]
		RectTransform RectTrans;
		[SerializeField]
		private	Text Content;

		/// <summary>
		/// Slot index in the stack. It is 0 when a line is newly shown and rises by one after each
		/// slide, and SlideCR places the item at ITEM_SPACE times this value.
		/// </summary>
		public int				ViewHierarchy;
		public int				Count;
		/// <summary>
		/// Handle of the running fade, kept so Reset and Destroy can stop it.
		/// </summary>
		private NORVIRIX.CoroutineExecuter FadeCoroutine;

		public bool IsActive
		{
			get {
				// A missing GameObject is logged and reported as inactive instead of throwing.
				if (Gobj == null ) { Debug.LogWarning("null!" ); return false; }

				return Gobj.activeSelf;
			}
			set {
				Gobj.SetActive( value ); 
			}
		}

		/// <summary>
		/// RectTransを取得
		/// </summary>
		public RectTransform GetRectTrans
		{
			get { return RectTrans; }
		}

		/// <summary>
		/// HUDに表示するテキストを設定する
		/// </summary>
		/// <param name="_text">テキスト名</param>
		public void SetText( string _text ) {

			Content.text = _text;

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Reset() {

			// Stops any pending fade first, so an old timer cannot later clear this item after it
			// has been reused for a new line.
			if( FadeCoroutine != null )
				FadeCoroutine.StopCRs();

			if ( Gobj != null )
				IsActive = false;

			if ( Content != null )
			{
				Content.text	= string.Empty;
				Content.color	= Color.white;
			}
			// Back to slot 0 so the item starts over as a new line when picked again.
			ViewHierarchy	= 0;
			Count			= 0;
		}

		public void Destroy() {
			if( FadeCoroutine != null )
				FadeCoroutine.StopCRs();
		}

		/// <summary>
		/// 演出時間分待機しFadeOut（α）
		/// </summary>
		public void FadeOut( float _activeTime, float _fadeColorTime ) {
			// Overwrites the stored handle, so Reset and Destroy can stop only the most recent
			// fade.
			FadeCoroutine = NORVIRIX.CoroutineManager.StartCR_Stoppable( FadeOutCR( _activeTime , _fadeColorTime ) );
		}

		/// <summary>
		/// 演出時間分待機しFadeOut
		/// </summary>
		private IEnumerator FadeOutCR( float _activeTime, float _fadeColorTime ) {

			// Holds the line at full color for _activeTime seconds of scaled time before fading
			// begins.
			yield return new WaitForSeconds( _activeTime );

			// If a slide has already reset the item during the wait, there is nothing left to
			// fade.
			if ( !IsActive ) yield break;

			float current		= 0;
			float time			= 0;
			// Progress is time/_fadeColorTime, from 0 to 1. It advances with unscaled time, so the
			// fade keeps its speed when the time scale changes, and the text goes from white to
			// transparent.
			while ( time < _fadeColorTime )
			{
				current			= NORVIRIX.Fade.Lerp( 0f, 1f, time / _fadeColorTime , NORVIRIX.Easing.Linear );
				Content.color	= Color.Lerp( Color.white , Color.clear ,current );
				time			+= Time.unscaledDeltaTime;
				yield return null;
			}
			
			// Returns the item to the free pool once the fade is complete.
			Reset();
		}

	}

	/// <summary>
	/// ログのタイプに応じたViewの種類
	/// </summary>
	public enum Log_VIEW_TYPE
	{
		/// <summary>
		/// None is never assigned by the entry methods below; each of them sets its own view type.
		/// </summary>
		None,
		DEFAULT,				//表示するログが　[A] のみ。
		CONTINUE,				//コンティニュー
		ATTRIBUTE_ATTACK,		//属性攻撃
		ADNORMALITY_ATTACK,		//状態異常攻撃
		SOUL,					//ソウル獲得
	}

	/// <summary>
	/// 入力されたログのデータ
	/// </summary>
	public class EntryLogData
	{
		/// <summary>
		/// Style doubles as the text id passed to TextManager.GetInGameTextByID. Which pattern
		/// field is filled depends on ViewType.
		/// </summary>
		public int				Style;						//スタイル LOG_STYLE
		/// <summary>
		/// Holds a PhotonView id, which is matched against each player's PView.viewID when the line
		/// is shown.
		/// </summary>
		public int				FromUserId;					//入力者
		public int				ToUserId;					//受け手
		public Log_VIEW_TYPE	ViewType;					//頑張らずにログ機能を開発するために形態を増やす（属性攻撃　～ [A] が [B]に　~　が追加されるだけ）	
		public int				ContinueCount;				//コンティニュー回数
		public UserType			AttributeAttackPattern;     //属性攻撃時のパターン
		public int				AdnormalityAttackPattern;	//状態異常攻撃時のパターン
		public string			SoulName = string.Empty;	//ソウル名
	}

	private GameObject			__GObj;
	[SerializeField]
	private List<LogItem>		LogItemList;				//ログアイテム

	private bool				isInitialized;				//初期化されたか

	/// <summary>
	/// Vertical step between stacked lines: slot n sits at (0, -40 * n), so slot 3 is at (0, -120).
	/// </summary>
	private readonly Vector2	ITEM_SPACE			= new Vector2( 0 , -40 );
	/// <summary>
	/// 最大ビューで表示できるログ数
	/// </summary>
	private int					MAX_HIERARCHY		= 5;

	[SerializeField,Header("スライド時間")]
	private float				SlideTime			= 0.3f;
	[SerializeField,Header("ログの生存時間")]
	private float				ActiveTime			= 2.0f;
	[SerializeField,Header("スライドごとの待ち時間")]
	private float				WaitTime			= 0.1f;
	[SerializeField,Header("ログがαで消えていく時間")]
	private float				FadeAlphaTime		= 0.2f;

	/// <summary>
	/// 入力されたデータのリスト
	/// </summary>
	private List<EntryLogData>	EntryLogDataList	= new List<EntryLogData>();

	/// <summary>
	/// ゲームオブジェクト参照用プロパティ
	/// </summary>
	private GameObject GObj
	{
		get
		{
			// Caches gameObject on first use.
			if( __GObj == null )	__GObj = gameObject;
			return __GObj;
		}
	}

	/// <summary>
	/// アクティブ状態取得設定用プロパティ
	/// </summary>
	public bool IsActive
	{
		get { return GObj.activeSelf; }
		set { GObj.SetActive( value ); }
	}

	private void OnDestroy() {

		// Stops each item's pending fade so no coroutine keeps changing the destroyed UI.
		if ( LogItemList == null ) return;

		foreach ( var Log in LogItemList )
		{
			if ( Log == null ) continue;

			Log.Destroy();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator Start() {

		isInitialized = false;

		isInitialized = true;

		yield break;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {

		if ( !isInitialized ) return;
	}

	/// <summary>
	/// ログを追加する(ネット対戦でも管理できるようにここに処理を集中させる)
	/// </summary>
	public void LogEntry( LOG_STYLE _style , int _fromViewId , int _toViewId , bool _All ) {
		// When online, this client shows the line directly and sends it to every other client only
		// when _All is set. When offline, only the local call happens.
		if ( FFOPhotonClient.IsOnlinePlaying ) {

			LogEntryOnNetWork( (int)_style , _fromViewId , _toViewId );

			// The string must match the RPC-marked method's name for Photon to dispatch it.
			if ( _All ) photonView.RPC("LogEntryOnNetWork", PhotonTargets.Others, (int)_style, _fromViewId , _toViewId );

		} else {
			LogEntryOnNetWork( (int)_style , _fromViewId , _toViewId );
		}
	}
	/// <summary>
	/// RPC用のログ追加
	/// </summary>
	/// <param name="_style">LOG_STYLE</param>
	/// <param name="_fromViewId">PhotonView[:キャラ欄] </param>
	/// <param name="_toViewId">PhotonView[:キャラ欄] </param>
	[PunRPC]
	void LogEntryOnNetWork( int _style , int _fromViewId , int _toViewId ) {

		//ログが表示されていない場合は、保存もせずに破棄する
		if ( !GObj.activeSelf ) return;

		//表示リストにエントリー （リストに二重でいている時点でloopが回っているのでisDoLoopはしない）
		int preCount = EntryLogDataList.Count;

		// Entries are only queued here; LogManagementCR displays them one at a time in arrival
		// order.
		var LogData					= new EntryLogData();
		LogData.Style				= _style;
		LogData.FromUserId			= _fromViewId;
		LogData.ToUserId			= _toViewId;
		LogData.ViewType			= Log_VIEW_TYPE.DEFAULT;
		// The head entry stays in the list until its display finishes. A count of 1 right after
		// the add therefore means no display loop is running, and one must be started.
		EntryLogDataList.Add( LogData );

		//リスト中のログ表示命令がコルーチンで実行されていない場合は、ログを表示するコルーチンを開始する
		if ( preCount == 0 && EntryLogDataList.Count == 1 )
			NORVIRIX.CoroutineManager.StartCR( LogManagementCR() );
			
	}

	/// <summary>
	/// コンティニュー用のログ追加
	/// </summary>
	public void LogEntryByContinue( int _fromViewId , int _continutCount ) {
		if ( FFOPhotonClient.IsOnlinePlaying ) {

			LogEntryByContinueOnNetWork( (int)LOG_STYLE.CONTINUE , _fromViewId , _continutCount );
			// Unlike LogEntry, continue lines are always sent to the other clients when online.
			photonView.RPC("LogEntryByContinueOnNetWork", PhotonTargets.Others, (int)LOG_STYLE.CONTINUE, _fromViewId , _continutCount );

		} else {
			LogEntryByContinueOnNetWork( (int)LOG_STYLE.CONTINUE , _fromViewId , _continutCount );
		}
	}
	/// <summary>
	/// RPC用のログ追加
	/// </summary>
	/// <param name="_style">LOG_STYLE</param>
	/// <param name="_fromViewId">PhotonView[:入力者] </param>
	/// <param name="_continutCount">コンティニュー回数</param>
	[PunRPC]
	void LogEntryByContinueOnNetWork( int _style , int _fromViewId , int _continutCount ) {

		//ログが表示されていない場合は、保存もせずに破棄する
		if ( !GObj.activeSelf ) return;

		//表示リストにエントリー （リストに二重でいている時点でloopが回っているのでisDoLoopはしない）
		int preCount = EntryLogDataList.Count;

		var LogData					= new EntryLogData();
		LogData.Style				= _style;
		LogData.FromUserId			= _fromViewId;
		LogData.ContinueCount		= _continutCount;
		LogData.ViewType			= Log_VIEW_TYPE.CONTINUE;
		EntryLogDataList.Add( LogData );

		//リスト中のログ表示命令がコルーチンで実行されていない場合は、ログを表示するコルーチンを開始する
		if ( preCount == 0 && EntryLogDataList.Count == 1 )
			NORVIRIX.CoroutineManager.StartCR( LogManagementCR() );
	}

	/// <summary>
	/// The element travels over RPC as an int and is cast back to UserType on receipt.
	/// </summary>
	public void LogEntryByAttributeAttack( int _fromViewId , UserType _Element  ) {
		if ( FFOPhotonClient.IsOnlinePlaying ) {

			LogEntryByAttributeAttackOnNetWork( (int)LOG_STYLE.ATTRIBUTE_ATTACK , _fromViewId , (int)_Element );
			photonView.RPC("LogEntryByAttributeAttackOnNetWork", PhotonTargets.Others, (int)LOG_STYLE.ATTRIBUTE_ATTACK, _fromViewId , (int)_Element );

		} else {
			LogEntryByAttributeAttackOnNetWork( (int)LOG_STYLE.ATTRIBUTE_ATTACK , _fromViewId , (int)_Element);
		}
	}
	[PunRPC]
	void LogEntryByAttributeAttackOnNetWork( int _style , int _fromViewId , int _Element ) {

		//ログが表示されていない場合は、保存もせずに破棄する
		if ( !GObj.activeSelf ) return;

		int preCount = EntryLogDataList.Count;

		var LogData							= new EntryLogData();
		LogData.Style						= _style;
		LogData.FromUserId					= _fromViewId;
		// Reverses the int cast made by the sender.
		LogData.AttributeAttackPattern		= (UserType)_Element;
		LogData.ViewType					= Log_VIEW_TYPE.ATTRIBUTE_ATTACK;
		EntryLogDataList.Add( LogData );

		if ( preCount == 0 && EntryLogDataList.Count == 1 )
			NORVIRIX.CoroutineManager.StartCR( LogManagementCR() );
	}

	public void LogEntryByAdnormalityAttack( int _fromViewId , int _AbirityAbnormality ) {
		if ( FFOPhotonClient.IsOnlinePlaying ) {

			// The ailment id is sent unchanged and resolved to a name only at display time.
			LogEntryByAdnormalityAttackOnNetWork(  (int)LOG_STYLE.ADNORMALITY_ATTACK , _fromViewId , _AbirityAbnormality );
			photonView.RPC("LogEntryByAdnormalityAttackOnNetWork", PhotonTargets.Others, (int)LOG_STYLE.ADNORMALITY_ATTACK, _fromViewId , _AbirityAbnormality );

		} else {
			LogEntryByAdnormalityAttackOnNetWork( (int)LOG_STYLE.ADNORMALITY_ATTACK , _fromViewId , _AbirityAbnormality );
		}
	}
	[PunRPC]
	void LogEntryByAdnormalityAttackOnNetWork( int _style , int _fromViewId , int _abnormality ) {
		//ログが表示されていない場合は、保存もせずに破棄する
		if ( !GObj.activeSelf ) return;

		int preCount = EntryLogDataList.Count;

		var LogData							= new EntryLogData();
		LogData.Style						= _style;
		LogData.FromUserId					= _fromViewId;
		LogData.AdnormalityAttackPattern	= _abnormality;
		LogData.ViewType					= Log_VIEW_TYPE.ADNORMALITY_ATTACK;
		EntryLogDataList.Add( LogData );

		if ( preCount == 0 && EntryLogDataList.Count == 1 )
			NORVIRIX.CoroutineManager.StartCR( LogManagementCR() );
	}

	public void LogEntryBySoul( int _fromViewId , string _soulName ) {
		// Soul lines are shown only locally. No RPC is sent even when online, although the
		// receiving method is RPC-marked.
		LogEntryBySoulkOnNetWork(  (int)LOG_STYLE.SOUL , _fromViewId , _soulName );
	}

	[PunRPC]
	void LogEntryBySoulkOnNetWork( int _style , int _fromViewId , string _soulName ) {
		//ログが表示されていない場合は、保存もせずに破棄する
		if ( !GObj.activeSelf ) return;

		int preCount = EntryLogDataList.Count;

		var LogData		= new EntryLogData();
		LogData.Style			= _style;
		LogData.FromUserId		= _fromViewId;
		LogData.SoulName		= _soulName;
		LogData.ViewType		= Log_VIEW_TYPE.SOUL;
		EntryLogDataList.Add( LogData );

		if ( preCount == 0 && EntryLogDataList.Count == 1 )
			NORVIRIX.CoroutineManager.StartCR( LogManagementCR() );

	}

	/// <summary>
	/// HUDログ管理する
	/// </summary>
	/// <returns>IEnumerator</returns>
	private IEnumerator LogManagementCR() {

		// Runs until the queue empties. While InGameHUD is disabled it waits one frame at a time
		// and keeps every entry.
		while ( EntryLogDataList.Count > 0 )
		{
			if ( !InGameHUD.Enabled )
			{
				yield return null;
				continue;
			}

			//ログ表示にエントリーしている中で、先頭のものを取り出す
			var LogData					= EntryLogDataList[0];

			// Waits for the whole display step, the slide plus WaitTime, so lines appear one after
			// another.
			yield return UpdataLogView( LogData );

			// The entry is removed only after display, so entry methods that run meanwhile see a
			// non-empty list and do not start a second loop.
			EntryLogDataList.Remove( LogData );
		}
	}

	/// <summary>
	/// ログの表示処理を行う
	/// </summary>
	/// <param name="_logData">表示するログのデータ</param>
	/// <returns>(SlideCR) ※スライドが終わるまで待機する</returns>
	private Coroutine UpdataLogView( EntryLogData _logData ) {
		// Returns the Coroutine so LogManagementCR can yield on it until the line has finished
		// sliding.
		return NORVIRIX.CoroutineManager.StartCR( UpdataLogViewCR( _logData ) );
	}

	private IEnumerator UpdataLogViewCR( EntryLogData _logData ) {

		//リストから表示していないログアイテムを取得する
		var Item		= LogItemList.Find( _r => _r.IsActive == false );
		// The new line starts at slot 0, and the slide that follows moves it to slot 1.
		Item.ViewHierarchy = 0;
		
		//ログに表示するテキスト取得
		string logText		= TextManager.GetInGameTextByID( _logData.Style );

		//各ユーザー取得
		var FromPlayer		= ActorManager.PlayerControllers.Find( _r => _r.PView.viewID == _logData.FromUserId );
		// ToPlayer may be null. Only DEFAULT lines use it.
		var ToPlayer		= ActorManager.PlayerControllers.Find( _r => _r.PView.viewID == _logData.ToUserId );

		// With no matching sender the line is skipped. The item was never activated so it stays
		// free, and the caller still removes the entry.
		if ( FromPlayer == null ) yield break;

		switch ( _logData.ViewType )
		{
		case Log_VIEW_TYPE.DEFAULT:
			// Inserts the sender alone, then again with both names when a receiver exists; the
			// second call works on the already-filled text.
			logText = TextManager.InsertUserName( logText , FromPlayer.PhotonPlayerName );
			if( ToPlayer != null )
				logText = TextManager.InsertUserName( logText , FromPlayer.PhotonPlayerName , ToPlayer.PhotonPlayerName );
			break;
		case Log_VIEW_TYPE.CONTINUE:
			// Continue text is used exactly as fetched.
			break;
		case Log_VIEW_TYPE.ADNORMALITY_ATTACK:
			logText = TextManager.InsertUserName( logText , FromPlayer.PhotonPlayerName );

			// If no ailment skill matches the id, the ailment name is simply not inserted.
			var passive = DataSocket.Instance.GetStatusAilmentSkillDataByRev( _logData.AdnormalityAttackPattern );
			if( passive != null )
				logText = TextManager.InsertAilment( logText , passive.name );
			break;
		case Log_VIEW_TYPE.ATTRIBUTE_ATTACK:
			logText = TextManager.InsertUserName( logText , FromPlayer.PhotonPlayerName );
			var element = GetElementName( _logData.AttributeAttackPattern );
			logText = TextManager.InsertElementName( logText , element );
			break;
		// Soul lines still need a matching sender, even though only the soul name is inserted.
		case Log_VIEW_TYPE.SOUL:
			logText = TextManager.InsertSoulName( logText , _logData.SoulName );
			break;
		}

		//アイテムに文字列を代入
		Item.SetText( logText );
		//アイテムの表示順を一番手前に持ってくる
		Item.GetRectTrans.SetAsFirstSibling();
		// Activated before FadeOut, so the fade's IsActive check after its wait finds the line
		// shown.
		Item.IsActive = true;
		
		// The fade runs on its own timer apart from the queue, so a line expires after ActiveTime
		// plus FadeAlphaTime even when no newer line pushes it down.
		Item.FadeOut( ActiveTime , FadeAlphaTime );

		//スライドし終えるまで待機
		yield return Slide( SlideTime );
		//少し間を開ける
		yield return new WaitForSeconds( WaitTime );

	}

	/// <summary>
	/// スライドさせる
	/// </summary>
	/// <param name="_time">スライドするのに掛かる時間</param>
	public Coroutine Slide( float _time ) {
		// Returned so the caller can yield until the motion ends.
		return NORVIRIX.CoroutineManager.StartCR( SlideCR( _time ) );
	}

	/// <summary>
	/// スライドさせる
	/// </summary>
	/// <param name="_time">スライドするのに掛かる時間</param>
	private IEnumerator SlideCR( float _time ) {

		float current = 0;
		// Moves every visible line, including the new one at slot 0, from its slot to the next
		// over _time. For example, a line at slot 2 goes from (0,-80) to (0,-120).
		yield return NORVIRIX.CoroutineManager.StartCR( NORVIRIX.Fade.FloatFade( _f =>
		{
			current			= NORVIRIX.Fade.Lerp( 0f, 1f, _f , NORVIRIX.Easing.Linear );
			foreach( var log in LogItemList )
			{
				if ( !log.IsActive ) continue;
				
				log.GetRectTrans.anchoredPosition = Vector2.Lerp(
					ITEM_SPACE * (float)log.ViewHierarchy ,
					ITEM_SPACE * (float)( log.ViewHierarchy + 1 ) ,
					current
						);
			}
		} , _time , true ) );
		
		// Every item, visible or not, advances one slot after the motion. One that reaches 6, past
		// MAX_HIERARCHY 5, is reset, so at most five lines stay visible after a slide.
		foreach( var item in LogItemList )
		{
			item.ViewHierarchy				+= 1;
			
			if( item.ViewHierarchy > MAX_HIERARCHY )
			{
				item.Reset();
			}
		}
	}

	/// <summary>
	/// 属性の名称を取得
	/// </summary>
	/// <param name="_type">属性タイプ</param>
	private string GetElementName( UserType _type ) {
		// Maps each element to its localized label. Any other value logs a warning and returns an
		// empty string, which is then inserted as the element name.
		switch ( _type ) {
		case UserType.FIRE:		return TextManager.GetInGameTextByLabel( "wrd_w_ElementFire" );
		case UserType.ICE:		return TextManager.GetInGameTextByLabel( "wrd_w_ElementIce" );
		case UserType.THUNDER:	return TextManager.GetInGameTextByLabel( "wrd_w_ElementThunder" );
		case UserType.WIND:		return TextManager.GetInGameTextByLabel( "wrd_w_ElementWind" );
		case UserType.EARTH:	return TextManager.GetInGameTextByLabel( "wrd_w_ElementEarth" );
		case UserType.WATER:	return TextManager.GetInGameTextByLabel( "wrd_w_ElementWater" );
		case UserType.LIGHT:	return TextManager.GetInGameTextByLabel( "wrd_w_ElementLight" );
		case UserType.DARKNESS:	return TextManager.GetInGameTextByLabel( "wrd_w_ElementDarkness" );
		default:
			Debug.LogWarning( "存在しない属性です ::" + _type );
			return string.Empty;
		}

	}

}
