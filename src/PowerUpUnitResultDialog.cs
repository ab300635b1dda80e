/*
 * Fills in and sizes the result dialog shown after a stat is raised. Show first opens the base
 * class's generic OK dialog with the callback, then sets the title from the stat and writes the
 * before and after values for level, stat and total level. It then fills one ability row per skill
 * name, hides the rest, and grows the background height to fit the rows. Start and Update only set
 * and check an initialization flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// 強化した際のダイアログ
/// </summary>
public class PowerUpUnitResultDialog : PopUpBase {

	//----------------------------------------------------------------------

	/* 定数 */
	/** ウィンドウサイズ */
	private readonly Vector2 DEFAULT_WINDOW_SIZE = new Vector2( 822f, 690f );
	/** スキルアイテムの高さ */
	private readonly int ABILITY_ITEM_HEIGHT = 64;

	//----------------------------------------------------------------------

	/* シリアライズ変数 */
	[SerializeField] private RectTransform			Back;			// 背景
	[SerializeField] private Text					Title;			// タイトル
	[SerializeField] private Text					NowLevel;		// 現在のレベル
	[SerializeField] private Text					NextLevel;		// 次のレベル
	[SerializeField] private Text					NowStatus;		// 現在のステータス
	[SerializeField] private Text					NextStatus;		// 次のステータス
	[SerializeField] private Text					NowTotalLevel;	// 現在のトータルレベル
	[SerializeField] private Text					NextTotalLevel;	// 次のトータルレベル
	[SerializeField] private RectTransform			AbilityParent;	// 習得スキルの親オブジェクト
	/// <summary>
	/// Show fills these rows in list order and uses the list's length as the row limit.
	/// </summary>
	[SerializeField] private List<AbilityName>		AbilityNames;	// 習得スキル
	[SerializeField] private CommonButton			_OkButton;		// OKボタン

	// 能力名
	[Serializable]
	public class AbilityName {
		public GameObject	Parent;
		public Text			Name;
	}

	//----------------------------------------------------------------------

	// Okボタン取得用プロパティ
	public CommonButton OkButton { get { return _OkButton; } }

	//----------------------------------------------------------------------

	// 変数
	private bool isInitialized = false;		// 初期化したか

	//----------------------------------------------------------------------

	/** 初期化 */
	IEnumerator Start() {

		// Both assignments run in the first Start frame, so the flag is true before the coroutine
		// ends.
		isInitialized = false;

		isInitialized = true;

		yield break;
	}

	//----------------------------------------------------------------------

	// Updateは1フレームごとに1回呼ばれる
	void Update() {

		/* 初期化を行っていない */
		if( !isInitialized ) {
			return;
		}
	}

	//----------------------------------------------------------------------

	/* 強化時に呼ぶ */
	public void Show( MenuEnums.STATUS _status, int _nowLv, int _nextLv, int _nowSt, int _nextSt, int _nowTotalLv, int _nextTotalLv, 
	                  List<string> _skillName,
	                  Action _endCallBack ) {

		// ダイアログを生成
		DispGenericDialog_OK( true, ShowStyle.Scale, _endCallBack );

		// ステータスごとにメッセージを表示
		switch( _status ) {
		// A status with no case here leaves the title text as it was before the call.
		case MenuEnums.STATUS.hp:	Title.text = TextManager.GetOutGameTextByLabel( "wrd_p_HP" );	break;
		case MenuEnums.STATUS.mp:	Title.text = TextManager.GetOutGameTextByLabel( "wrd_p_MP" );	break;
		case MenuEnums.STATUS.str:	Title.text = TextManager.GetOutGameTextByLabel( "wrd_p_ATK" );	break;
		case MenuEnums.STATUS.def:	Title.text = TextManager.GetOutGameTextByLabel( "wrd_p_DEF" );	break;
		case MenuEnums.STATUS.mstr:	Title.text = TextManager.GetOutGameTextByLabel( "wrd_p_MATK" );	break;
		case MenuEnums.STATUS.mdef:	Title.text = TextManager.GetOutGameTextByLabel( "wrd_p_MDEF" );	break;
		}

		// ステータス設定
		NowLevel.text		= _nowLv.ToString();
		NextLevel.text		= _nextLv.ToString();
		NowStatus.text		= _nowSt.ToString();
		NextStatus.text		= _nextSt.ToString();
		NowTotalLevel.text	= _nowTotalLv.ToString();
		NextTotalLevel.text	= _nextTotalLv.ToString();

		// スキル情報の設定
		int cnt = 0;
		// AbilityNames must hold at least as many entries as _skillName has names, because cnt
		// indexes it directly.
		foreach( string skillname in _skillName ) {

			// The string "0" shows the inheritance-release text; any other name is inserted into
			// the learning label.
			if( skillname != "0" ) {
				AbilityNames[cnt].Name.text = TextManager.InsertValueOutLabel( "txt_w_Learning", skillname );
			}
			else {
				AbilityNames[cnt].Name.text = TextManager.GetOutGameTextByLabel( "txt_w_InheritanceRelease" );
			}

			AbilityNames[cnt].Parent.SetActive( true );
			cnt++;
		}
		// Rows past the number of names are hidden, so rows left active by an earlier Show call
		// don't stay visible.
		for( ; cnt < AbilityNames.Count; cnt++ ) {
			AbilityNames[cnt].Parent.SetActive( false );
		}

		// 習得したスキルの数で背景のサイズを変える
		if( _skillName.Count == 0 ) {
			Back.sizeDelta = DEFAULT_WINDOW_SIZE;
		}
		else {
			// With 2 skills the height is 690 + 64*2 + 40 = 858 and the width stays 822. The extra
			// 40 is added only when at least one skill is present.
			Back.sizeDelta = new Vector2( DEFAULT_WINDOW_SIZE.x, DEFAULT_WINDOW_SIZE.y + ABILITY_ITEM_HEIGHT * _skillName.Count + 40.0f );
		}
	}
}
