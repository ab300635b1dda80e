/*
 * Builds a paged grid of unit icons for party editing and switches pages by arrow buttons or
 * horizontal swipes. Init calls GetAPI, which gets units from tutorial data or an HTTP request and
 * passes them to CreateUnitList. CreateUnitList instantiates one page prefab per block of fifteen
 * units and gathers every icon into UnitIconList. It then sorts the icons with the saved
 * PartyEditUnit setting and spreads them back over the pages through Reposition. Static members go
 * through _instance, which Awake sets and OnDestroy clears, so they need a live scene instance.
 * SwipeChenge starts the SetSlideObj coroutine, and IsScroll blocks further switches until that
 * slide finishes.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using NORVIRIX;

/// <summary>
/// ユニットリストマネージャー
/// </summary>
public class PartyEditUnitListManager : MonoBehaviour
{
	/// <summary>
	/// Page indicator: two labels for the current and total page numbers, plus a parent object that
	/// IsActive only shows or hides.
	/// </summary>
	[Serializable]
	public class PageView
	{
		[SerializeField] private UnityEngine.UI.Text	Current;
		[SerializeField] private UnityEngine.UI.Text	Max;
		[SerializeField] private GameObject				Parent;

		public bool IsActive { set { Parent.SetActive( value ); } }
		public void InitPage( int _current, int _max )
		{
			Current.text = _current.ToString();
			Max.text = _max.ToString();
		}
		public void UpdateCurrentPage( int _current )
		{
			Current.text = _current.ToString();
		}
	}
	/// <summary>
	/// Page size; every index range in CreateUnitList and Reposition is computed from this value.
	/// </summary>
	[SerializeField] const int		MAX_UNIT_NUMBER = 15;		//	ユニットアイコンの出す数
	[SerializeField] GameObject		UnitListPrefab;				//	ユニットリストプレハブ
	[SerializeField] Transform		Parent;						//	ユニットリストプレハブの親
	[SerializeField] SelectUnitView	SelectUnitView;				//	ユニットを選択したときに出る、ユニットの情報画面
	[SerializeField] UnitDetailMenu	UnitDetailMenu;				//	ユニットのステータスを出す画面
	[SerializeField] GameObject		UnitDetailMenuCloseButtonObj;	//	UnitDetailの閉じるボタンObj
	[SerializeField] CommonButton	ScrollLeftButton;	//ユニットリスト切り替え左
	[SerializeField] CommonButton	ScrollRightButton;	//ユニットリスト切り替え右
	[SerializeField] CommonButton	SortButton;			//ソートボタン
	[SerializeField] PageView		UnitPage;			//	現在いるページ
	[SerializeField] UnityEngine.UI.Text	UnitCapacityNum;	//ユニット保持数
	[SerializeField] UnityEngine.UI.Text	UnitHaveNum;	//所持ユニット数

	/// <summary>
	/// Set only at the end of Start; until then Update skips touch polling.
	/// </summary>
	bool						isInitialized = false;
	/// <summary>
	/// One entry per page, in page order; SelectUnitListNumber indexes into it.
	/// </summary>
	List<PartyEditUnitList>		UnitList = new List<PartyEditUnitList>();
	/// <summary>
	/// Icons of all pages in creation order; sorted copies of this list drive Reposition.
	/// </summary>
	List<CommonMenuUnit>		UnitIconList = new List<CommonMenuUnit>();		//	ユニットのアイコン
	/// <summary>
	/// Units appended in the order the source delivered them; GetUnitDataList exposes this list.
	/// </summary>
	List<FFOAPI.Unit>			UnitDataList = new List<FFOAPI.Unit>();			//	ユニットのデータ
	
	RaycastHit[]				hits;
	/// <summary>
	/// StartTouchPos is recorded on press and EndTouchPos on release, and FlickCheck compares their
	/// x values.
	/// </summary>
	Vector2						StartTouchPos = new Vector2();
	Vector2						EndTouchPos = new Vector2();
	bool						isTouch = false;

	/// <summary>
	/// Zero-based index of the shown page; the page label displays this value plus one.
	/// </summary>
	int							SelectUnitListNumber = 0;
	/// <summary>
	/// Off-screen anchored positions that pages slide from or to.
	/// </summary>
	readonly Vector2			RIGHT_POSITON = new Vector2( 1026, 0f );
	readonly Vector2			LEFT_POSITON = new Vector2( -1054, 0f );
	/// <summary>
	/// True while SetSlideObj runs; SwipeChenge returns early while it is set.
	/// </summary>
	bool						IsScroll = false;

	/// <summary>
	/// インスタンスを外部から取る用。
	/// staticなので、各シーンの情報は持っていかないよう注意
	/// </summary>
	public static PartyEditUnitListManager _instance = null;
	public List<PartyEditUnitList> GetUnitList { get { return UnitList; } }
	public static List<FFOAPI.Unit> GetUnitDataList { get { return _instance.UnitDataList; } }
	/// <summary>
	/// インスタンスを登録
	/// </summary>
	void Awake()
	{
		// Registered here, before Start, so the static helpers find this instance.
		_instance = this;
	}

	/// <summary>
	/// 起動時の初期化
	/// </summary>
	/// <returns></returns>
	private IEnumerator Start()
	{
		isInitialized = false;

		// Hidden until CreateUnitList knows how many pages exist.
		UnitPage.IsActive = false;

		//保持してるソート情報をもとにSortUIを変化させる
		MenuSortPopup.SetSortButton( MenuSortPopup.SortType.Unit, UserData.SortData.PartyEditUnit, SortButton );
		//	遅延初期化
		isInitialized = true;
		yield break;
	}

	void Update ()
	{
		if( !isInitialized ) return;
		//ユニットリストをスワイプで切り替えられるように
		TouchCheck();
	}
	/// <summary>
	/// 破棄されたときにインスタンスを解放
	/// </summary>
	void OnDestroy()
	{
		_instance = null;
	}

	/// <summary>
	/// ユニットデータを取得してユニットリストを作成
	/// </summary>
	public void Init( Action _loadEndCallBack, Action<FFOAPI.Unit> _iconTapCallBack = null )
	{
		//APIからユニットデータを取得
		GetAPI( _loadEndCallBack, _iconTapCallBack );
	}

	/// <summary>
	/// 引数のデータをもとにユニットリストを作成(createのタイミングはこのクラス内で調整)
	/// </summary>
	/// <param name="_unit"></param>
	void CreateUnitList( FFOAPI.Unit[] _unit, Action LoadEndCallBack, Action<FFOAPI.Unit> _iconTapCallBack = null )
	{
		//ユニットの数から、ユニットリストプレハブを15体特つ奴を何個作るか求める
		int UnitListInstantiateNumber = _unit.Length / MAX_UNIT_NUMBER;
		//何個作るか分かればインスタンス作成
		for( int count = 0;count < UnitListInstantiateNumber;count++ )
		{
			//create
			GameObject UnitListClone = Instantiate( UnitListPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
			// Worked example with 37 units: 37 / 15 = 2 full pages here, covering 0–14 and 15–29,
			// then the remainder block adds a third page for 30–36.
			PartyEditUnitList UnitListScript = UnitListClone.GetComponent<PartyEditUnitList>();
			//親子関係(座標を0にするか判断)
			UnitListScript.transform.SetParent( Parent, false );

			//ユニットアイコンを最大インスタンス分ずつ作っていかないといけないので、どこからどこまでかを計算
			int UnitItemStart = count * MAX_UNIT_NUMBER;
			// The end index is inclusive; for count 1 the range is 15 to 29.
			int UnitItemEnd = UnitItemStart + MAX_UNIT_NUMBER - 1;
			//ユニットリストにアイコンをつける作業。そのあとにダミーを反映
			List<CommonMenuUnit> ReturnList = UnitListScript.Init( _unit, UnitItemStart, UnitItemEnd, _iconTapCallBack, OnTapPress );

			//作成した子オブジェをリストに追加しておく
			UnitList.Add( UnitListScript );

			// Icons are appended page by page, so before sorting they follow the unit array order.
			foreach( var item in ReturnList )
			{
				UnitIconList.Add( item );
			}
		}

		//1体以上足りないユニットリストがあるなら
		if( _unit.Length > UnitListInstantiateNumber * MAX_UNIT_NUMBER )
		{
			//プレハブをインスタンス化して、ユニットリストに保存
			GameObject AdditionalClone = Instantiate( UnitListPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
			PartyEditUnitList AdditionalUnitList = AdditionalClone.GetComponent<PartyEditUnitList>();
			AdditionalUnitList.transform.SetParent( Parent, false );

			//UnitItemStart,UnitItemEndの範囲指定
			int UnitItemStart = UnitListInstantiateNumber * MAX_UNIT_NUMBER;
			// The last page takes the leftover units up to the final inclusive index; with exactly
			// 30 units this block is skipped.
			int UnitItemEnd = _unit.Length - 1;
			//ユニットリストにアイコンをつける作業。そのあとにダミーを反映
			List<CommonMenuUnit> ReturnList = AdditionalUnitList.Init( _unit, UnitItemStart, UnitItemEnd, _iconTapCallBack, OnTapPress );
			//作成した子オブジェをリストに追加しておく
			foreach( var item in ReturnList )
			{
				UnitIconList.Add( item );
			}

			// Added after the full pages, so the partial page is always the last entry.
			UnitList.Add( AdditionalUnitList );
		}
		// Shows page 1 of the total page count.
		UnitPage.InitPage( 1, UnitList.Count );
		//ユニットリストの数が足りてない場合のon offを書いておくscrollのボタン
		if( UnitList.Count == 1 )
		{
			// A single page needs no navigation, so both arrows and the indicator are hidden.
			ScrollLeftButton.gameObject.SetActive( false );
			ScrollRightButton.gameObject.SetActive( false );
			UnitPage.IsActive = false;
		}
		else
		{
			// The first page is shown, so only the right arrow is enabled.
			ScrollLeftButton.gameObject.SetActive( false );
			ScrollRightButton.gameObject.SetActive( true );
			UnitPage.IsActive = true;
		}
		//いったんユニットデータ保存しておく
		foreach( var item in _unit )
		{
			UnitDataList.Add( item );
		}

		//最初に1ページ目だけ強制的にアクティブ状態にして表示させておく
		UnitList[0].gameObject.SetActive( true );
		// Starts navigation from the first page.
		SelectUnitListNumber = 0;

		//ソートをかけ直してOn/Offを再度設定し直す
		MenuSortPopup.SetSortButton( MenuSortPopup.SortType.Unit, UserData.SortData.PartyEditUnit, SortButton );
		// Re-sorts with the saved setting and redistributes the icons across pages.
		// LoadEndCallBack runs afterwards, so the caller sees the sorted layout.
		Reposition( MenuSortPopup.UpdateSortUnit( UnitIconList, UserData.SortData.PartyEditUnit, true ) );
		LoadEndCallBack();
	}

	/// <summary>
	/// APIからユニットデータ取得
	/// </summary>
	void GetAPI( Action _loadEndCallBack, Action<FFOAPI.Unit> _iconTapCallBack = null )
	{
		// The tutorial path builds the list synchronously from fixed units. Otherwise the list and
		// labels are filled in the HTTP callback, after Init has returned.
		if( TutorialSequence.IsTutorial )
		{
			FFOAPI.Unit[] unitdata = TutorialSequence.GetUnitList();
			CreateUnitList( unitdata, _loadEndCallBack, _iconTapCallBack );
			// Capacity comes from UserData; the owned count is the length of the unit array.
			UnitCapacityNum.text = UserData.UnitCapacityCount.ToString();
			UnitHaveNum.text = unitdata.Length.ToString();
			return;
		}

		HttpLitJsonRequest.UnitList( ( FFOAPI.UnitListReturn _r ) =>
		{
			CreateUnitList( _r.units, _loadEndCallBack, _iconTapCallBack );
			UnitCapacityNum.text = UserData.UnitCapacityCount.ToString();
			UnitHaveNum.text = _r.units.Length.ToString();
		} );
	}

	//パーティに設定されているユニットをreturnで受け取って、IsEnableで触れないように
	public static void SetPartyIconNotTouch( List<int> _unitUserIdList )
	{
		//リセットしとく
		foreach( var item in _instance.UnitIconList )
		{
			// Every icon is reset first, so marks from a previous party are cleared before the new
			// ids are applied.
			item.IsEnable = true;
			item.IsParty = false;
		}
		foreach( var id in _unitUserIdList )
		{
			//0の場合は、めんどくさいのでとりあえずcontinue
			if( id == 0 )
			{
				// Entries with id 0 are skipped and leave their icon untouched.
				continue;
			}
			//順番にIDを使って、それに対応するIsEnableをfalseに
			CommonMenuUnit UnitData = _instance.UnitIconList.Find( ( _r ) => { return _r.UnitData.user_unit_id == id; } );
			UnitData.IsEnable = false;
			UnitData.IsParty = true;
		}
	}

	/// <summary>
	/// ユニット情報欄の画面を再描画してお気に入りのマークをつける
	/// </summary>
	/// <param name="_user_unit_id">アイコンを探したい用のid</param>
	/// <param name="_isFavo">今の状態</param>
	public void UpdataUnitIconFavo( int _user_unit_id, bool _isFavo )
	{
		CommonMenuUnit icon = UnitIconList.Find( _r => { return _r.UnitData.user_unit_id == _user_unit_id; } );
		// An unknown id leaves every icon unchanged.
		if( icon != null )
		{
			icon.IsFavorite = _isFavo;
		}
	}

	/// <summary>
	/// ユニットアイコンを並び変えようとするとき用
	/// </summary>
	/// <param name="_iconList"></param>
	public void Reposition( List<CommonMenuUnit> _iconList )
	{
		int count;

		// Fills every page except the last with a full 15-slot range. When the loop ends, count
		// equals UnitList.Count - 1. With one page the loop never runs and count stays 0.
		for( count = 0;count <= UnitList.Count - 2;count++ )
		{
			//ユニットアイコンを最大インスタンス分ずつ作っていかないといけないので、どこからどこまでかを計算
			int UnitItemStart = count * MAX_UNIT_NUMBER;
			int UnitItemEnd = UnitItemStart + MAX_UNIT_NUMBER - 1;
			//ユニットリストを初期化して状態を更新する
			UnitList[count].Reposition( _iconList, UnitItemStart, UnitItemEnd );
		}

		{
			//	最後の分を入れる
			int UnitItemStart = count * MAX_UNIT_NUMBER;
			// The last page takes the remaining icons; for 37 icons on 3 pages, count 2 gives the
			// range 30 to 36.
			int UnitItemEnd = _iconList.Count - 1;
			UnitList[count].Reposition( _iconList, UnitItemStart, UnitItemEnd );
		}

	}

	/// <summary>
	/// ユニットをクリックされたら、オープンさせておいた情報を展開
	/// </summary>
	/// <param name="_unit"></param>
	void OnTapPress( FFOAPI.Unit _unit )
	{
		// Handed to each page's Init as the tap handler; it shows the tapped unit in
		// SelectUnitView.
		SelectUnitView.SetUnit( _unit, false );
	}

	/// <summary>
	/// UnitDetailの閉じるボタンを押されたとき
	/// </summary>
	public void OnTapUnitDetailClose()
	{
		// Only acts while the detail menu is shown. It hides the menu and its close button and
		// makes the header and footer block raycasts again.
		if( UnitDetailMenu.IsShow )
		{
			UnitDetailMenu.IsShow = false;
			UnitDetailMenuCloseButtonObj.gameObject.SetActive( false );
			MainMenuCommonManager.GetHeader.IsBlocksRaycast = true;
			MainMenuCommonManager.GetFooter.IsBlocksRaycast = true;
		}
	}

	/// <summary>
	/// ユニットリストの切り替えボタン左押されたとき
	/// </summary>
	public void ScrollLeft()
	{
		// true means moving to the previous page (the index decreases).
		SwipeChenge( true );
	}

	/// <summary>
	/// ユニットリストの切り替えボタン右押されたとき
	/// </summary>
	public void ScrollRight()
	{
		SwipeChenge( false );
	}

	/// <summary>
	/// ソートボタンを押されたとき
	/// </summary>
	public void OnTapSort()
	{
		MenuPopupManager.ShowSortPopup( MenuSortPopup.SortType.Unit, UserData.SortData.PartyEditUnit, SortButton, UpdateSort );
	}

	/// <summary>
	/// ソートに変更があったら呼ばれる
	/// </summary>
	private void UpdateSort()
	{
		Reposition( MenuSortPopup.UpdateSortUnit( UnitIconList, UserData.SortData.PartyEditUnit, true ) );
	}

	/// <summary>
	/// タッチした場所から画面比率へ
	/// </summary>
	/// <param name="touchPosY"></param>
	/// <returns></returns>
	private float ScreenRatioTouchPosAtY( float touchPosY )
	{
		float ratioPos;
		// Converts a pixel coordinate to a fraction of the screen; for example, y 540 on a
		// 1080-high screen gives 0.5.
		ratioPos = touchPosY / Screen.height;
		return ratioPos;
	}
	/// <summary>
	/// タッチした場所から画面比率へ
	/// </summary>
	private float ScreenRatioTouchPosAtX( float touchPosX )
	{
		float ratioPos;
		ratioPos = touchPosX / Screen.width;
		return ratioPos;
	}
	/// <summary>
	/// タッチした位置にこのオブジェクトがあるか
	/// </summary>
	/// <returns></returns>
	private bool TouchRayCast()
	{
		// Uses RaycastAll so colliders in front do not hide this object; a hit requires a collider
		// on this GameObject itself.
		Ray ray = MainMenu.GetMainCamera.ScreenPointToRay( Input.mousePosition );
		hits = Physics.RaycastAll( ray );
		foreach( RaycastHit hit in hits )
		{
			if( hit.collider.gameObject == gameObject )
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// タッチを検知した後の処理
	/// </summary>
	private void TouchCheck()
	{
		if( !isTouch )
		{
			// A drag only starts when the press begins over this object.
			if( Input.GetMouseButtonDown( 0 ) && (TouchRayCast()) )
			{
				isTouch = true;
				StartTouchPos = Input.mousePosition;
			}
		}
		else if( isTouch )
		{
			if( Input.GetMouseButton( 0 ) )
			{
				// While the button is held, moving off this object drops isTouch, and a later
				// release is then ignored.
				if( TouchRayCast() )
				{
					isTouch = true;
				}
				else
				{
					isTouch = false;
				}
			}
			// On release of a tracked press, the end position is stored and judged as a flick.
			if( Input.GetMouseButtonUp( 0 ) )
			{
				isTouch = false;
				EndTouchPos = Input.mousePosition;
				FlickCheck();
			}
		}
	}
	/// <summary>
	/// 左右どちらにスワイプしたかを確認して、スワイプしてたらユニットラインを切り替える
	/// </summary>
	private void FlickCheck()
	{
		// Example: start x 500 and end x 620 give 120, a rightward drag that shows the previous
		// page. A drag within ±80 pixels is treated as a tap and changes nothing.
		float Flick = EndTouchPos.x - StartTouchPos.x;
		if( Flick > 80f )
		{
			SwipeChenge( true );
		}
		else if( Flick < -80f )
		{
			SwipeChenge( false );
		}
		else
		{
			return;
		}
	}
	/// <summary>
	/// ユニットリストが切り替わるところ
	/// </summary>
	/// <param name="_isLeft"></param>
	private void SwipeChenge( bool _isLeft )
	{
		//チュートリアル中は反応しない
		var view = OutgameTutorialManager.GetView();
		// Page switching is ignored while the tutorial view exists.
		if( view != null )
		{
			return;
		}

		//Unit選択中かUnit詳細を見てる時は反応しない
		if( SelectUnitView.IsActive ) return;
		// An open detail menu is closed first, and the switch then continues.
		if( UnitDetailMenu.IsShow ) OnTapUnitDetailClose();

		if( IsScroll )
		{
			return;
		}

		// Leaving the first or last page is undone by clamping the index back and returning
		// without animation.
		if( _isLeft )
		{
			//作る前のやつ保持してるやつ
			var PreviousParent = UnitList[SelectUnitListNumber];
			//左にスワイプしたので、ユニットリスト番号をデクリメント
			--SelectUnitListNumber;
			//下限チェック
			if( SelectUnitListNumber < 0 )
			{
				SelectUnitListNumber = 0;
				return;
			}

			var Parent = UnitList[SelectUnitListNumber];

			// The old page slides out, then the target page slides in.
			CoroutineManager.StartCR( SetSlideObj( PreviousParent, Parent, _isLeft ) );
		}
		else
		{
			//作る前のやつ保持してるやつ
			var PreviousParent = UnitList[SelectUnitListNumber];
			//右にスワイプしたので、ユニットリスト番号をインクリメント
			++SelectUnitListNumber;
			//上限チェック
			if( SelectUnitListNumber >= UnitList.Count )
			{
				SelectUnitListNumber = UnitList.Count - 1;
				return;
			}
			//作る後のやつ保持するやつ
			var Parent = UnitList[SelectUnitListNumber];
			CoroutineManager.StartCR( SetSlideObj( PreviousParent, Parent, _isLeft ) );
		}
	}

	/// <summary>
	/// ページ切り替えのスライド処理
	/// </summary>
	/// <param name="_pre"></param>
	/// <param name="_next"></param>
	/// <param name="_isLeft"></param>
	/// <returns></returns>
	private IEnumerator SetSlideObj( PartyEditUnitList _pre, PartyEditUnitList _next, bool _isLeft )
	{
		// Yielding on each returned Coroutine runs the 0.4 s slide-out and the 0.2 s slide-in one
		// after the other.
		IsScroll = true;
		yield return SlideOut( _pre.GetComponent<RectTransform>(), _isLeft );
		yield return SlideIn( _next.GetComponent<RectTransform>(), !_isLeft );

		UnitPage.UpdateCurrentPage( SelectUnitListNumber + 1 );

		//最後のページかどうか
		if( SelectUnitListNumber == UnitList.Count - 1 )
		{
			// Arrow states: the last page shows only the left arrow, the first page only the right
			// one, and any middle page both.
			ScrollLeftButton.gameObject.SetActive( true );
			ScrollRightButton.gameObject.SetActive( false );
		}
		else if( SelectUnitListNumber == 0 )
		{
			ScrollLeftButton.gameObject.SetActive( false );

			ScrollRightButton.gameObject.SetActive( true );
		}
		else
		{
			ScrollLeftButton.gameObject.SetActive( true );
			ScrollRightButton.gameObject.SetActive( true );
		}

		IsScroll = false;
	}
	/// <summary>
	/// Returns the Coroutine so SetSlideObj can wait for the slide to finish.
	/// </summary>
	Coroutine SlideIn( RectTransform _trans, bool _isLeft )
	{
		return CoroutineManager.StartCR( SlideInCR( _trans, _isLeft, 0.2f ) );
	}

	private IEnumerator SlideInCR( RectTransform _trans, bool _isLeft, float _time )
	{
		int next = 1;
		int now = 0;

		// Activated before moving so the page is visible while it slides.
		_trans.gameObject.SetActive( true );

		Vector2 nowPos, nextPos;
		// SetSlideObj passes the inverted direction here. Going to the previous page, the new page
		// enters from LEFT_POSITON while the old page exits toward RIGHT_POSITON; going to the
		// next page, the sides are swapped.
		if( _isLeft )
		{
			nowPos = RIGHT_POSITON;
			nextPos = Vector2.zero;
			_trans.anchoredPosition = nowPos;
		}
		else
		{
			nowPos = LEFT_POSITON;
			nextPos = Vector2.zero;
			_trans.anchoredPosition = nowPos;
		}

		float current = 0f;
		yield return CoroutineManager.StartCR( Fade.FloatFade ( ( _f ) =>
		{
			// Eases the fade value between 0 and 1 with QuadOut, and Vector2.Lerp turns it into a
			// position between the start and the centre.
			current = Fade.Lerp( now, next, _f, Easing.QuadOut );
			Vector2 pos = Vector2.Lerp( nowPos, nextPos, current );

			_trans.anchoredPosition = pos;
		}, _time, true ) );
	}
	Coroutine SlideOut( RectTransform _trans, bool _isLeft )
	{
		return CoroutineManager.StartCR( SlideOutCR( _trans, _isLeft, 0.4f ) );
	}

	private IEnumerator SlideOutCR( RectTransform _trans, bool _isLeft, float _time )
	{
		int next = 1;
		int now = 0;

		Vector2 nowPos, nextPos;
		if( !_isLeft )
		{
			nowPos = Vector2.zero;
			nextPos = LEFT_POSITON;
			_trans.anchoredPosition = nowPos;
		}
		else
		{
			nowPos = Vector2.zero;
			nextPos = RIGHT_POSITON;
			_trans.anchoredPosition = nowPos;
		}

		float current = 0f;
		yield return CoroutineManager.StartCR( Fade.FloatFade( ( _f ) =>
		{
			current = Fade.Lerp( now, next, _f, Easing.QuadOut );
			Vector2 pos = Vector2.Lerp( nowPos, nextPos, current );

			_trans.anchoredPosition = pos;
		}, _time, true ) );

		// Deactivated once off-screen, so only the current page stays active.
		_trans.gameObject.SetActive( false );
	}
}
