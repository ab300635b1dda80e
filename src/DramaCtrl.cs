/*
 * Drives a Unity drama scene that holds two dialogue views, a talk view and a story view, along
 * with a cross-fading background and full-screen effects. Start runs Setup once. Setup
 * instantiates the dramaHudFab root, passes canvases and prefabs into TalkView and StoryView, and
 * caches and hides the background images. After that nothing happens until SetMode puts actID in
 * INIT, and the next Update then shows the chosen view. Message, icon, question and end checks go
 * to whichever view matches modeID. Transitions run as coroutines on unscaled time and report
 * completion through changeModeFlag, changeBgFlag and modeEffectFlag, which callers poll through
 * IsChangeMode, IsChangeBG and IsModeEffect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// canvasObj and bgCanvasObj are searched with transform.Find during Setup, so both must be
/// assigned in the Inspector before Start runs.
/// </summary>
public class DramaCtrl : MonoBehaviour
{
	// BGCanvas リファレンス
	[SerializeField]
	private GameObject		bgCanvasObj = null;


	// カンバス リファレンス
	[SerializeField]
	private GameObject		canvasObj = null;
	/// <summary>
	/// This class never reads uiCanvasObj itself; it only passes it to both views through
	/// AttachGameObject.
	/// </summary>
	[SerializeField]
	private GameObject		uiCanvasObj = null;


	// ルートオブジェクト プレハブ
	[SerializeField]
	private GameObject		dramaHudFab = null;

	// テキストオブジェクト プレハブ
	[SerializeField]
	private GameObject		storyTextFab = null;

	// 左右ノードオブジェクト プレハブ
	[SerializeField]
	private GameObject		nodeFabL = null;
	[SerializeField]
	private GameObject		nodeFabR = null;

	// 中央ノードオブジェクト プレハブ
	[SerializeField]
	private GameObject		nodeFabC = null;

	// システムノードオブジェクト プレハブ
	[SerializeField]
	private GameObject		nodeFabS = null;

	// 左右静止画オブジェクト プレハブ
	[SerializeField]
	private GameObject		stillFabL = null;
	[SerializeField]
	private GameObject		stillFabR = null;

	// 右用表情オブジェクト プレハブ
	[SerializeField]
	private GameObject		emoFab01R = null;
	/// <summary>
	/// AttachEmoRPrefab and AttachEmoLPrefab receive the seven expression prefabs of each side in
	/// 01 to 07 order.
	/// </summary>
	[SerializeField]
	private GameObject		emoFab02R = null;
	[SerializeField]
	private GameObject		emoFab03R = null;
	[SerializeField]
	private GameObject		emoFab04R = null;
	[SerializeField]
	private GameObject		emoFab05R = null;
	[SerializeField]
	private GameObject		emoFab06R = null;
	[SerializeField]
	private GameObject		emoFab07R = null;

	// 左用表情オブジェクト プレハブ
	[SerializeField]
	private GameObject		emoFab01L = null;
	[SerializeField]
	private GameObject		emoFab02L = null;
	[SerializeField]
	private GameObject		emoFab03L = null;
	[SerializeField]
	private GameObject		emoFab04L = null;
	[SerializeField]
	private GameObject		emoFab05L = null;
	[SerializeField]
	private GameObject		emoFab06L = null;
	[SerializeField]
	private GameObject		emoFab07L = null;


	// ドラマHUBオブジェクト
	[NonSerialized]
	private GameObject		dramaHubObj = null;	// RootObject

	// TalkView Data
	private	GameObject		talkViewObj = null;
	/// <summary>
	/// SetupTalkView caches this once; answerNumber, cancelCallBack and the mode-switch code use
	/// talkView directly, so they need Setup to have run first.
	/// </summary>
	private	TalkView		talkView = null;
	// StoryView Data
	private	GameObject		storyViewObj = null;
	private	StoryView		storyView = null;

	// BG画像オブジェクト
	private GameObject		bg1Obj = null;
	/// <summary>
	/// bg1Obj holds the visible background and bg2Obj the incoming one. After bg2Obj fades in, its
	/// sprite is copied to bg1Obj and bg2Obj is deactivated.
	/// </summary>
	private GameObject		bg2Obj = null;
	/// <summary>
	/// The effBg pair mirrors the bg pair for the blurred layer used while the mode effect is on in
	/// story mode; SetModeEffectCR also fades effBg1Obj's Image.
	/// </summary>
	private GameObject		effBg1Obj = null;
	private GameObject		effBg2Obj = null;


	// セットアップフラグ
	private bool			setupFlag = false;

	// ドラマ モードID
	private DramaParam.MODE_ID		modeID = DramaParam.MODE_ID.TALK;
	// 動作 ID
	private enum ACT_ID : int {
		STANDBY	=	0,
		INIT,
		MAIN,
		CHANGE,
		END,
	}
	/// <summary>
	/// Only INIT does any work. TalkMain and StoryMain run the matching Init view routine once and
	/// move to MAIN; STANDBY, MAIN and CHANGE leave Update idle.
	/// </summary>
	private ACT_ID			actID = ACT_ID.STANDBY;

	// モード切り替えフラグ
	private bool			changeModeFlag = true;
	// モードエフェクトフラグ
	private bool			modeEffectFlag = false;

	// モード切り替え時間
	private float			changeModeCount = 0.0f;
	/// <summary>
	/// Length of a mode cross-fade in seconds, set by InitChangeMode; a value of zero or below
	/// makes MainChangeModeCR switch in one step.
	/// </summary>
	private float			changeModeMaxTime = 1.0f;
	// 終了時の呼び出し関数
	private System.Action	changeEndfunc = null;

	
	// メインの背景番号
	private int				mainBgNo = 1;

	// BG切り替えフラグ
	private bool			changeBgFlag = true;

	// BG切り替え時間
	private float			changeBgMaxTime = 1.0f;


	//=================================================================
	// プロパティ
	//=================================================================

	// 現在のモード
	public DramaParam.MODE_ID	mode {
		get { return this.modeID; }
	}

	// 選択肢 入力番号
	public int					answerNumber {
		// Reads straight from talkView, so in story mode it still returns the talk view's answer.
		get { return this.talkView.answerNo; }
	}

	// 戻るボタン
	public System.Action 		cancelCallBack {
		// Both views get the same callback, so one handler serves whichever mode is on screen.
		set { this.talkView.cancelCallback = value; this.storyView.cancelCallback = value; }
	}

	// Autoフラグ
	public bool		PushAuto {
		// Reports the talk view's Auto state only in TALK mode; in story mode, or before talkView
		// exists, it returns false.
		get { return (talkView && mode == DramaParam.MODE_ID.TALK) ? talkView.PushAuto : false; }
	}

	// モード切り替えフラグ
	public bool	IsChangeMode {
		// True while no mode cross-fade is running. InitChangeMode clears it and MainChangeModeCR
		// sets it again when the fade ends, so callers can poll it to wait.
		get { return changeModeFlag; }
	}

	// モード エフェクトフラグ
	public bool	IsModeEffect {
		get { return modeEffectFlag; }
	}

	// BG切り替えフラグ
	public bool	IsChangeBG {
		// True while no background fade is running. ChangeBG clears it; it is set again at once
		// for a zero duration, or by ChangeBGCR after the fade's last frame.
		get { return changeBgFlag; }
	}

	//=================================================================
	// MonoBehaviour
	//=================================================================

	//-------------------------------------------------------------
	// StartはMonoBehaviour内部で使用
	// 初期化処理
	//-------------------------------------------------------------
	private IEnumerator	Start()
	{
		// 必要になったらオブジェクト生成する
		Setup();

		// フラグ初期化
		actID = ACT_ID.STANDBY;

		// Both change flags start as true, which means idle, so a caller that polls them before
		// any transition does not wait.
		changeModeFlag = changeBgFlag = true;

		// モードエフェクトはOFF
		modeEffectFlag = false;

		yield break;
	}


	//-------------------------------------------------------------
	// UpdateはMonoBehaviour内部で使用
	// フレーム更新処理メイン
	//-------------------------------------------------------------
	private void	Update()
	{
		// Dispatches every frame on the current mode; any mode other than TALK goes to StoryMain.
		if ( mode == DramaParam.MODE_ID.TALK ) {
			TalkMain();
		} else {
			StoryMain();
		}
	}
	//-------------------------------------------------------------
	// Update から呼ばれるルーチン
	// 会話 処理
	//-------------------------------------------------------------
	private void	TalkMain()
	{
		switch ( actID ) {
		// 初期化
		case ACT_ID.INIT :
			// This runs once per SetMode call, because actID moves to MAIN straight away and
			// SetMode is the only code that sets INIT.
			InitTalkView();
			actID = ACT_ID.MAIN;
			break;
		// 処理
		case ACT_ID.MAIN :
			break;

		}
	}
	//-------------------------------------------------------------
	// Update から呼ばれるルーチン
	// ストーリー 処理
	//-------------------------------------------------------------
	private void	StoryMain()
	{
		switch ( actID ) {
		// 初期化
		case ACT_ID.INIT :
			InitStoryView();
			actID = ACT_ID.MAIN;
			break;
		// 処理
		case ACT_ID.MAIN :
			break;
		}
	}
	

	//-------------------------------------------------------------
	// Startから呼ばれる
	// 初回に必要な初期化処理
	//-------------------------------------------------------------
	private void	Setup()
	{
		// 初回に1回だけ初期化処理
		if ( setupFlag ) return;
		// The flag makes later calls return at once, so the root object and views are built only
		// once.
		setupFlag = true;

		// ルートオブジェクト
		dramaHubObj = Instantiate( dramaHudFab, new Vector3( 0.0f, 0.0f, 0.0f ), Quaternion.identity ) as GameObject;


		// ビュー初期化
		SetupTalkView();
		// dramaHubObj must exist before these calls because both views receive it through
		// AttachGameObject. InitChangeBG then caches and hides the background images.
		SetupStoryView();

		// BGブロック初期化
		InitChangeBG();

		// モデルなどの３dオブジェクトは非表示
		dramaHubObj.SetActive( false );
	}
	//-------------------------------------------------------------
	// Startから呼ばれる
	// TalkViewの初期化
	//-------------------------------------------------------------
	public void		SetupTalkView()
	{
		// Searches for the fixed child names BasePanel and then TalkView; if either is missing,
		// Find returns null and the .gameObject access throws.
		GameObject baseObj = canvasObj.transform.Find( "BasePanel" ).gameObject;

		// 本影に関わる部分?のキャッシュ
		talkViewObj = baseObj.transform.Find( "TalkView" ).gameObject;
		talkView = talkViewObj.GetComponent<TalkView>();

		// 必要なゲームオブジェクトをセットする
		talkView.AttachGameObject( canvasObj, uiCanvasObj, dramaHubObj );

		// ノードラベルの基本プレハブ
		// 左右反転用
		talkView.AttachNodePrefab( nodeFabL, nodeFabR, nodeFabC, nodeFabS );

		//　静止画用の基本プレハブ
		// 左右反転用
		talkView.AttachStillPrefab( stillFabL, stillFabR );

		// 表情用の基本プレハブ
		talkView.AttachEmoRPrefab( emoFab01R, emoFab02R, emoFab03R, emoFab04R, emoFab05R, emoFab06R, emoFab07R );
		talkView.AttachEmoLPrefab( emoFab01L, emoFab02L, emoFab03L, emoFab04L, emoFab05L, emoFab06L, emoFab07L );

		// Setup runs only after every prefab is attached. The view then starts hidden with its
		// buttons off until InitTalkView shows it.
		talkView.Setup();
		talkView.DisplayFlag = false;
		talkView.SetDispAllButton( false );
	}
	//-------------------------------------------------------------
	// Startから呼ばれる
	// StoryViewの初期化
	//-------------------------------------------------------------
	public void		SetupStoryView()
	{
		GameObject baseObj = canvasObj.transform.Find( "BasePanel" ).gameObject;

		// 本影に関わる部分?のキャッシュ
		storyViewObj = baseObj.transform.Find( "StoryView" ).gameObject;
		storyView = storyViewObj.GetComponent<StoryView>();

		// 必要なゲームオブジェクトをセットする
		storyView.AttachGameObject( canvasObj, uiCanvasObj, dramaHubObj );

		// ストーリーテキストの基本プレハブ
		storyView.AttachTextPrefab( storyTextFab );

		storyView.Setup();
		storyView.DisplayFlag = false;
		storyView.SetDispAllButton( false );
	}


	// 各ビューが持つ関数が元ですが
	// コマンドには部分的にしか使用されないため
	// 直接コマンドから呼ぶのではなく

	//　セットメッセージ
	public bool		SetMessage( ref DramaScript.Order order, float wait = 0.0f )
	{
		// The component is looked up on every call rather than cached, so it follows whichever
		// view modeID selects when the call is made.
		BaseView baseView = null;
		if ( mode == DramaParam.MODE_ID.TALK ) {
			baseView = talkViewObj.GetComponent<BaseView>();
		} else {
			baseView = storyViewObj.GetComponent<BaseView>();
		}

		return baseView.SetMessage( ref order, wait );
	}

	//　セットアイコン
	public bool		SetIcon( ref DramaScript.Order order, int iconNo )
	{
		// Icons and questions exist only in the talk view; in story mode these methods return
		// false and never reach talkView.
		if ( mode != DramaParam.MODE_ID.TALK ) return false;

		// Accepts iconNo values from 0 to 7 inclusive; any other value returns false before
		// talkView is called.
		if ( iconNo < 0 || iconNo > 7 ) return false;

		return talkView.SetIcon( ref order, iconNo, 0.0f );
	}

	//　セット選択肢
	public bool		SetQuestion( ref DramaScript.Order order, List<string> questionList )
	{
		if ( mode != DramaParam.MODE_ID.TALK ) return false;

		// A list with more than three entries is refused with false; a shorter list is passed on
		// unchanged.
		if ( questionList.Count < 0 || questionList.Count > 3 ) return false;

		return talkView.SetQuestion( ref order, questionList, 0.0f );
	}

	// 全て終了したかの確認
	public bool		CheckAllEnd()
	{
		BaseView baseView = null;
		if ( mode == DramaParam.MODE_ID.TALK ) {
			baseView = talkViewObj.GetComponent<BaseView>();
		} else {
			baseView = storyViewObj.GetComponent<BaseView>();
		}

		return baseView.CheckAllEnd();
	}

	// 最終的に終了したかの確認
	public bool		CheckEnd()
	{
		BaseView baseView = null;
		if ( mode == DramaParam.MODE_ID.TALK ) {
			baseView = talkViewObj.GetComponent<BaseView>();
		} else {
			baseView = storyViewObj.GetComponent<BaseView>();
		}

		// CheckAllEnd and CheckEnd ask only the view of the current modeID, so during a switch
		// they report on whichever mode was last set.
		return baseView.CheckEnd();
	}



	//-------------------------------------------------------------
	// Updateから呼ばれる
	// TalkViewの初期化
	//-------------------------------------------------------------
	private void	InitTalkView()
	{
		// Runs on the first Update after SetMode(TALK). It hands over the Auto state from the
		// negated storyView.PushAuto and resets the panel's CanvasGroup alpha to 1, which an
		// earlier cross-fade away from talk mode leaves at 0.
		CanvasGroup canGrpObj = talkViewObj.GetComponent<CanvasGroup>();

		// TalkView切り替え
		talkView.DisplayFlag = true;
		storyView.DisplayFlag = false;
		storyView.SetDispAllButton( false );

		// すべての透明度
		talkView.SetAlphaAllButton( 1.0f );
		// すべてのボタンを表示
		talkView.SetDispAllButton( true );

		// Autoボタン
		talkView.EventChangeAutoButton( !storyView.PushAuto );

		// アルファ値を元に戻す
		canGrpObj.alpha = 1.0f;
	}
	//-------------------------------------------------------------
	// Updateから呼ばれる
	// StoryViewの初期化
	//-------------------------------------------------------------
	private void	InitStoryView()
	{
		// Mirrors InitTalkView for story mode: it hides the talk buttons but leaves their alpha
		// unchanged.
		CanvasGroup canGrpObj = storyViewObj.GetComponent<CanvasGroup>();

		// StoryView切り替え
		storyView.DisplayFlag = true;
		storyView.SetDispAllButton( true );
		talkView.DisplayFlag = false;
		talkView.SetDispAllButton( false );

		// Autoボタン
		storyView.EventChangeAutoButton( !talkView.PushAuto );

		// アルファ値を元に戻す
		canGrpObj.alpha = 1.0f;
	}


	//-------------------------------------------------------------
	//　次のビューが現れてくるまでの待機時間をとるモード切り替え
	//-------------------------------------------------------------
	public void		InitChangeMode( float time = 1.0f, System.Action endfunc = null )
	{
		// フラグ初期化
		changeModeFlag = false;

		// モード終了時にモードエフェクトが終了しているか
		modeEffectFlag = false;


		// 変数初期化
		changeModeCount = 0.0f;
		changeModeMaxTime = time;

		// 終了時の呼び出し関数
		changeEndfunc = endfunc;

		// 次の変化値
		actID = ACT_ID.CHANGE;
	
		// ノードボタン
		talkView.EnableAllButton( false );


		// This only fades; it does not change modeID. The caller still has to call SetMode, and
		// because actID is now CHANGE, Update stays idle until that call.
		StartCoroutine( MainChangeModeCR() );
	}
	//-------------------------------------------------------------
	// InitChangeModeから呼ばれる
	//-------------------------------------------------------------
	private IEnumerator	MainChangeModeCR()
	{
		// ノードビューなら
		CanvasGroup canGrpObj = null;
		BaseView cNowView = null;
		BaseView cNextView = null;
		// changeMode is true when leaving the story view and false when leaving the talk view. It
		// decides which CanvasGroup fades out and in which direction the talk buttons fade.
		bool changeMode = (mode == DramaParam.MODE_ID.TALK) ? false : true;
		if ( !changeMode ) {
			canGrpObj = talkViewObj.GetComponent<CanvasGroup>();
			cNowView = talkViewObj.GetComponent<BaseView>();
			cNextView = storyViewObj.GetComponent<BaseView>();
		// ストーリービューなら
		} else {
			canGrpObj = storyViewObj.GetComponent<CanvasGroup>();
			cNowView = storyViewObj.GetComponent<BaseView>();
			cNextView = talkViewObj.GetComponent<BaseView>();
		}

		// 補助ボタンを表示
		talkView.SetDispAllButton( true );

		// 次のビューを見えるようにしておく
		cNextView.DisplayFlag = true;

		// 次に表示されるテキストオブジェクトをすべて削除する
		cNextView.DeleteTextObject();

		// 切り替わり演出時間が0なら
		if ( changeModeMaxTime <= 0.0f ) {
			// 補助ボタンを表示部分も非表示に
			if ( !changeMode ) {
				// For an instant switch, leaving talk mode hides the talk buttons completely,
				// while leaving story mode leaves them fully opaque for the talk view that
				// follows.
				talkView.SetAlphaAllButton( 0.0f );
				talkView.SetDispAllButton( false );
			} else {
				talkView.SetAlphaAllButton( 1.0f );
			}

			// 現在のビューを非表示
			cNowView.DisplayFlag = false;

			// フラグを戻す
			changeModeFlag = true;

		// 切り替わり演出時間がある場合
		} else {
			// Unscaled time is added before each step, so the fade ignores Time.timeScale and has
			// already advanced on its first frame. For example, a 1 s fade at 60 fps moves per by
			// about 0.0167 per frame and reaches 1 after about 60 frames.
			while ( !changeModeFlag ) {
				// カウントを進める
				changeModeCount += Time.unscaledDeltaTime;
				// 切り替え時間を超えないように
				if ( changeModeCount >= changeModeMaxTime ) {
					changeModeCount = changeModeMaxTime;
				}

				// 途中経過比を算出
				// カウント数 / 最大時間 < 1.0f
				float per = changeModeCount / changeModeMaxTime;

				// 現在のビューを非表示
				canGrpObj.alpha = 1.0f - per;

				// 補助ボタンを表示部分
				if ( !changeMode ) {
					// When leaving talk, the buttons fade out with the panel; when leaving story,
					// they fade in so that they are opaque as the talk view arrives.
					talkView.SetAlphaAllButton( 1.0f - per );
				} else {
					talkView.SetAlphaAllButton( per );
				}

				// 静止画像のアルファを設定
				cNowView.SetAlpha4LinkBg( 1.0f - per );
				// The two linked backgrounds cross-fade in step: at per 0.25 the current one is at
				// alpha 0.75 and the next one at 0.25.
				cNextView.SetAlpha4LinkBg( per );

				// 切り替え時間が終わったら
				if ( changeModeCount >= changeModeMaxTime ) {
					// 現在のビューを非表示
					cNowView.DisplayFlag = false;

					// フラグを戻す
					changeModeFlag = true;
					// The outgoing view is hidden only at the end, and its CanvasGroup is left at
					// alpha 0 until its Init routine restores it.
					break;
				}
				// 通常制御
				yield return null;
			}
		}

		// 終了時の呼び出し関数
		if ( changeEndfunc != null ) {
			// The callback runs after the fade, or at once for a zero duration, and before the
			// outgoing view's text objects are deleted.
			changeEndfunc();
		}

		// 次に表示されるテキストオブジェクトをすべて削除する
		cNowView.DeleteTextObject();

		// 処理終了
		yield break;
	}


	//-------------------------------------------------------------
	// モードを設定
	//-------------------------------------------------------------
	public void		SetMode( DramaParam.MODE_ID mode = DramaParam.MODE_ID.TALK )
	{
		// Setting INIT makes the next Update run InitTalkView or InitStoryView for the new mode.
		modeID = mode;
		actID = ACT_ID.INIT;

		// ストーリーの時は非表示
		if ( modeID == DramaParam.MODE_ID.STORY ) {
			// Re-enables the talk buttons in talk mode, which undoes the EnableAllButton(false)
			// call in InitChangeMode.
			talkView.EnableAllButton( false );
		} else {
			talkView.EnableAllButton( true );
		}
	}



	//-------------------------------------------------------------
	// BGの変更割当初期化
	//-------------------------------------------------------------
	public void		InitChangeBG()
	{
		// Caches the cross-fade and effect Images under bgCanvasObj's BasePanel by fixed names.
		// BG1, BG2 and EffectBG2 stay inactive until the first ChangeBG.
		GameObject baseObj = bgCanvasObj.transform.Find( "BasePanel" ).gameObject;

		GameObject bgObj = baseObj.transform.Find( "DramaBG" ).gameObject;
		if ( bgObj == null ) {
			Debug.LogError( "null access" );
		}
		// 切り替え用
		bg1Obj = bgObj.transform.Find( "BG1" ).gameObject;
		bg2Obj = bgObj.transform.Find( "BG2" ).gameObject;

		// エフェクト用
		effBg1Obj = baseObj.transform.Find( "EffectBG1" ).gameObject;
		effBg2Obj = baseObj.transform.Find( "EffectBG2" ).gameObject;

		// 隠しておく
		bg1Obj.SetActive( false );
		bg2Obj.SetActive( false );

		effBg2Obj.SetActive( false );
	}


	//-------------------------------------------------------------
	// BGの変更処理
	// 画像0 No以下で無色
	// No  > 0以下で変更
	//-------------------------------------------------------------
	public void		ChangeBG( int bgno = 0, float time = 2.0f )
	{
		// BG画像
		Image bg1Image = bg1Obj.GetComponent<Image>();
		Image bg2Image = bg2Obj.GetComponent<Image>();

		// ファイル名
		string name = DramaFileManager.BgStr( 1 );

		// 背景なし特殊処理
		if ( bgno <= 0 ) {
			// 単色表示
			bg1Image.type = Image.Type.Sliced;
			// When bgno is 0 or below, background 1's sprite is loaded but drawn as Sliced, and
			// mainBgNo is kept, so a later story-mode effect still blurs the last real background.
			bg2Image.type = Image.Type.Sliced;

		// 通常処理
		} else {
			// メイン番号
			mainBgNo = bgno;
			// 画像ファイル名取得
			name = DramaFileManager.BgStr( mainBgNo );

			// 通常画像表示
			bg1Image.type = Image.Type.Simple;
			bg2Image.type = Image.Type.Simple;
		}

		// 適正値に
		if ( time < 0.0f ) {
			// A negative duration is clamped to 0, which the inner ChangeBG treats as an instant
			// swap.
			time = 0.0f;
		}

		// 画像変更
		ChangeBG( name, time );
	}
	//-------------------------------------------------------------
	// BGの変更 呼び出し関数内部処理
	//-------------------------------------------------------------
	private void	ChangeBG( string name, float time = 2.0f )
	{
		// BG画像
		Image bg1Image = bg1Obj.GetComponent<Image>();
		Image bg2Image = bg2Obj.GetComponent<Image>();

		// アクティブに
		bg1Obj.SetActive( true );
		// The new sprite goes into bg2 at alpha 0 so that it can fade in over bg1.
		bg2Obj.SetActive( true );

		// 完全透明
		bg2Image.color = new Color ( 1.0f, 1.0f, 1.0f, 0.0f );
		// アップする画像
		bg2Image.sprite = DramaSystem.FileManager.GetSprite( name );

		// The blurred layer takes part only while the mode effect is on in STORY mode; it loads
		// the sprite whose name is the background name with _blur appended.
		bool isEffectBgChange = modeEffectFlag && DramaParam.MODE_ID.STORY == modeID;

		// エフェクトBG画像
		Image effBg1Image = null;
		Image effBg2Image = null;

		// エフェクト画像
		if ( isEffectBgChange ) {
			effBg1Image = effBg1Obj.GetComponent<Image>();
			effBg2Image = effBg2Obj.GetComponent<Image>();

			effBg1Obj.SetActive( true );
			effBg2Obj.SetActive( true );
			
			// 完全透明
			effBg2Image.color = new Color ( 1.0f, 1.0f, 1.0f, 0.0f );
			// アップする画像
			effBg2Image.sprite = DramaSystem.FileManager.GetSprite( name + "_blur" );
		}

		// フラグ初期化
		changeBgFlag = false;

		// changeBgFlag is cleared before the branch, so IsChangeBG stays false for the whole fade;
		// with a time of 0 the swap finishes inside this call.
		changeBgMaxTime = time;
		// 適正値に
		if ( changeBgMaxTime <= 0.0f ) {
			// 即時入れ替え
			bg1Image.sprite = bg2Image.sprite;
			bg2Obj.SetActive( false );

			// 終了
			changeBgFlag = true;

			//エフェクト画像も同時に
			if ( isEffectBgChange ) {
				effBg1Image.sprite = effBg2Image.sprite;
				effBg2Obj.SetActive( false );
			}

		// 時間がかかる場合
		} else {
			// StartCoroutine runs ChangeBGCR up to its first yield inside this call, so the first
			// alpha update happens immediately.
			StartCoroutine( ChangeBGCR() );
		}
	}

	//-------------------------------------------------------------
	// ChaneBGから呼び出される
	//-------------------------------------------------------------
	private IEnumerator		ChangeBGCR()
	{
		// BG画像
		Image bg1Image = bg1Obj.GetComponent<Image>();
		Image bg2Image = bg2Obj.GetComponent<Image>();

		bool isEffectBgChange = modeEffectFlag && DramaParam.MODE_ID.STORY == modeID;

		// エフェクトBG画像
		Image effBg1Image = isEffectBgChange ? effBg1Obj.GetComponent<Image>() : null;
		Image effBg2Image = isEffectBgChange ? effBg2Obj.GetComponent<Image>() : null;

		// 色更新ラムダ式
		System.Action<float, float> ColorUpdateLambda = (float a1, float a2)
		=> {
			// The fade loop passes 0 for a1, so bg1 is transparent and only bg2 shows, rising from
			// alpha 0.
			bg1Image.color = new Color( 1.0f, 1.0f, 1.0f, a1 );
			bg2Image.color = new Color( 1.0f, 1.0f, 1.0f, a2 );

			if ( isEffectBgChange ) {
				// The lower effect layer is tinted half grey, while the upper one copies bg2's
				// white colour and alpha.
				effBg1Image.color = new Color ( 0.5f, 0.5f, 0.5f, a1 );
				effBg2Image.color = bg2Image.color;
			}
		};

		// 変数初期化
		float bgCount = 0.0f;

		// Example: with changeBgMaxTime 2 at 60 fps, per is 0 on the first frame, reaches 0.5
		// after about 60 frames and 1 after about 120; one more frame then passes before both
		// layers are set opaque.
		while ( !changeBgFlag ) {
			// 経過時間がMaXを超えない処理
			if ( bgCount >= changeBgMaxTime ) {
				bgCount = changeBgMaxTime;
			}

			// 途中経過比を算出
			// カウント数 / 最大時間 < 1.0f
			float per = bgCount / changeBgMaxTime;
			// 色を変える
			ColorUpdateLambda( 0.0f, per );

			// 経過時間が最大時間を超えたら
			if ( bgCount >= changeBgMaxTime ) {
				// スプライトを入れ替える
				bg1Image.sprite = bg2Image.sprite;

				// エフェクト画像の場合
				if ( isEffectBgChange ) {
					effBg1Image.sprite = effBg2Image.sprite;
				}

				// 一週挟まないと後片付けでとられて白くなる
				// 次フレームで入れ替える
				yield return null;
				// 一律１
				ColorUpdateLambda( 1.0f, 1.0f );

				// non Activeにして負荷を下げる
				bg2Obj.SetActive( false );

				// エフェクト画像の場合
				if ( isEffectBgChange ) {
					effBg2Obj.SetActive( false );
				}

				// 完了
				changeBgFlag = true;
				// The flag is set only after that extra frame and the cleanup, so IsChangeBG stays
				// false until bg2 has been deactivated.
				break;
			}

			// カウント
			bgCount += Time.unscaledDeltaTime;

			// ループ
			yield return null;
		}
		yield break;
	}


	//-------------------------------------------------------------
	// スクリーンエフェクトセット
	//-------------------------------------------------------------
	public Coroutine SetScreenEffect( string type, string flag )
	{
		// Returns the Coroutine so that a caller can yield on it and wait for the effect to
		// finish.
		return StartCoroutine( SetScreenEffectCR( type, flag ) );
	}
	//-------------------------------------------------------------
	// SetScreenEffect から呼ばれる
	//-------------------------------------------------------------
	private IEnumerator		SetScreenEffectCR( string type, string flag )
	{
		// OFFなら
		if ( flag == "OFF" || flag == "off" ) {
			// エフェクトを解除
			yield return StartCoroutine( SetScreenColorEffectCR( false, false ) );
			// flag is compared only with OFF and off; any other value applies type.
			yield return StartCoroutine( SetScreenBlurEffectCR( false ) );
			
		// OFF出なかったら
		} else {
			// フラグがあった
			switch( type ) {
			// NONE
			case "NONE" :
			// none
			case "none" :
				// エフェクトを解除
				yield return	StartCoroutine( SetScreenColorEffectCR( false, false ) );
				yield return	StartCoroutine( SetScreenBlurEffectCR( false ) );
				break;
			// セピア
			case "SEPIA" :
			// Sepia
			case "sepia" :
				// エフェクトを掛ける
				yield return	StartCoroutine( SetScreenColorEffectCR( true, false ) );
				// Each call turns on one of sepia or grayscale and turns off the other; none of
				// the sepia, grayscale and shake cases changes blur.
				break;
			// グレー
			case "GRAYSCALE" :
			// gray
			case "grayscale" :
				// エフェクトを掛ける
				yield return	StartCoroutine( SetScreenColorEffectCR( false, true ) );
				break;
			// シェイク
			case "SHAKE" :
			// shake
			case "shake" :
				// エフェクトを掛ける
				yield return	StartCoroutine( SetScreenShakeEffectCR() );
				break;
			// 未定義
			default :
				// エフェクトを解除
				yield return	StartCoroutine( SetScreenColorEffectCR( false, false ) );
				// Unmatched names, including mixed case such as Sepia, end up here and clear
				// colour and blur in the same way as NONE.
				yield return	StartCoroutine( SetScreenBlurEffectCR( false ) );
				break;
			}
		}
		yield break;
	}
	//-------------------------------------------------------------
	// SetScreenEffect から呼ばれる
	//-------------------------------------------------------------
	private IEnumerator		SetScreenColorEffectCR( bool sepia, bool gray )
	{
		// SepiaTone and Grayscale are read from the parent of bgCanvasObj, so both components must
		// be on that object.
		GameObject obj = bgCanvasObj.transform.parent.gameObject;

		// エフェクトをセット
		SepiaTone sepiaToneComp = obj.GetComponent<SepiaTone>();
		Grayscale grayscaleComp = obj.GetComponent<Grayscale>();

		// エフェクトが変わらないなら処理を抜ける
		if ( sepia == sepiaToneComp.enabled && gray == grayscaleComp.enabled ) {
			// When both components already match the request, no fade plays and the coroutine ends
			// at once.
			yield break;
		}

		// フェードアウトして
		yield return GlobalFade.Fade( 0.49f, 0.0f, 1.0f, Color.black );
		// 変更
		sepiaToneComp.enabled = sepia;
		// The switch happens between the fade-out and fade-in calls, so it is hidden under the
		// black fade.
		grayscaleComp.enabled = gray;
		// フェードインして
		yield return GlobalFade.Fade( 0.49f, 1.0f, 0.0f, Color.black );


		yield break;
	}
	//-------------------------------------------------------------
	// SetScreenEffect から呼ばれる
	//-------------------------------------------------------------
	private IEnumerator		SetScreenShakeEffectCR()
	{
		GameObject baseObj = canvasObj.transform.Find( "BasePanel" ).gameObject;

		// フラグ初期化
		bool shake = true;
		float rate = 0.0f;
		float speed = 0.03575f;
		// rate grows by speed times delta times 60, which is 0.03575 per frame at 60 fps, so the
		// loop lasts about 28 frames, roughly 0.47 s of unscaled time.
		float range = 40.0f;

		// ベース位置
		Vector3 basePos = baseObj.transform.localPosition;
		// シェイクループ
		while ( rate < 1.0f ) {
			// シェイク
			if ( shake ) {
				// 範囲を決めて
				baseObj.transform.localPosition = new Vector3( UnityEngine.Random.Range( -range, range ), UnityEngine.Random.Range( -range, range ), basePos.z );
				// 50%超えれば範囲変更
				if ( rate >= 0.5f ) {
					// An offset is applied only every other frame as shake toggles. Once rate
					// passes 0.5, range shrinks by 10 percent on each shaking frame, for example
					// 40, then 36, then 32.4.
					range *= 0.9f;
				}
			}
			// フラグ送り
			shake = !shake;

			// 経過時間
			rate += speed * Time.unscaledDeltaTime * 60.0f;

			// 処理ループ
			yield return null;
		}
		// Restores the position captured before the loop; only its z was kept while shaking.
		baseObj.transform.localPosition = basePos;

		// 間を置く
		yield return	DramaSystem.DramaWaitForSeconds( 0.25f );
		yield break;
	}
	//-------------------------------------------------------------
	// SetScreenEffect から呼ばれる
	//-------------------------------------------------------------
	private IEnumerator		SetScreenBlurEffectCR( bool blur )
	{
		// Ramps blur from iterations 0 and spread 0 up to 3 and 0.6, or back down again, over the
		// same rate loop as the shake.
		GameObject obj = bgCanvasObj.transform.parent.gameObject;

		// エフェクトをセット
		Blur blurComp = obj.GetComponent<Blur>();

		// エフェクトが変わらないなら処理を抜ける
		if ( blur == blurComp.enabled ) {
			yield break;
		}

		// 増加か減少かで符号を変更
		int sign = 1;

		// 変数初期化
		float iterationsRate = 0.0f;
		float blurSpreadRate = 0.0f;

		// ぼやかしを掛ける
		if ( blur ) {
			// 変数初期化
			blurComp.enabled = true;
			blurComp.iterations = 0;
			blurComp.blurSpread = 0.0f;
			iterationsRate = 0.0f;
			blurSpreadRate = 0.0f; 

			sign = 1;

		// ぼやかしを解除
		} else {
			// 変数初期化
			blurComp.iterations = 3;
			blurComp.blurSpread = 0.6f;
			iterationsRate = 3.0f;
			blurSpreadRate = 0.6f; 

			sign = -1;
		}

		// フラグ初期化
		float rate = 0.0f;
		float speed = 0.03575f;
		// div is about 27.97, so each frame moves iterationsRate by 0.10725 and blurSpreadRate by
		// 0.02145, a fixed step per frame. The values after the loop are therefore set explicitly.
		float div = (1.0f / speed);

		while ( rate < 1.0f ) {
			// 割合を変更
			iterationsRate += (3.0f / div) * sign;
			blurSpreadRate += (0.6f / div) * sign;

			// 変更
			blurComp.iterations = (int)iterationsRate;
			blurComp.blurSpread = blurSpreadRate;

			// 経過時間
			rate += speed * Time.unscaledDeltaTime * 60.0f;

			// 処理ループ
			yield return null;
		}

		// 効果があれば
		if ( blur ) {
			blurComp.iterations = 3;
			blurComp.blurSpread = 0.6f;
		// 効果がなければ
		} else {
			// When blur is being removed, the component is disabled only at the end, so the blur
			// stays visible while it ramps down.
			blurComp.enabled = false;
			blurComp.iterations = 0;
			blurComp.blurSpread = 0.0f;
		}

		// 間を置く
		yield return	DramaSystem.DramaWaitForSeconds( 0.25f );
		yield break;
	}


	//-------------------------------------------------------------
	// モードエフェクトセット
	//-------------------------------------------------------------
	public Coroutine	SetModeEffect( bool flag )
	{
		// Returns the Coroutine so that callers can wait for the fade and the pause that follows
		// it.
		return StartCoroutine( SetModeEffectCR( flag ) );
	}
	//-------------------------------------------------------------
	// SetModeEffect から呼ばれる
	//-------------------------------------------------------------
	private IEnumerator		SetModeEffectCR( bool flag )
	{
		// 状態が変わらないなら処理を抜ける
		if ( modeEffectFlag == flag ) {
			// A request that matches modeEffectFlag ends at once; because the flag is written only
			// at the end, a request made during a fade is not filtered out.
			yield break;
		}

		// 画像を動的に変更するのでキャッシュ
		Image effectBgImage = effBg1Obj.GetComponent<Image>();

		// フラグ設定前に画像を変更しておく
		if ( flag ) {
			// ファイル名取得前提で分岐
			string effectBgName = null;
			// 会話モードなら
			if ( modeID == DramaParam.MODE_ID.TALK ) {
				// 黒背景名
				effectBgName = "bg_mask_gray";

				// オブジェクト取得
				GameObject bgObj = dramaHubObj.transform.Find( effectBgName ).gameObject;
				if ( bgObj == null ) {
					Debug.LogWarning( "Fails not find GameObject. (" + effectBgName + ")" );
					yield break;
				}

				// スプライト画像取得
				SpriteRenderer sprRender = bgObj.GetComponent<SpriteRenderer>();
				// In TALK mode the effect image copies the sprite of the bg_mask_gray child of
				// dramaHubObj; in STORY mode it loads the blurred sprite for mainBgNo. Turning the
				// effect off keeps the current sprite.
				effectBgImage.sprite = sprRender.sprite;

			// ストーリーモードなら
			} else {
				// 背景画像
				effectBgName = DramaFileManager.BgBlurStr( mainBgNo );

				// スプライト画像取得
				effectBgImage.sprite = DramaSystem.FileManager.GetSprite( effectBgName );
			}
		}

		// フラグ初期化
		float	startAlpha = flag ? 0.0f : 1.0f;
		float	endAlpha = 1.0f - startAlpha;

		Color	val = new Color ( 1.0f, 1.0f, 1.0f, startAlpha );
		// The first frame is drawn in white at startAlpha; after that the loop uses the half-grey
		// colour.
		Color	effVal = new Color ( 0.5f, 0.5f, 0.5f, startAlpha );

		// 完全透明
		effectBgImage.color = val;

		// フレーム更新待ち
		yield return null;

		// フラグ初期化
		float rate = 0.0f;
		float speed = 0.03575f;

		while ( rate < 1.0f ) {
			// Mathf.Abs(startAlpha - rate) gives rate when turning the effect on and 1 minus rate
			// when turning it off. The loop takes about 28 frames at 60 fps, and endAlpha then
			// sets the exact final value.
			effVal.a = Mathf.Abs( startAlpha - rate );
			effectBgImage.color = effVal;

			// 経過時間
			rate += speed * Time.unscaledDeltaTime * 60.0f;

			// 処理ループ
			yield return null;
		}
		// 最終値
		effVal.a = endAlpha;
		effectBgImage.color = effVal;

		// 間を置く
		yield return	DramaSystem.DramaWaitForSeconds( 0.25f );

		// エフェクトorエフェクト解除完了
		modeEffectFlag = flag;
		yield break;
	}
	//-------------------------------------------------------------
	// モードエフェクトOFF
	//-------------------------------------------------------------
	public void		SetEffectEnd( bool flag )
	{
		// Sets the flag directly, without any fade or sprite change; ChangeBG reads the new value
		// on its next call.
		modeEffectFlag = flag;
	}

}
