/*
 * Runs one dice table: the throw buttons, the stock count, a countdown to the next stock recovery,
 * and the dice shuffle and result animations. Start caches the shared item id from
 * MenuSugorokuConst.UseDiceItemId, sets one die and a full stock of 3, and Update reruns
 * SetEffectText whenever that shared id changes before ticking the countdown. When NextThrowTime
 * passes, UpdateNextThrowTime requests sugoroku data and EndWaitTime raises the stock and
 * schedules the next recovery. A throw goes PlayThrowAnimation (sets DiceCnt from the item), then
 * ThrowDice (results must match DiceCnt), then MoveFinish, which restores the layout and clears
 * the item id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SugorokuDiceTableView : MonoBehaviour {

	// サイコロのポジションの値
	[SerializeField]
	const float DefaultPosx = 142f;

	// サイコロの幅
	[SerializeField]
	const float DefaultWidth = 558;

	// サイコロのポジションの値
	[SerializeField]
	const float TreeDicePosx = 160f;

	// サイコロの幅
	[SerializeField]
	const float TreeDiceWidth = 648;

	/// <summary>
	/// サイコロアニメーター
	/// </summary>
	[SerializeField]
	private List<Animator> DiceAnimatorList = null;

	/// <summary>
	/// サイコロテーブルのゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject DiceTableGmObj = null;

	/// <summary>
	/// サイコロを投げるボタン(予定時刻経過しない)
	/// </summary>
	[SerializeField]
	private GameObject DiceThrowButtonGmObj = null;
	/// <summary>
	/// サイコロを投げるボタンのButtonクラス
	/// </summary>
	[SerializeField]
	private Button DiceThrowButton = null;

	/// <summary>
	/// 保持数が0の時にサイコロが触れないようにするマスク
	/// </summary>
	[SerializeField]
	private GameObject DiceTableMaskGmObj = null;

	/// <summary>
	/// サイコロを投げるボタン(予定時刻経過した時)
	/// </summary>
	[SerializeField]
	private GameObject DiceThrowNowButtonGmObj = null;

	/// <summary>
	/// サイコロを投げるボタン(予定時刻経過した時)のButtonクラス
	/// </summary>
	[SerializeField]
	private Button DiceThrowNowButton = null;

	/// <summary>
	/// サイコロストップボタン
	/// </summary>
	[SerializeField]
	private GameObject DiceStopObj = null;

	/// <summary>
	/// 回復時間を表示するテキスト
	/// </summary>
	[SerializeField]
	private Text NextThrowTimeText = null;

	// 前回UpdateNextThrowTimeが呼ばれたときの時間
	private System.DateTime TimeLog = new System.DateTime();


	/// <summary>
	/// 保持数を表示するテキスト
	/// </summary>
	[SerializeField]
	private Text NowStockText = null;

	/// <summary>
	/// 最大数の時に表示するオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject MaxObj = null;

	/// <summary>
	/// 回復時間を表示するオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject TimeObject = null;

	/// <summary>
	/// 効果表示
	/// </summary>
	[SerializeField]
	private GameObject EffectObj = null;

	/// <summary>
	/// 効果表示アイコン
	/// </summary>
	[SerializeField]
	private Image EffectIcon = null;

	/// <summary>
	/// サイコロが止まったときの演出クラス
	/// </summary>
	[SerializeField]
	private SugorokuDiceFinishAnimation[] DiceFinish = null;

	/// <summary>
	/// 利用したアイテムID
	/// </summary>
	int UseItemId = 0;

	/// <summary>
	/// 一つ目のサイコロ
	/// </summary>
	[SerializeField]
	RectTransform DiceOne = null;

	/// <summary>
	/// 二つ目のサイコロ
	/// </summary>
	[SerializeField]
	RectTransform DiceTwo = null;

	/// <summary>
	/// 三つ目のサイコロ
	/// </summary>
	[SerializeField]
	RectTransform DiceTree = null;

	/// <summary>
	/// サイコロの目の音
	/// </summary>
	[SerializeField]
	RectTransform DiceSound = null;

	/// <summary>
	/// アイテム使用時の機能表示
	/// </summary>
	[SerializeField]
	Sprite UseItemBack = null;

	/// <summary>
	/// 通常時の機能表示
	/// </summary>
	[SerializeField]
	Sprite DefaultBack = null;

	/// <summary>
	/// サイコロが振れないときの機能表示
	/// </summary>
	[SerializeField]
	Sprite NotDiceBack = null;

	/// <summary>
	/// 振るサイコロの数
	/// </summary>
	private int DiceCnt;

	/// <summary>
	/// 現在保持している出目の数
	/// </summary>
	public int StockCnt;

	/// <summary>
	/// Prefix text for the countdown, loaded by SetDiceText; until then it is null, and string
	/// concatenation treats null as empty, so only the time and closing tag are shown.
	/// </summary>
	string DiceSupplementation = null;

	/// <summary>
	/// Home position of the first die, captured in Start before any item layout moves it;
	/// MoveFinish puts the die back here.
	/// </summary>
	Vector2 InitDicePos;

	/// <summary>
	/// True while the recovery request is in flight; it stops UpdateNextThrowTime from sending a
	/// second request and from redrawing the countdown until the callback clears it.
	/// </summary>
	bool IsEndThrowTime = false;

	/// <summary>
	/// Latest clock reading taken by UpdateNextThrowTime; EndWaitTime reuses it as "now" when it
	/// has to compute a fallback recovery time.
	/// </summary>
	System.DateTime TimeNow = new System.DateTime();

	// ダイスストップがタップされたときに実行されるコールバック
	Action DiceStopCallBack = null;

	// 次サイコロを投げられる時刻
	private System.DateTime NextThrowTime = System.DateTime.MinValue;

	/// <summary>
	/// サイコロの出目のパターン
	/// </summary>
	public enum DiceAndStock_No
	{
		/// <summary>
		/// These values are cast to int in SetActiveDice, so TWO is 2 and TREE is 3, matching the
		/// dice counts.
		/// </summary>
		ZERO,
		ONE,
		TWO,
		TREE
	}

	/// <summary>
	/// アイテムのModelID
	/// </summary>
	public enum DiceItemEffect_List
	{
		/// <summary>
		/// In order NO_ITEM is 0 up to DICE_TRIPLE at 8; the code compares item ids with the
		/// literals 1 to 6, 7 and 8, which are the CONFIRM values, DICE_DOUBLE and DICE_TRIPLE
		/// here.
		/// </summary>
		NO_ITEM,
		CONFIRM_ONE,
		CONFIRM_TWO,
		CONFIRM_THREE,
		CONFIRM_FOUR,
		CONFIRM_FIVE,
		CONFIRM_SIX,
		DICE_DOUBLE,
		DICE_TRIPLE
	}

	// Use this for initialization
	void Start()
	{
		if ( EffectObj != null ) {
			EffectObj.SetActive(false);
		}
		SetActive(true, true);
		// Caching the shared id lets Update detect a later change made elsewhere and react only
		// once per change.
		UseItemId = MenuSugorokuConst.UseDiceItemId;
		InitDicePos = DiceOne.anchoredPosition;
		DiceCnt = 1;
		// A full stock makes UpdateNextThrowTime return at once, so no countdown runs until
		// SetNowStock lowers the count.
		StockCnt = 3;
	}


	public void SetDiceText()
	{
		// Needs to run before the countdown is shown for its text to carry the prefix.
		DiceSupplementation = TextManager.GetOutGameTextByLabel( "txt_w_DiceSupplementationTime" );
	}


	public void SetDiceStopCallBack( Action _callback )
	{
		// Only one callback is held; a later call replaces the earlier one, and OnTapStopButton
		// runs it.
		DiceStopCallBack = _callback;
	}


	// Update is called once per frame
	void Update()
	{
		// SetEffectText writes the shared id back into UseItemId, so this fires on the first frame
		// after a change and not again until the next one.
		if ( UseItemId != MenuSugorokuConst.UseDiceItemId ) {
			SetEffectText();
		}
		UpdateNextThrowTime();
	}

	/// <summary>
	/// アイテムの効果を画面に表示する
	/// </summary>
	public void SetEffectText()
	{
		// With id 0 nothing on screen changes; only the cache is updated below.
		if (MenuSugorokuConst.UseDiceItemId != 0 )
		{ 
			EffectIcon.sprite = MenuSugorokuConst.GetDiceItemIcon( MenuSugorokuConst.UseDiceItemId );

			// Centres the first die horizontally, keeping its height.
			DiceOne.anchoredPosition = new Vector2(0, DiceOne.anchoredPosition.y);
			// 通常時
			if (MenuSugorokuConst.UseDiceItemId == 8) {
				// For item 8 the extra dice are hidden again here; PlayThrowAnimation shows and
				// places them at throw time.
				ChangeScale(DefaultWidth, DefaultPosx, false);
			}
			else if (MenuSugorokuConst.UseDiceItemId == 7) {
				// For item 7 the second die is hidden here until PlayThrowAnimation shows it.
				DiceTwo.gameObject.SetActive(false);
			}

			EffectObj.SetActive(true);
		}

		UseItemId = MenuSugorokuConst.UseDiceItemId;
	}


	/// <summary>
	/// サイコロテーブルのゲームオブジェクトの表示非表示切替
	/// </summary>
	/// <param name="_setactive">falseのとき非表示 / trueの時表示</param>
	public void SetActive(bool _setactive, bool isThrowDice)
	{
		if(DiceTableGmObj.activeSelf != _setactive) {
			DiceTableGmObj.SetActive(_setactive);
		}

		// The throw button state is applied even when the table is hidden; SetActive(false, false)
		// therefore also zeroes DiceCnt.
		SetActiveThrow(isThrowDice);
	}


	/// <summary>
	/// サイコロを振れるかどうか
	/// </summary>
	/// <param name="_setActive">trueの時振れる</param>
	public void SetActiveThrow(bool _setActive)
	{
		// True shows the normal throw button and hides the other one; false swaps them.
		if (_setActive) {
			if(!DiceThrowButtonGmObj.activeSelf) {
				DiceThrowButtonGmObj.SetActive(true);
			}
			if (DiceThrowNowButtonGmObj.activeSelf) {
				DiceThrowNowButtonGmObj.SetActive(false);
			}
		}
		else {
			if (DiceThrowButtonGmObj.activeSelf) {
				DiceThrowButtonGmObj.SetActive(false);
			}
			if (!DiceThrowNowButtonGmObj.activeSelf) {
				DiceThrowNowButtonGmObj.SetActive(true);
			}
			// With DiceCnt at 0, ThrowDice rejects any non-empty result list until
			// PlayThrowAnimation sets the count again.
			DiceCnt = 0;
		}
	}



	/// <summary>
	/// 次回スローできる時間を設定する。
	/// </summary>
	/// <param name="_dateTime">次回スローできる時間</param>
	public void SetNextThrowTime(System.DateTime _dateTime)
	{
		NextThrowTime = _dateTime;
		// Redraws at once instead of waiting for the next Update.
		UpdateNextThrowTime();
	}


	/// <summary>
	/// 次回スローできる時間を設定する。
	/// </summary>
	/// <param name="_unixtime"> 1970年1月1日からの時間</param>
	public void SetNextThrowTime(ulong _unixtime)
	{
		// The argument counts seconds from MainMenuConst.UNIX_EPOCH and is turned into local time
		// so it can be compared with DateTime.Now in UpdateNextThrowTime; this copy is only for
		// the log line.
		DateTime tracktestdatetime = MainMenuConst.UNIX_EPOCH.AddSeconds( _unixtime ).ToLocalTime();

		Debug.Log( string.Format( "次回スロー = {0}年{1,2}月{2,2}日({3}){4,2}:{5:D2}",
								  tracktestdatetime.Year,
								  tracktestdatetime.Month,
								  tracktestdatetime.Day,
								  MainMenuConst.DayOfWeekName[tracktestdatetime.DayOfWeek],
								  tracktestdatetime.Hour,
								  tracktestdatetime.Minute ) );

		DateTime dateTime = MainMenuConst.UNIX_EPOCH.AddSeconds(_unixtime).ToLocalTime();
		NextThrowTime = dateTime;
		UpdateNextThrowTime();
	}

	/// <summary>
	/// 次回スローできる時間を設定する。
	/// </summary>
	/// <param name="_minutestime">現時間から何秒後に回復するか</param>
	public void SetNextThrowTime(int _minutestime)
	{
		// Despite the parameter name the value is added as seconds: the current UTC time becomes
		// seconds since the epoch (fraction dropped by the cast), e.g. passing 60 sets the next
		// throw one minute from now.
		DateTime tracktestdatetime = DateTime.Now;
		tracktestdatetime = tracktestdatetime.ToUniversalTime();
		TimeSpan span = tracktestdatetime - MainMenuConst.UNIX_EPOCH;
		ulong unixtime = (ulong)span.TotalSeconds;
		SetNextThrowTime(unixtime + (ulong)_minutestime);
	}

	/// <summary>
	/// NextThrowTimeをみて回復処理を行う
	/// </summary>
	public void UpdateNextThrowTime()
	{
		// No countdown or request while the stock is full or before any next throw time has been
		// set.
		if ( StockCnt == 3 || NextThrowTime == DateTime.MinValue ) { return; }

		TimeNow = System.DateTime.Now;

		// 時間になったら、受信通信
		if ( NextThrowTime.Ticks <= TimeNow.Ticks && !IsEndThrowTime ) {
			// The flag is set before the request so frames that run while it is pending skip both
			// this block and the text update.
			IsEndThrowTime = true;
			// The response is applied only if the server's cast_point exceeds the local stock, so
			// a stale reply does not add a stock; the flag is cleared either way, so if the time
			// is still past the next frame sends again.
			HttpLitJsonRequest.SugorokuData( ( r ) => {
				if ( r.cast_point > StockCnt )
					EndWaitTime( r );
				IsEndThrowTime = false;
			} );
		}

		if ( IsEndThrowTime ) { return; }

		// The text is rebuilt at most once per wall-clock second; TimeLog holds the time it was
		// last written.
		if ( TimeNow.Hour == TimeLog.Hour &&
			TimeNow.Minute == TimeLog.Minute &&
			TimeNow.Second == TimeLog.Second ) { return; }

		// Remaining time as a TimeSpan; its Hours part excludes whole days, e.g. 1 h 2 min 5 s
		// left shows as 01:02:05.
		long Alpha = NextThrowTime.Ticks - TimeNow.Ticks;
		System.TimeSpan Beta = System.TimeSpan.FromTicks( Alpha );

		string BetaHours = Beta.Hours.ToString();
		string BetaMinutes = Beta.Minutes.ToString();
		string BetaSeconds = Beta.Seconds.ToString();


		// Pads each part to two digits, e.g. 7 becomes "07".
		if ( Beta.Hours < 10 ) { BetaHours = "0" + BetaHours; }
		if ( Beta.Minutes < 10 ) { BetaMinutes = "0" + BetaMinutes; }
		if ( Beta.Seconds < 10 ) { BetaSeconds = "0" + BetaSeconds; }

		// The time follows the loaded prefix and ends with a closing rich-text colour tag.
		NextThrowTimeText.text = DiceSupplementation + BetaHours + ":" + BetaMinutes + ":" + BetaSeconds + "</color>";

		TimeLog = TimeNow;
	}

	/// <summary>
	/// 待ち時間が完了した時にストック数を増やし、次回回復時間を送る。
	/// </summary>
	private void EndWaitTime( FFOAPI.SugorokuDataReturn _sugorokuData )
	{
		// グローバル変数更新
		MainMenu.SugorokuData = _sugorokuData;

		// ヘッダーの更新
		MainMenuCommonManager.AceessHeader( _sugorokuData.header );

		// Before this the response replaced MainMenu.SugorokuData and the header was refreshed;
		// throwing is then enabled because at least one stock is available.
		SetActiveThrow( true );

		// ストック数を増やす。
		StockCnt++;

		// 現ストック数を表示
		SetNowStock( StockCnt );

		// ストック数が3以上の時処理を終了する。
		if ( StockCnt >= 3 ) {
			// Clamped at 3 and no next recovery is scheduled, which also stops
			// UpdateNextThrowTime.
			StockCnt = 3;
			return;
		}

		// 次回回復可能時間
		if ( MainMenu.SugorokuData.cast_recovery_sec == 0 ) {
			// When the server sends 0, the next recovery is set 10800 seconds after the TimeNow
			// read by UpdateNextThrowTime; the field itself is left holding UTC.
			TimeNow = TimeNow.ToUniversalTime();
			TimeSpan span = TimeNow - MainMenuConst.UNIX_EPOCH;
			ulong unixtime = (ulong)span.TotalSeconds;
			SetNextThrowTime( unixtime+10800 );
		}
		else {
			SetNextThrowTime( MainMenu.SugorokuData.cast_recovery_sec);
		}
	}

	/// <summary>
	/// 保持数を引数の数にして、表示を変える
	/// </summary>
	/// <param name="_count">設定する値</param>
	public void SetNowStock( int _count )
	{
		// StockCnt is kept in step with the shown value so the countdown logic uses the same
		// number.
		NowStockText.text = TextManager.InsertValueOutLabel( "wrd_b_NextThrow", _count );
		StockCnt = _count;

		// At 3 or more the max marker replaces the countdown; below that the countdown is shown.
		if ( _count >= 3 ) {
			MaxObj.SetActive(true);
			TimeObject.SetActive(false);
		} else {
			MaxObj.SetActive(false);
			TimeObject.SetActive(true);
		}
	}


	/// <summary>
	/// サイコロの目の数にして、サイコロのサイズ、座標を変更する。
	/// </summary>
	/// <param name="_width">サイコロのサイズ</param>
	/// <param name="_x">　サイコロの座標</param>
	/// <param name="_active">アクティブ状態</param>
	public void ChangeScale(float _width, float _x, bool _active)
	{
		// Only the active state of the second and third dice changes here; true shows both, false
		// hides both.
		DiceTwo.gameObject.SetActive(_active);
		DiceTree.gameObject.SetActive(_active);
	}


	/// <summary>
	/// いくつのサイコロを同時に表示するか
	/// </summary>
	/// <param name="_activeCnt">表示するサイコロの数</param>
	/// <param name="_active">表示状態</param>
	private void SetActiveDice( int _activeCnt, bool _active)
	{
		// TWO toggles the second die, TREE toggles the second and third; any other count changes
		// nothing.
		switch(_activeCnt) {
			case (int)DiceAndStock_No.TWO:
				DiceTwo.gameObject.SetActive(_active);
				break;
			case (int)DiceAndStock_No.TREE:
				DiceTwo.gameObject.SetActive(_active);
				DiceTree.gameObject.SetActive(_active);
				break;
		}

	}


	/// <summary>
	/// 決定したサイコロを設定する
	/// </summary>
	/// <param name="_dice">サイコロの出目</param>
	/// <returns>サイコロの数が合わない時false</returns>
	public bool ThrowDice(List<int> _dice)
	{
		// サイコロの数が決められた値と違ったら
		if (DiceCnt != _dice.Count)
		{
			// A count mismatch returns false without animating anything, e.g. DiceCnt 2 with one
			// result.
			return false;
		}

		float diceTime = 0;

		// Die i shows its face on its own animator, and DiceFinish[i] starts its stop pose i * 0.1
		// seconds later (0, 0.1, 0.2 for three dice); index 3 is the sound animator, so the list
		// needs at least four entries.
		for (int i = 0; i < DiceCnt; i++) {
			DiceAnimatorList[i].Play("sug_dice_" + _dice[i]);  // アニメーターを再生
			DiceAnimatorList[3].Play("sug_dice_" + _dice[i]);  // サウンドアニメーター再生
			diceTime = i * 0.1f;						// 再生開始時間
			DiceFinish[i].SetDiceno(_dice[i]);			// サイコロの目の数を設定
			DiceFinish[i].PlayDice(diceTime);           // 待機アニメーション再生後
		}

		return true;
	}


	/// <summary>
	/// サイコロを振る
	/// </summary>
	public void PlayThrowAnimation()
	{
		//　振ってるときの音再生
		DiceAnimatorList[3].Play("dicesound");
			
		// サイコロを１つに
		DiceCnt = 1;
		// The first die is always shown; item 7 or above adds dice at fixed x offsets, keeping the
		// first die's current height.
		DiceOne.gameObject.SetActive(true);
		// アイテム使用時
		if ( UseItemId >= 7 ) {
			float posY = DiceOne.anchoredPosition.y;

			// サイコロ３つ
			if ( UseItemId == 8 ) {
				// Showing dice two and three, then spreading the three dice to x -155, -20 and
				// 115.
				ChangeScale( TreeDiceWidth, TreeDicePosx, true );

				float[] Pos = { -155, -20, 115 };

				DiceOne.anchoredPosition = new Vector2( Pos[0], posY );
				DiceTwo.anchoredPosition = new Vector2( Pos[1], posY );
				DiceTree.anchoredPosition = new Vector2( Pos[2], posY );
			}
			// サイコロ２つ
			else {
				DiceTwo.gameObject.SetActive(true);
				// Two dice sit symmetrically at x -72 and 72.
				float[] Pos = { -72, 72 };

				DiceOne.anchoredPosition = new Vector2( Pos[0], posY );
				DiceTwo.anchoredPosition = new Vector2( Pos[1], posY );
			}
		}
		// アイテム使用時
		if ( UseItemId <= 6 && UseItemId > 0 ) {
			// シャッフルしている状態のアニメーション再生
			int animCount = 0;
			// For items 1 to 6 only the first animator is set to shuffle and DiceCnt stays 1.
			while ( animCount < DiceAnimatorList.Count - 1 ) {

				DiceAnimatorList[0].Play( "sug_dice_Shuffle" );
				animCount++;
			}
		}
		else {

			// Covers id 0 and every id outside 1 to 6; the first die always shuffles and DiceCnt
			// stays 1 unless the id is 7 or 8.
			string diceAnim = "sug_dice_Shuffle";
			// シャッフルしている状態のアニメーションを再生
			DiceAnimatorList[0].Play(diceAnim);
			// サイコロ3つ
			if (UseItemId == 8) {
				DiceAnimatorList[1].Play(diceAnim);
				DiceAnimatorList[2].Play(diceAnim);

				// ThrowDice now expects exactly three results.
				DiceCnt = 3;
			}
			// サイコロ2つ
			if (UseItemId == 7) {
				DiceAnimatorList[1].Play(diceAnim);
				// ThrowDice now expects exactly two results.
				DiceCnt = 2;
			}
		}
	}

	/// <summary>
	/// サイコロを振るボタンのInteractableを設定する
	/// </summary>
	/// <param name="_setinteractable">trueの時押下可</param>
	public void SetInteractableDiceButton(bool _setinteractable)
	{
		// Both throw buttons always end up with the same interactable state.
		if ( DiceThrowButton.interactable != _setinteractable ) {
			DiceThrowButton.interactable = _setinteractable;
		}
		if ( DiceThrowNowButton.interactable != _setinteractable ) {
			DiceThrowNowButton.interactable = _setinteractable;
		}
	}

	/// <summary>
	/// サイコロの移動が完了したときに呼ばれるメソッド
	/// </summary>
	public void MoveFinish()
	{
		// サイコロ一つ目を非表示にする
		DiceOne.gameObject.SetActive(false);
		// 使用したアイテムが０より上
		if ( UseItemId >= 1 ) {
			// The effect display goes back under the table from the front canvas where
			// ChangeParent placed it.
			EffectObj.transform.SetParent(DiceTableGmObj.transform);
			EffectObj.SetActive(false);
			DiceOne.anchoredPosition = InitDicePos;
			// 通常時
			if ( UseItemId == 8 ) {
				ChangeScale(DefaultWidth, DefaultPosx, false);
			}
			else if ( UseItemId == 7 ) {
				DiceTwo.gameObject.SetActive(false);
			}

		}
		// Clearing both the cache and the shared id makes the next throw start without an item,
		// and Update sees no change to react to.
		UseItemId = 0;
		MenuSugorokuConst.UseDiceItemId = UseItemId;
	}

	/// <summary>
	/// ダイスストップ用ボタン、効果表示を一番手前に表示するため、親オブジェクトを変更する
	/// </summary>
	public void ChangeParent()
	{
		// Moving the stop button under MainMenu.ParentCanvasGrop draws it in front; the effect
		// display follows only when an item is in use.
		DiceStopObj.transform.SetParent(MainMenu.ParentCanvasGrop.transform);
		DiceStopObj.SetActive(true);

		if ( UseItemId >= 1 ) {
			EffectObj.transform.SetParent(MainMenu.ParentCanvasGrop.transform);
		}
	}


	/// <summary>
	/// サイコロストップボタン（白い透明の大きなサイコロ)押下時
	/// </summary>
	public void OnTapStopButton()
	{
		// The stop button is returned under the table's child named "Button" if one exists, then
		// hidden before the stored callback runs.
		Transform buttonTrans = DiceTableGmObj.transform.Find("Button");

		// 再びサイコロが押せるようにもとの場所に戻す。
		if ( buttonTrans != null ) {
			DiceStopObj.transform.SetParent(buttonTrans);
		}

		DiceStopObj.SetActive(false);
		
		// 登録されているコールバックを実行する
		if ( DiceStopCallBack != null ) {
			DiceStopCallBack();
		}
	}


	
}
