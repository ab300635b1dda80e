/*
 * Runs a gacha detail screen. Start overrides the ambient light, creates the 3D model view and the
 * confirmation popup, and sets up the panels from MainMenu.GachaData. It then builds every pickup
 * unit one after another and shows the first. Update then rotates through the pickups by starting
 * ChangeModelViewCR, and the coroutines coordinate through SelectUnit, NextUnit, ShowFlg and
 * UnitChangeCount. Purchase taps open the popup, whose OK callback reaches GachaStartAPI; the
 * server reply goes to a RequestGacha overload, which copies results into MainMenu and opens the
 * result screen. OnDestroy removes objects that were moved outside this hierarchy and restores the
 * ambient light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// State for the unit rotation is shared between Update and the coroutines. ShowFlg is true while
/// an entrance sequence runs, UnitChangeCount counts change coroutines still in progress, and
/// NextUnit is the unit the next change will show.
/// </summary>
public class MenuGachaDetailView : MainSubMenuBase {
	/// ガシャ説明
	private const string TICKEY_GACHE = "out_ticker_gacha_";
	
	private const float ICON_SPACE = 46.0f;

	// 開いた場合のポジション
	private const float OpenPosition = 600.0f;
	// 閉じた場合のポジション
	private const float ClosePosition = 0.0f;
	// 開くのに必要なフリック量
	private const float FlickLength = 100.0f;

	/// <summary>
	/// Seconds counted in Update toward NextScrollTime using unscaled time, so changing
	/// Time.timeScale does not change the rotation pace; set back to zero when a change starts.
	/// </summary>
	private float NowTime = 0.0f;
	/// <summary>
	/// True from the moment GachaStartAPI sends a request until a RequestGacha overload handles the
	/// reply; it blocks repeat requests and pauses the automatic rotation in Update.
	/// </summary>
	private bool IsAPI;

	//
	/// ガシャ情報
	//
	// 期間限定
	[SerializeField] private GameObject LimitedObj;
	/// <summary>
	/// Shown only for limited gachas; InitGacha writes the close time into it as month, day,
	/// weekday name and hour:minute.
	/// </summary>
	[SerializeField] private Text LimitedText;
	// 背景
	[SerializeField] private GameObject BackView;
	// 背景
	[SerializeField] private Image BackImage;
	// フレーム
	[SerializeField] private Image FrameImage;
	// バナーフレーム
	[SerializeField] private Image BannerFrameImage;

	//
	/// ガシャ背景
	//
	// エリアガシャ
	[SerializeField]
	private GachaView AreaGacha;
	// イベントガシャ
	[SerializeField]
	private GachaView EventGacha;
	// 選択されたviewを保存する
	private GachaView SelectGachaView;

	//
	/// 職アイコン
	//
	[SerializeField]
	private Image JobBackImage;
	[SerializeField]
	private Image JobImage;

	//
	/// 職背景
	//
	[SerializeField]
	private List<JobBackData> JobBackList;

	// 保有魔石数表示
	[SerializeField] private Text GemCount;
	// 無償保有魔石数表示
	[SerializeField] private Text FreeGemCount;

	////////////////////
	/// ガシャユニット
	////////////////////
	// キャラ表示数
	private int UnitChangeCount = 0;
	// 表示フラグ
	private bool ShowFlg = false;
	// 更新キャラ配列
	private UnitData[] PickupUnits;
	// 次のユニット
	private UnitData NextUnit;
	// 選択されてるユニット
	private UnitData SelectUnit;
	// ユニット番号
	private int UnitNo;
	// 変更待ち時間
	[SerializeField] private float UnitOutTime = 0.2f;
	// 待ち時間
	[SerializeField] private float WaitTime = 1.0f;
	// 登場時間
	[SerializeField] private float UnitInTime = 0.5f;
	// 登場時間
	[SerializeField] private float UnitPauseTime = 0.5f;
	// 詳細まちj時間
	[SerializeField] private float DetailTime = 1.0f;
	// 自動スクロールの時間
	[SerializeField] private float NextScrollTime = 5.0f;

	//
	/// ガシャ説明
	//
	// ステータス
	[SerializeField] private Text Hp;
	[SerializeField] private Text Mp;
	[SerializeField] private Text Str;
	[SerializeField] private Text Def;
	[SerializeField] private Text MStr;
	[SerializeField] private Text MDef;
	// アクション
	[SerializeField] private SkillData[] ActoinSkills;
	// サポート
	[SerializeField] private SkillData[] SupportSkills;
	// キャラ名
	[SerializeField] private Text UnitName;
	// キャラのセルフ
	[SerializeField] private GameObject UnitSelf;
	// セルフ画像
	[SerializeField] private RawImage UnitSelfImage;
	// セルフ画像(エフェクト)
	[SerializeField] private RawImage UnitSelfEffectImage;
	// 全体タイムライン
	[SerializeField] private List<TweenMain> TweenList;
	// セルフタイムライン
	[SerializeField] private List<TweenMain> SelfTweenList;
	// RarityIcon
	[SerializeField] private RarityIcon RarityIcon;

	//
	/// 3Dモデル
	//
	[SerializeField] private GameObject BaseModelView;
	/// <summary>
	/// Created in Start from BaseModelView and parented under MainMenu.ThreeDViewParent, outside
	/// this object, so OnDestroy has to destroy it explicitly.
	/// </summary>
	private MenuGachaModelView ModelView;

	// 装備アイコン
	[SerializeField]
	private Image[] EquipmentIcon;
	// 攻撃アイコン
	[SerializeField]
	private Image[] AttackIcon;
	[SerializeField]
	private GameObject NoAttackIcon;

	// 確認ポップアップ
	[SerializeField]
	private GameObject ConfirmationPopupObj;
	/// <summary>
	/// Instance created in Start under this transform; each purchase tap handler passes it an OK
	/// callback and a gem shop callback.
	/// </summary>
	private MenuGachaConfirmationPopup ConfirmationPopup;

	// ライトの色
	private Color PrevColor;
	/// <summary>
	/// Applied to RenderSettings.ambientLight in Start; PrevColor holds the earlier value so
	/// OnDestroy can put it back.
	/// </summary>
	[SerializeField]
	private Color AmbientColor;

	// バナー
	[SerializeField]
	private RawImage Banner;

	//
	/// ガシャ詳細情報
	//
	// 所持金表示画面
	[SerializeField]
	private GameObject MoneyView;
	// 単発購入
	[SerializeField]
	private GachaInfo SingleGacha;
	// 複数購入
	[SerializeField]
	private GachaInfo SequentialGacha;
	// Pay購入
	[SerializeField]
	private GachaInfo PayGacha;
	// Free購入
	[SerializeField]
	private GachaInfo FreeGacha;

	//
	/// チケット
	//
	[SerializeField]
	private GameObject TicketView;
	// ScrollRect
	[SerializeField]
	private ScrollRect TicketScrollRect;
	// Sort
	[SerializeField]
	private SortList TicketSortList;
	// Base
	[SerializeField]
	private GameObject BaseTicketItem;
	// チケットリスト
	private List<MenuGachaTicketItem> TicketList = new List<MenuGachaTicketItem>();

	IEnumerator Start() {
		isInitialized = false;
		// Saved before the override on the next line so OnDestroy restores the scene's own ambient
		// light.
		PrevColor = RenderSettings.ambientLight;
		RenderSettings.ambientLight = AmbientColor;

		// モデルビューの作成
		GameObject viewObj = FFO.Instantiate( BaseModelView );
		// ModelView must exist before any CreateUnitCR runs, because the unit models are built
		// under ModelView.ShowParent.
		ModelView = viewObj.GetComponent<MenuGachaModelView>();
		ModelView.transform.SetParent( MainMenu.ThreeDViewParent, false );

		// 確認ポップアップ
		GameObject obj = FFO.Instantiate( ConfirmationPopupObj );
		Transform trans = obj.transform;
		// The popup is parented under this menu and given an identity local transform, so it sits
		// at the menu's origin whatever transform the prefab was saved with.
		trans.SetParent( this.transform, false );
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;
		trans.localRotation = Quaternion.identity;
		ConfirmationPopup = obj.GetComponent < MenuGachaConfirmationPopup>();

		// 表示テキストの切り分け
		MainMenuCommonManager.SetTextContent = TextManager.GetOutGameTextByLabel( TICKEY_GACHE + MainMenu.GachaData.id );
		// 背景表示
		BackView.transform.SetParent( MainMenu.BackMenuParent, false );

		// ガシャの初期設定
		InitGacha(MainMenu.GachaData);

		// 保有魔石数のセット
		if ( TutorialSequence.IsTutorial ) {
			// In the tutorial the whole header total is shown as free gems and paid as zero.
			// Otherwise free is the header total minus paid_gem; for example, a total of 3000 with
			// paid_gem 1200 shows 1800 free and 1200 paid.
			FreeGemCount.text	= MainMenuUtility.ParameterCountLimit( MainMenu.Header.gem );
			GemCount.text		= MainMenuUtility.ParameterCountLimit( 0 );
		} else {
			FreeGemCount.text	= MainMenuUtility.ParameterCountLimit( MainMenu.Header.gem - MainMenu.GachaListData.paid_gem );
			GemCount.text		= MainMenuUtility.ParameterCountLimit( MainMenu.GachaListData.paid_gem );
		}

		//ガシャユニットのロードと登録
		int index = 0;
		// One slot per pickup id; each slot stays null until its unit has been built.
		PickupUnits = new UnitData[ MainMenu.GachaData.pickups.Length ];
		foreach( int unit in MainMenu.GachaData.pickups ) {
			CreateUnit(unit, ( UnitData _ret ) => {
				PickupUnits[index] = _ret;
			} );
			// Loading is sequential: waiting here before index++ means the index captured by the
			// callback still points at this unit's slot when the callback runs.
			while( PickupUnits[index] == null ) {
				yield return null;
			}
			index++;
		}

		//ガシャのユニット初期化
		StartModelView(PickupUnits[0]);

		_Status = MENUSTATUS.FADE;
		// Set last, so Update does nothing, and no rotation starts, while units are still loading.
		isInitialized = true;
	}

	/// <summary>
	/// Time only accumulates while the screen is initialized, no request is in flight, a unit is
	/// selected, no change coroutine is pending and no entrance sequence is running. Once NowTime
	/// reaches NextScrollTime, it resets and ChangeModelViewCR starts. With NextScrollTime 5, a
	/// unit stays on screen about 5 idle seconds after its entrance finishes.
	/// </summary>
	void Update() {
		// 初期化後
		if ( !isInitialized ) {
			return;
		}

		// データを取ってる途中だったら処理をしない
		if ( IsAPI ) {
			return;
		}

		// タッチされていなければ
		if (SelectUnit == null) {
			return;
		}

		// キャラ非表示中は待機
		if (UnitChangeCount > 0) {
			return;
		}

		// ShowFlg covers the entrance sequence in both coroutines, so the timer only counts while
		// a unit is fully shown.
		if (ShowFlg) {
			return;
		}

		// 一定時間で次のユニットに映る
		if ( NowTime < NextScrollTime ) {
			NowTime += Time.unscaledDeltaTime;
		} else if ( NextUnit != null ) {
			// NextUnit is set by StartModelViewCR before the first display. With a single pickup
			// it wraps back to that same unit, so the rotation replays it.
			NowTime = 0;
			ChangeModelView();
		}
	}

	void OnDestroy() {
		if ( BackView != null ) {
			// BackView was moved under MainMenu.BackMenuParent in Start, so destroying this menu
			// alone would leave it behind.
			Destroy( BackView );
		}
		// 3Dモデルの削除
		if ( ModelView != null && ModelView.gameObject != null ) {
			Destroy( ModelView.gameObject );
		}
		RenderSettings.ambientLight = PrevColor;
	}

	protected override void Init() {
	}

	/// <summary>
	/// Moves the menu to EXEC and re-enables the header's return button. If the out-game tutorial
	/// has a view for this screen, it shows that view and limits input through NextTutorialView.
	/// </summary>
	protected override void Fade() {
		// 実行状態にする
		_Status = MENUSTATUS.EXEC;

		//　戻るボタンを使用可に
		MainMenuCommonManager.GetHeader.IsReturnButtonEnable = true;

		// チュートリアル
		MenuTutorialScriptable.ViewInfo viewInfo = OutgameTutorialManager.GetView();
		if (viewInfo != null) {
			OutgameTutorialManager.Show();
		}
		// Called even when viewInfo is null; NextTutorialView returns at once in that case.
		NextTutorialView(viewInfo);
	}
	
	protected override void Exec() {
		// メニューを閉じる
		MenuClose();
	}

	// チュートリアルで呼ばれる
	public override void NextTutorialView(MenuTutorialScriptable.ViewInfo _view) {
		// Maps the view's Action to the one button the player may press. The single or sequential
		// purchase button advances with NextView(true), and the popup's single OK button advances
		// with NextView(false). A null view or any other Action leaves input as it is.
		if (_view == null) {
			return;
		}
		if (_view.Action == "SINGLE_GACHA") {
			// 単発
			OutgameTutorialManager.SetOnlyButton(SingleGacha.Button, () => {
				OutgameTutorialManager.NextView(true);
			});
		} else if (_view.Action == "SEQUENTIAL_GACHA") {
			// 複数
			OutgameTutorialManager.SetOnlyButton(SequentialGacha.Button, () => {
				OutgameTutorialManager.NextView(true);
			});
		} else if(_view.Action == "OK") {
			// OK
			OutgameTutorialManager.SetOnlyButton(ConfirmationPopup.SingleOkButton, () => {
				OutgameTutorialManager.NextView(false);
			});
		}
	}

	////////////////////
	// ガシャ
	////////////////////
	private class UnitData {
		/// <summary>
		/// One pickup unit built by CreateUnitCR: its master data, the built 3D character, the self
		/// image texture and the gacha id in effect when it was built.
		/// </summary>
		public FFO_LocalMaster.unitsUnit LocalData;
		public CharacterBuilder Chara;
		public Texture2D Self;
		public int GachaID;
	}

	private void StartModelView(UnitData _unit) {
		StartCoroutine(StartModelViewCR(_unit));
	}

	/// <summary>
	/// Entrance for the first unit. It picks NextUnit and shows the character and its status, then
	/// waits UnitInTime before playing the model view, the attack motion and the self tweens. After
	/// UnitPauseTime it switches to detail, and after DetailTime it fades the UI in.
	/// </summary>
	private IEnumerator StartModelViewCR(UnitData _unit) {
		ShowFlg = true;

		// 次のユニットを選出
		UnitNo++;
		// Wraparound example: with 3 pickups and UnitNo 2, UnitNo becomes 3, fails the bound and
		// resets to 0, so NextUnit is the first pickup.
		if (UnitNo >= MainMenu.GachaData.pickups.Length) {
			UnitNo = 0;
		}
		NextUnit = PickupUnits[UnitNo];

		//選択されてるユニットIDを格納
		ModelView.SetUnit(_unit.LocalData);
		// Assigning SelectUnit here is what lets Update start counting once ShowFlg clears.
		SelectUnit = _unit;

		// ユニットを見える化
		ShowUnit(SelectUnit, true);

		SetUnitStatus(SelectUnit);

		// キャラ登場待ち時間
		yield return new WaitForSeconds(UnitInTime);

		// 表示開始
		ModelView.Play();
		// 攻撃モーション
		SelectUnit.Chara.PlayGachaAtack();

		// 登場
		foreach (TweenMain tween in SelfTweenList) {
			// Played forward without a reset; ChangeModelViewCR rewinds these tweens before
			// replaying them.
			tween.PlayForward();
		}

		yield return new WaitForSeconds(UnitPauseTime);

		// 詳細化
		ModelView.Detail();

		yield return new WaitForSeconds(DetailTime);

		// フェード
		UIFade(true);

		ShowFlg = false;

		yield return null;
	}

	private void ChangeModelView() {
		StartCoroutine(ChangeModelViewCR());
	}

	/// <summary>
	/// Swaps the shown unit. It plays the current unit's out motion, fades the UI out and
	/// deactivates that unit after UnitOutTime. It then moves SelectUnit to NextUnit, picks the
	/// following unit and waits WaitTime before running the same entrance steps as
	/// StartModelViewCR.
	/// </summary>
	private IEnumerator ChangeModelViewCR() {
		// Counted on entry so that Update stops starting new changes while this one is pending.
		UnitChangeCount++;

		// Waits for any running entrance to finish and for a next unit to exist before SelectUnit
		// is touched.
		while(NextUnit == null || ShowFlg) {
			yield return null;
		}

		// キャラを下げる
		SelectUnit.Chara.PlayOut();

		// フェード
		UIFade(false);

		yield return new WaitForSeconds(UnitOutTime);

		// 前の人を下げる
		SelectUnit.Chara.gameObject.SetActive(false);

		// 次のユニットを選出
		UnitNo++;
		if (UnitNo >= MainMenu.GachaData.pickups.Length) {
			UnitNo = 0;
		}
		SelectUnit = NextUnit;
		NextUnit = PickupUnits[UnitNo];

		// 少し待機
		yield return new WaitForSeconds(WaitTime);

		// リストから登場IDを引いて座標を決定する
		UnitChangeCount--;
		// If another change started during the wait, only the last one to finish waiting shows a
		// unit; this one ends after having advanced the selection.
		if(UnitChangeCount > 0) {
			yield break;
		}

		ShowFlg = true;

		// Clears the model view before setting the new unit; the first display in StartModelViewCR
		// has no Reset call.
		ModelView.Reset();
		ModelView.SetUnit(SelectUnit.LocalData);

		// ユニットを見える化
		ShowUnit(SelectUnit, true);

		SetUnitStatus(SelectUnit);

		// キャラ登場待ち時間
		yield return new WaitForSeconds(UnitInTime);

		ModelView.Play();
		// 攻撃モーション
		SelectUnit.Chara.PlayGachaAtack();

		// 登場
		foreach (TweenMain tween in SelfTweenList) {
			// Rewound first because the previous entrance left these tweens at their end.
			tween.ResetToBeginning();
			tween.PlayForward();
		}

		yield return new WaitForSeconds(UnitPauseTime);

		// 詳細化
		ModelView.Detail();

		yield return new WaitForSeconds(DetailTime);

		// フェード
		UIFade(true);

		ShowFlg = false;
	}

	/// <summary>
	/// Tutorial reply. It reports achievements, ends the loading animation, takes the header from
	/// TutorialSequence and stores the consume entries. It then records the first acquired unit and
	/// the full acquired list in MainMenu, opens the result screen and clears IsAPI.
	/// </summary>
	private void RequestGacha(FFOAPI.UserGachaReturn _ret) {

		// 実績解除
		AchievementManager.ReportAchievement ( _ret.achievement_notices, null );
		// 終了
		LoadingAnimetion.End();
		// ヘッダー変更
		MainMenuCommonManager.AceessHeader(TutorialSequence.GetHeader());
		// プレイヤーデータの管理
		// 購入したユニットのキューを追加
		MainMenu.GachaData.consumes = _ret.consumes;

		// 初期化
		MainMenu.UnitData = _ret.acquisitions[ 0 ];
		if ( MainMenu.UnitList == null ) {
			MainMenu.UnitList = new List<FFOAPI.Unit>();
		}
		// The same list instance is reused: it is cleared, then filled with every acquired unit in
		// reply order.
		MainMenu.UnitList.Clear();
		foreach( FFOAPI.Unit unit in _ret.acquisitions ) {
			MainMenu.UnitList.Add( unit );
		}

		// ガシャ結果を表示する画面に遷移
		MainMenu.AccessGachaResult();
		// 終了
		IsAPI = false;
	}

	/// <summary>
	/// Normal reply. Unlike the tutorial path, it records the player's unit count, takes the header
	/// and paid gem count from the reply, and reads the first acquisition only when there is one.
	/// IsAPI is cleared before the failure check; on failure, the dialog's OK returns to the gacha
	/// view instead of the result screen.
	/// </summary>
	private void RequestGacha(FFOAPI.GachaStartReturn _ret) {

		// 実績解除
		AchievementManager.ReportAchievement ( _ret.achievement_notices, null );
		// プレイヤー所持ユニットを記録
		MainMenu.HaveUnitNumber = _ret.units.Length;
		// 終了
		LoadingAnimetion.End();
		// ヘッダー変更
		MainMenuCommonManager.AceessHeader( _ret.header );
		// プレイヤーデータの管理
		// 購入したユニットのキューを追加
		MainMenu.GachaData.consumes = _ret.consumes;
		// Start reads this value to split the header's gem total into free and paid counts.
		MainMenu.GachaListData.paid_gem = _ret.paid_gem;

		// 初期化
		if( _ret.acquisitions.Length > 0 ) {
			MainMenu.UnitData = _ret.acquisitions[ 0 ];
		}
		if ( MainMenu.UnitList == null ) {
			MainMenu.UnitList = new List<FFOAPI.Unit>();
		}
		MainMenu.UnitList.Clear();
		foreach( FFOAPI.Unit unit in _ret.acquisitions ) {
			MainMenu.UnitList.Add( unit );
		}
		
		// 終了
		IsAPI = false;

		// エラーが発生しているか
		if( _ret.is_failed ) {
			GlobalDialog.DispGenericDialog_OK(
				TextManager.GetOutGameTextByLabel("txt_b_GachaStartErrorTitle"),
				TextManager.InsertValueOutLabel("txt_b_GachaStartError", MainMenu.GachaData.name),
				false,
				() => {
					MainMenu.AccessGachaView();
				} );
		} else {
			// ガシャ結果を表示する画面に遷移
			MainMenu.AccessGachaResult();
		}
	}

	private void CreateUnit( int _unitId, System.Action<UnitData> _endCallBack ) {
		NORVIRIX.CoroutineManager.StartCR(CreateUnitCR(_unitId, _endCallBack));
	}

	/// <summary>
	/// Builds one UnitData: master data lookup, then the self image from the asset bundle, then the
	/// 3D model in gacha mode. The callback runs only after both loads have been yielded on.
	/// </summary>
	private IEnumerator CreateUnitCR( int _unitId, System.Action<UnitData> _endCallBack ) {
		UnitData unit = new UnitData();
		unit.LocalData = LocalMasterDataManager.GetUnit( _unitId );
		unit.GachaID = MainMenu.GachaData.id;
		yield return AssetBundleManager.LoadGachaUnitSelf(_unitId, ( Texture2D _ret ) => {
			unit.Self = _ret;
		});

		yield return MenuModelManager.CreateUnitModel( unit.LocalData, ModelView.ShowParent, (CharacterBuilder _b) => {
			unit.Chara = _b;
			// Parked at (1000, 1000, 1000) so the new model stays out of view until ShowUnitCR
			// moves it to the origin.
			unit.Chara.transform.localPosition = new Vector3( 1000, 1000, 1000 );
		}, CharacterBuilder.CharacterBuildModes.Gacha);

		// With a null callback the unit is built but never handed back.
		if( _endCallBack != null ) {
			_endCallBack( unit );
		}
	}

	/// <summary>
	/// Fills the detail panel from master data: name, self image, rarity, the six stats, equipment
	/// icons, favored tribe icons and ability slots.
	/// </summary>
	private void SetUnitStatus(UnitData _unit) {
		FFO_LocalMaster.unitsUnit unit = _unit.LocalData;
		// 名前
		UnitName.text = _unit.LocalData.name;
		// セルフ画像
		if(_unit.Self != null) {
			UnitSelfImage.texture = _unit.Self;
		}
		// When Self is null, both images keep whatever texture they already had; the effect image
		// gets the same texture but starts disabled.
		UnitSelfImage.enabled = true;
		if( _unit.Self != null ) {
			UnitSelfEffectImage.texture = _unit.Self;
		}
		UnitSelfEffectImage.enabled = false;

		// レアリティ
		RarityIcon.SetIcon(unit.rarity, RarityIcon.RariytPositioning.Left, 35.0f);

		// ステータス
		UnitParameterCalculation.ParameterData unitptd = UnitParameterCalculation.LocalMasterUnitALLParameter(unit.id);
		Hp.text = unitptd.HP.ToString();
		Mp.text = unitptd.MP.ToString();
		Str.text = unitptd.STR.ToString();
		Def.text = unitptd.DEF.ToString();
		MStr.text = unitptd.MSTR.ToString();
		MDef.text = unitptd.MDEF.ToString();

		// 装備アイコン
		List<FFO_LocalMaster.equipment_typesEquipment_type_data> equipmentdata = MainMenuUtility.GetJobWeaponEquipmentList(unit.job_id);
		// Icons are filled in order until either the job's equipment list or EquipmentIcon runs
		// out, and the trailing loop hides the rest. For example, 5 icons and 3 equipment types
		// show icons 0 to 2 and hide 3 and 4.
		int Index = 0;
		foreach (FFO_LocalMaster.equipment_typesEquipment_type_data data in equipmentdata) {
			if(EquipmentIcon.Length <= Index) {
				break;
			}
			EquipmentIcon[Index].gameObject.SetActive(true);
			EquipmentIcon[Index].sprite = MenuIconManager.GetEquipmentIcon(data.equipment_type_id);
			Index++;
		}
		for(; Index < EquipmentIcon.Length; Index++) {
			EquipmentIcon[Index].gameObject.SetActive(false);
		}

		// 得意相手アイコン
		List<int> tribes = MainMenuUtility.GetTribeAttackForUnitId(unit.id);

		// Every attack icon is hidden first, then one is shown per tribe up to AttackIcon.Length;
		// NoAttackIcon appears only when the tribe list is empty.
		foreach(Image img in AttackIcon) {
			img.gameObject.SetActive(false);
		}
		NoAttackIcon.SetActive(tribes.Count <= 0);

		Index = 0;
		foreach (int tribe in tribes) {
			if(AttackIcon.Length <= Index) {
				break;
			}
			AttackIcon[Index].gameObject.SetActive(true);
			AttackIcon[Index].sprite = MenuIconManager.GetEnemyIcon(tribe);
			Index++;
		}

		// リスト初期化
		foreach(SkillData JAbility in ActoinSkills) {
			JAbility.IsActive = false;
		}
		foreach(SkillData JPassivity in SupportSkills) {
			JPassivity.IsActive = false;
		}

		// アビリティを表示
		int ActiveCount = 0;
		// The counters keep running past the slot count, so abilities beyond the available slots
		// are dropped without affecting abilities of the other type.
		int PaasiveCount = 0;
		List<FFO_LocalMaster.unit_abilitiesUnit_ability> abilities = LocalMasterDataManager.GetUnitAbilityList(unit.id);
		foreach (FFO_LocalMaster.unit_abilitiesUnit_ability ability in abilities) {
			// Ability id 0 and ids without master data are skipped and take no slot.
			if ( ability.ability_id == 0 ) {
				continue;
			}

			// アビリティ情報取得
			FFO_LocalMaster.abilitiesAbility abilityData = LocalMasterDataManager.GetAbilityById(ability.ability_id);
			if ( abilityData == null ) {
				continue;
			}
			
			// アビリティタイプ判別
			if (abilityData.is_passive == 0) {
				// アクティブ

				// 有効
				if( ActiveCount < ActoinSkills.Length ) {
					// is_passive 0 fills the next action slot, naming it from the action skill
					// data; any other value fills the next support slot from the status ailment
					// data.
					SkillDB.Data skillData = MainMenuUtility.GetActionAbilityDataById( ability.ability_id );
					ActoinSkills[ ActiveCount ].IsActive = true;
					ActoinSkills[ ActiveCount ].Name = skillData.name;
					ActoinSkills[ ActiveCount ].CreateIcon( abilityData.id, false );
				}
				ActiveCount++;
			} else {
				// サポート
				if( PaasiveCount < SupportSkills.Length ) {
					StatusAilmentDB.Data ailmentData = MainMenuUtility.GetSuppoutAbilityDataById( ability.ability_id );
					SupportSkills[PaasiveCount].IsActive = true;
					SupportSkills[PaasiveCount].Name = ailmentData.name;
					SupportSkills[ PaasiveCount ].CreateIcon( abilityData.id, true );
				}
				PaasiveCount++;
			}
		}
	}

	////////////////////
	// API
	////////////////////
	// 単発
	private void GachaSingleAPI() {
		// These wrappers and GachaTicketAPI differ only in the GachaType they pass. The ticket
		// wrapper also passes MainMenu.TicketGachaID, which OnTapGachaTicket sets beforehand.
		GachaStartAPI(MainMenuConst.GachaType.Single);
	}
	// 温存
	private void GachaSequentialAPI() {
		GachaStartAPI(MainMenuConst.GachaType.Sequential);
	}
	// Pay
	private void GachaPayAPI() {
		GachaStartAPI(MainMenuConst.GachaType.Pay);
	}
	// Free
	private void GachaFreeAPI() {
		GachaStartAPI(MainMenuConst.GachaType.Free);
	}
	// Ticket
	private void GachaTicketAPI() {
		GachaStartAPI(MainMenuConst.GachaType.Ticket, MainMenu.TicketGachaID);
	}

	/// <summary>
	/// Returns at once if IsAPI is set. Otherwise it stores the ticket id (0 for non-ticket types),
	/// disables the return button and shows loading. In the tutorial it sends the tutorial request;
	/// otherwise it runs the login check and sends GachaStart only when that callback reports
	/// false.
	/// </summary>
	private void GachaStartAPI(MainMenuConst.GachaType _gachaType, int _ticketId = 0) {
		// 多重発信の抑止
		if( IsAPI ) {
			return;
		}

		// チケットの場合はIDを格納する
		MainMenu.TicketGachaID = _ticketId;

		// 戻るボタンを使用不可に
		MainMenuCommonManager.GetHeader.IsReturnButtonEnable = false;

		IsAPI = true;
		// ローディングを表示
		LoadingAnimetion.Start(string.Empty, false);
		// APIにリクエスト
		if ( TutorialSequence.IsTutorial ) {
			HttpLitJsonRequest.TutorialGacha(RequestGacha);
		} else {
			NORVIRIX.CoroutineManager.StartCR( MainMenu.CheckLogin( ( bool _r ) => {
				// ログイン成功
				if ( !_r ) {
					HttpLitJsonRequest.GachaStart( MainMenu.GachaData.id, _gachaType, _ticketId, RequestGacha );
				}
			} ) );
		}
	}

	////////////////////
	// Button
	////////////////////
	private void InitGacha(FFOAPI.Gacha _Gacha) {

		// Sets up the screen for one gacha: resets UnitNo, the limited-time label, banner, header
		// name, background set, purchase buttons from the consume entries, and the ticket list
		// when items are consumed.
		UnitNo = 0;

		// 期間限定か
		bool isLimit = _Gacha.is_limited != 0;
		if(isLimit) {
			LimitedObj.SetActive(true);

			// 期限のフォーマット
			System.DateTime closeAt = MainMenuConst.UNIX_EPOCH.AddSeconds(_Gacha.close_at).ToLocalTime();
			Debug.Log(string.Format("{0}年{1,2}月{2,2}日({3}){4,2}:{5:D2}まで",
				closeAt.Year,
				closeAt.Month,
				closeAt.Day,
				MainMenuConst.DayOfWeekName[closeAt.DayOfWeek],
				closeAt.Hour,
				closeAt.Minute)
				);

			// close_at is Unix seconds converted to local time. Month, day and hour are
			// right-aligned in width 2, so 9 becomes " 9", while minutes are zero-padded, so 5
			// becomes "05".
			LimitedText.text = string.Format("{0,2}月{1,2}日({2}){3,2}:{4:D2}まで",
				closeAt.Month,
				closeAt.Day,
				MainMenuConst.DayOfWeekName[closeAt.DayOfWeek],
				closeAt.Hour,
				closeAt.Minute);
		} else {
			LimitedObj.SetActive(false);
		}


		// バナー
		AssetBundleManager.LoadGachaBanner( _Gacha.id, ( Texture2D _ret ) => {
			// The banner object is activated only once its texture arrives.
			Banner.texture = _ret;
			Banner.gameObject.SetActive( true );
		} );

		// タイトルの書き換え
		MainMenuCommonManager.GetHeader.SetHeaderName = _Gacha.name;


		// Only the kind "AREA" uses the area sprite set; every other kind uses the event set.
		if( _Gacha.gacha_kind == "AREA" ) {
			SelectGachaView = AreaGacha;
		} else {
			SelectGachaView = EventGacha;
		}

		BackImage.sprite = SelectGachaView.BackSprite;
		FrameImage.sprite = SelectGachaView.FrameSprite;
		// Limited gachas use the limit banner frame and place the banner at y -108 instead of
		// -102; SetNativeSize then fits the frame to its sprite.
		if ( isLimit ) {
			BannerFrameImage.sprite = SelectGachaView.LimitBannerFrameSprite;
			Banner.rectTransform.anchoredPosition = new Vector2(0, -108.0f);
		} else {
			BannerFrameImage.sprite = SelectGachaView.BannerFrameSprite;
			Banner.rectTransform.anchoredPosition = new Vector2(0, -102.0f);
		}
		BannerFrameImage.SetNativeSize();

		// 複数
		if(_Gacha.consumes.SEQUENTIAL != null) {
			SequentialGacha.Discount = _Gacha.consumes.SEQUENTIAL.is_discount;
			SequentialGacha.Cost = _Gacha.consumes.SEQUENTIAL.consume_amount;
		} else {
			// With no SEQUENTIAL entry the button is hidden but a fixed cost of 4800 is still
			// written; SINGLE and PAY_SINGLE do the same with 500 and 120.
			SequentialGacha.Button.IsActive = false;
			SequentialGacha.Discount = false;
			SequentialGacha.Cost = 4800;
		}
		// 単発
		if(_Gacha.consumes.SINGLE != null) {
			SingleGacha.Discount = _Gacha.consumes.SINGLE.is_discount;
			SingleGacha.Cost = _Gacha.consumes.SINGLE.consume_amount;
		} else {
			SingleGacha.Button.IsActive = false;
			SingleGacha.Discount = false;
			SingleGacha.Cost = 500;
		}
		// Pay
		PayGacha.IsActive = _Gacha.consumes.PAY_SINGLE != null;
		// A PAY_SINGLE entry moves the single and sequential buttons to y 40; without it they sit
		// at y 95.
		if(_Gacha.consumes.PAY_SINGLE != null) {
			PayGacha.Discount = _Gacha.consumes.PAY_SINGLE.is_discount;
			PayGacha.Cost = _Gacha.consumes.PAY_SINGLE.consume_amount;
			SingleGacha.SetPosY = 40.0f;
			SequentialGacha.SetPosY = 40.0f;
		} else {
			PayGacha.Discount = false;
			PayGacha.Cost = 120;
			SingleGacha.SetPosY = 95.0f;
			SequentialGacha.SetPosY = 95.0f;
		}
		// Free
		FreeGacha.IsActive = _Gacha.consumes.DAILY_FREE != null;
		// A DAILY_FREE entry hides the single, sequential and pay buttons, leaving only the free
		// one.
		if(_Gacha.consumes.DAILY_FREE != null) {
			SingleGacha.IsActive = false;
			SequentialGacha.IsActive = false;
			PayGacha.IsActive = false;
		}

		// An ITEM entry swaps the money view for the ticket list.
		bool isItem = _Gacha.consumes.ITEM != null;
		if( MoneyView != null ) {
			MoneyView.SetActive(!isItem);
		}

		// チケット
		// チケットを消費するガシャの場合の表示
		if(TicketView != null) {
			TicketView.SetActive( isItem );

			// Old ticket items are destroyed and the list is rebuilt with one item per consume
			// item. The sort list then recomputes its scroll size and positions.
			if( isItem ) {
				// チケットリストクリア
				foreach( MenuGachaTicketItem ticketItem in TicketList ) {
					Destroy( ticketItem.gameObject );
				}
				TicketList.Clear();

				foreach(FFOAPI.GachaConsumes.GachaConsumeItem item in _Gacha.consumes.ITEM) {
					GameObject obj = FFO.Instantiate( BaseTicketItem );
					Transform trans = obj.transform;
					trans.SetParent( TicketScrollRect.content, false );

					MenuGachaTicketItem ticket = obj.GetComponent<MenuGachaTicketItem>();
					ticket.Init( item );
					TicketList.Add( ticket );
				}

				TicketSortList.UpdateScrollSize();
				TicketSortList.Reposition();
			}
		}
	}

	/// <summary>
	/// Plays every tween in TweenList forward to show the UI, or in reverse to hide it.
	/// </summary>
	private void UIFade(bool _enable) {
		foreach (TweenMain tween in TweenList) {
			if (_enable) {
				tween.PlayForward();
			} else {
				tween.PlayReverse();
			}
		}
	}

	////////////////////
	/// 選択中の人を表示
	////////////////////
	private void ShowUnit(UnitData _unit, bool _enable) {
		StartCoroutine(ShowUnitCR(_unit, _enable));
	}

	/// <summary>
	/// Turns the unit's character on or off. When enabling, it parks the character off-view, sets
	/// the idle entrance animation and swaps the job background and icon. After two frames it moves
	/// the character back to the origin, so it appears only after setup.
	/// </summary>
	private IEnumerator ShowUnitCR(UnitData _unit, bool _enable) {
		_unit.Chara.gameObject.SetActive(_enable);
		if (_enable) {
			//2.キャラをワールド内に表示
			Transform trans = _unit.Chara.transform;
			trans.localPosition = new Vector3( 1000, 1000, 1000 );

			//ゆっくりと歩行する
			_unit.Chara.InitAnimation();
			_unit.Chara.SetIdle(true);
			_unit.Chara.SetHome(false);
			_unit.Chara.PlayIn();

			// 背景の変更
			JobBackData sprite = JobBackList.Find((JobBackData _ret) => {
				// When JobBackList has no entry for the job id, the background keeps its current
				// sprite.
				return _ret.JobId == _unit.LocalData.job_id;
			});
			if(sprite != null) {
				JobBackImage.sprite = sprite.Image;
			}

			// 職業アイコン
			JobImage.sprite = MenuIconManager.GetJobIcon(_unit.LocalData.job_id);

			// Ready処理が始まるまでwait
			yield return null;

			//Loadが完了するまで待つ
			yield return null;

			// キャラを元に戻す
			trans.localPosition = Vector3.zero;
		}
		yield return null;
	}

	// 単発購入
	public void OnTapGachaSingle() {
		// OK sends the single request; the second callback opens the gem shop.
		ConfirmationPopup.ShowSingle(() => {
			GachaSingleAPI();
		}, () => {
			OnTapGemShop();
		});
	}
	// 複数購入
	public void OnTapGachaSequential() {
		ConfirmationPopup.ShowSequential(() => {
			GachaSequentialAPI();
		}, () => {
			OnTapGemShop();
		});
	}
	// Pay購入
	public void OnTapGachaPay() {
		ConfirmationPopup.ShowPay(() => {
			GachaPayAPI();
		}, () => {
			OnTapGemShop();
		});
	}
	public void OnTapGachaFree() {
		// Free draws skip the confirmation popup and send the request directly.
		MenuGachaResultView.IsNotRetryGacha = true;
		GachaFreeAPI();
	}
	/// <summary>
	/// Looks up the ticket item whose GameObject was tapped; a tap on anything not in TicketList is
	/// ignored. The ticket id is stored before the popup so GachaTicketAPI can send it.
	/// </summary>
	public void OnTapGachaTicket(GameObject _obj) {
		// チケット数を記録
		MenuGachaTicketItem Ticket = TicketList.Find((MenuGachaTicketItem _ticket) => {
			return _ticket.gameObject == _obj;
		});
		if(Ticket == null) {
			return;
		}

		MainMenu.TicketGachaID = Ticket.TicketId;
		ConfirmationPopup.ShowTicket(() => {
			GachaTicketAPI();
		}, () => {
			OnTapGemShop();
		});
	}

	// ガシャ内容一覧ボタン
	public void OnTapGetList() {
		// Opens the gacha contents page on the API server in use, with the gacha id appended to
		// the path.
		MenuPopupManager.ShowWebViewPopup(FFO_ServerAddress.GetAPIAddress( HttpLitJsonRequest.UsingAPIServer ) + "/view/gacha_information/" + MainMenu.GachaData.id, false, null, null);
	}

	// 魔石が足りないボタン
	public void OnTapGemShop() {
		// Only on a successful purchase: the reply's paid count is stored and both counters are
		// redrawn from the reply's free and paid values.
		MenuPopupManager.ShowGemShopPopup((FFOPurchaseUtility.PurchaseEndState _ret, MenuGemShopScrollItem _item, FFOAPI.UserGemsReturn _retGem) => {
			// エラー終了か
			if( _ret != FFOPurchaseUtility.PurchaseEndState.SUCCESS ) {
				return;
			}

			// 魔石
			MainMenu.GachaListData.paid_gem = _retGem.paid_gem;
			FreeGemCount.text = MainMenuUtility.ParameterCountLimit(_retGem.free_gem);
			GemCount.text = MainMenuUtility.ParameterCountLimit(_retGem.paid_gem);
		} );
	}

	// 特別アーティファクトの提供割合を見るボタンが押された時
	public void OnTapCommercialTransactions() {
		MenuPopupManager.ShowWebViewPopup(FFO_ServerAddress.GetAPIAddress( HttpLitJsonRequest.UsingAPIServer ) + "/view/policy_of_commercial", false, null, null);
	}

	////////////////////
	// 構造体
	////////////////////
	[System.Serializable]
	public class GachaView
	{
		/// <summary>
		/// One background sprite set; InitGacha chooses AreaGacha or EventGacha and copies these
		/// sprites into the images.
		/// </summary>
		public Sprite BackSprite;
		public Sprite FrameSprite;
		public Sprite BannerFrameSprite;
		public Sprite LimitBannerFrameSprite;
	}

	/// <summary>
	/// One ability slot; IsActive shows or hides the whole slot through Obj.
	/// </summary>
	[System.Serializable]
	public class SkillData {
		// 全体
		[SerializeField] private GameObject Obj;
		// 名前
		[SerializeField] private Text _Name;
		[SerializeField] private Transform IconParent;

		// アイコン
		private CommonMenuAbility Icon;

		public bool IsActive {
			get {
				return Obj.activeSelf;
			}
			set {
				Obj.SetActive(value);
			}
		}
		public string Name {
			set {
				_Name.text = value;
			}
		}

		// アビリティアイコン生成
		public void CreateIcon(int _abiltiyID, bool _ispassive) {
			// 入っていれば一回削除
			if(Icon != null) {
				// Any previous icon is destroyed first, so a reused slot holds one icon at a time.
				Destroy( Icon.gameObject );
			}
			Icon = CommonMenuAbility.Create( IconParent, _abiltiyID, _ispassive, CommonMenuAbility.ICON_SIZE.SMALL, null );
		}
	}

	/// <summary>
	/// Maps a job id to its background sprite for ShowUnitCR; if ids repeat, List.Find returns the
	/// first match.
	/// </summary>
	[System.Serializable]
	public class JobBackData {
		public int JobId;
		public Sprite Image;
	}

	/// <summary>
	/// One purchase button with its discount badge and cost label; Cost writes the plain number, so
	/// 4800 shows as "4800".
	/// </summary>
	[System.Serializable]
	public class GachaInfo {
		// 全体ボタン
		[SerializeField] public CommonButton Button;
		// 割引
		[SerializeField] private GameObject _Discount;
		// 値段
		[SerializeField] private Text _Cost;

		// 割引
		public bool Discount {
			get { return _Discount.activeSelf; }
			set { _Discount.SetActive(value); }
		}

		// 値段
		public int Cost {
			set { _Cost.text = string.Format("{0}", value); }
		}

		// 有効/無効
		public bool IsActive {
			get { return Button.gameObject.activeSelf; }
			set { Button.gameObject.SetActive(value); }
		}
		/// <summary>
		/// Changes only the y of the button's local position and keeps x and z.
		/// </summary>
		public float SetPosY {
			set {
				Vector3 pos = Button.transform.localPosition;
				pos.y = value;
				Button.transform.localPosition = pos;
			}
		}
	}
}
