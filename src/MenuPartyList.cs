/*
 * Runs the party edit screen of the main menu. It builds one scroll item per party, keeps only the
 * selected one visible, and switches parties by flick or arrow buttons with slide, 3D model and
 * background scroll animations. Start fills the items from MainMenu.Partys or from saved edit
 * data, then initializes the unit list, whose load-end callback moves the status to FADE. Saving
 * gathers every item's edited unit ids into one replace call, or uses tutorial data. Leaving with
 * unsaved changes opens a confirmation dialog. The static IsMask flags are set per tutorial step,
 * and this class reads IsMaskShowDetail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuPartyList : MainSubMenuBase
{
	[SerializeField]
	private Transform ItemParent;
	[SerializeField]
	private Text PartyTitle;
	[SerializeField]
	private PartyPageView PageView;
	[SerializeField]
	private PartyEditUnitListManager UnitListManager;
	[SerializeField]
	private UnitDetailMenu UnitDetailMenu;
	[SerializeField]
	private GameObject UnitDetailMenuCloseButtonObj;
	[SerializeField]
    private SelectUnitView SelectUnitView;
	[SerializeField]
	private MenuChangeConfirmationDialog MenuChangeConfimationDialog;
    public static bool IsUnitChange { get; set; }
	private FFOAPI.PartyListReturn PartyList;
	/// <summary>
	/// Items are added in party order, so an item's index equals its party index, and
	/// SelectPartyNumber indexes into this list.
	/// </summary>
	List<PartyListScrollItem> ItemList = new List<PartyListScrollItem>();
	[SerializeField]
	private GameObject BackView;
	[SerializeField]
	private CommonButton SaveButton;
	[SerializeField]
	private GameObject PartyListPrefab;
	[SerializeField]
	private float PartyScrollTime;
	[SerializeField]
	private RawImage BackGround;
	[SerializeField]
	private float BackgroungScrollValue;
	[SerializeField]
	private float BackgroungScrollTime;
	/// <summary>
	/// Background shift per swipe in UV units, set in Start as BackgroungScrollValue divided by the
	/// background width; for example 200 over a width of 1000 gives 0.2.
	/// </summary>
	float BackgroundScrollRatio;

	/// <summary>
	/// Chooses between the save and the release variant of the confirmation dialog, and whether YES
	/// saves or cancels; both dialog answers reset it to true.
	/// </summary>
	private bool IsSave = true;
	/// <summary>
	/// While false, MenuChange opens no confirmation. OnTapCancel sets it false after the user
	/// confirms discarding, so the return is not asked twice; the unit submenu jumps set it back to
	/// true.
	/// </summary>
	private bool IsCheck = true;

	private const float ScrollValue = 0.2f;//Axisの変化が0.2以上あったらスクロールを請け負う
	public static bool IsMaskRemove;
	public static bool IsMaskChange;
	public static bool IsMaskOverride;
	public static bool IsMaskAdd;
	public static bool IsMaskShowDetail;

	void Awake()
	{
        Initialized();
	}

	IEnumerator Start()
	{
		isInitialized = false;

		Debug.Log("メインメニュー初期化");

		BackgroundScrollRatio = BackgroungScrollValue / BackGround.rectTransform.sizeDelta.x;
		_Status = MENUSTATUS.INIT;
		// BackView is moved under the main menu's back parent and is no longer a child of this
		// object, so OnDestroy must destroy it explicitly.
		BackView.transform.SetParent(MainMenu.BackMenuParent, false);
		MainMenuCommonManager.GetHeader.ReturnButtonActive(false);
		// With pending edit data, the items are rebuilt from that data, and passing true also
		// restores each item's original unit ids.
		if (!MainMenu.PartiesEditData.IsEdit)
		{
			SetPartyListItem(MainMenu.Partys, false);
		}
		else
		{
			SetPartyListItem(MainMenu.PartiesEditData.PartiesData, true);
		}

		// The first callback finishes loading and moves to FADE; the second opens the detail panel
		// for a tapped list unit.
		UnitListManager.Init(UnitListLoadEnd, OnTapUnitIcon);

		isInitialized = true;

		yield break;
	}

	void Update()
	{
		// Touch handling waits until Start has built the items, because flicks index into
		// ItemList.
		if (!isInitialized)
		{
			return;
		}

		TouchCheck();

	}

	void OnDestroy()
	{
		MainMenuCommonManager.ModelView.EndView();

		Destroy(BackView);

	}

	RaycastHit[] hits;
	bool isTouch;

	int SelectPartyNumber;

	public PartyListScrollItem GetCurrentPartyListItem => ItemList[SelectPartyNumber];

	/// <summary>
	/// パーティ一覧取得
	/// </summary>
	private void GetAPI()
	{
		if (TutorialSequence.IsTutorial)
		{
			PartyList = new FFOAPI.PartyListReturn();
			PartyList.parties = TutorialSequence.GetParty(false);
			MainMenu.Partys = PartyList.parties;
			SetPartyListItem(PartyList.parties, false);
		}
		else
		{
			HttpLitJsonRequest.PartyList(
			   (list) =>
			   {
				   PartyList = list;

				   MainMenu.Partys = list.parties;
				   SetPartyListItem(PartyList.parties, false);

			   }
			);
		}
	}

	/// <summary>
	/// Appends one item per party, loads the 3D party models and shows MainMenu.PartyNumber once
	/// loading ends, then hides every item except the selected one. The title shows the party
	/// number one-based: with PartyNumber 2 it reads the label followed by 3. In the edit case,
	/// OriginalUserUnitIds needs at least as many entries as ItemList.
	/// </summary>
	public void SetPartyListItem(FFOAPI.Party[] _parties, bool _isEditData)
	{
		PageView.CreatePageList(_parties.Length, 50);

		for (int i = 0; i < _parties.Length; ++i)
		{
			var g = PartyListScrollItem.Create(
			ItemParent, PartyListPrefab, _parties[i], i, PartyUnitIconLongPress, OnTapPartyIcon);
			ItemList.Add(g);

		}

        MainMenuCommonManager.ModelView.LoadPartyEdit(_parties, () => 
        {
			MainMenuCommonManager.ModelView.ShowParty(MainMenu.PartyNumber);

        });

		SelectPartyNumber = MainMenu.PartyNumber;

		PartyTitle.text = TextManager.GetOutGameTextByLabel("wrd_t_PartyNo") + (ItemList[SelectPartyNumber].GetPartyNumber + 1).ToString();

		int n = 0;

		foreach (var p in ItemList)
		{
			if (n != SelectPartyNumber)
			{
				p.gameObject.SetActive(false);
			}

			n++;
		}

		PageView.SetPageindex(SelectPartyNumber);

		n = 0;
		if (_isEditData)
		{
			foreach(var p in ItemList)
			{
				p.GetOriginalUserUnitIdList = MainMenu.PartiesEditData.OriginalUserUnitIds[n];

				n++;
			}
		}
	}

	/// <summary>
	/// Writes each item's party data back into the edit data by index. An OriginalUserUnitIds entry
	/// is overwritten where one exists and appended otherwise, so that list grows to match
	/// ItemList.
	/// </summary>
	private void SaveEditData()
	{
		int n = 0;
		foreach (var p in ItemList)
		{
			MainMenu.PartiesEditData.PartiesData[n] = p.GetPartyData;
			
			if(n < MainMenu.PartiesEditData.OriginalUserUnitIds.Count)
			{
				MainMenu.PartiesEditData.OriginalUserUnitIds[n] = p.GetOriginalUserUnitIdList;

			}
			else
			{
				MainMenu.PartiesEditData.OriginalUserUnitIds.Add(p.GetOriginalUserUnitIdList);

			}
			
			n++;
		}
	}

	/// <summary>
	/// ユニットパラメーターの設定
	/// </summary>
	private void SetUnitDeitilMenu(FFOAPI.Unit _unit, int _partyNumber, int _partyUnitNumber)
	{
		if (IsMaskShowDetail) { return; }

		if (_unit != null)
		{
			if (!UnitDetailMenu.IsShow)
			{
				UnitDetailMenu.SetUnit(_unit, _partyNumber, _partyUnitNumber);
				UnitDetailMenu.IsShow = true;
				UnitDetailMenuCloseButtonObj.gameObject.SetActive(true);
				MainMenuCommonManager.GetHeader.IsBlocksRaycast = false;
				MainMenuCommonManager.GetFooter.IsBlocksRaycast = false;
			}
			else
			{
				if (_partyUnitNumber == UnitDetailMenu.GetPartyUnitNumber 
					&& _partyNumber == UnitDetailMenu.GetPartyNumber 
					&& _unit.user_unit_id == UnitDetailMenu.GetUnitData.user_unit_id)
				{
					UnitDetailMenuCloseButtonObj.gameObject.SetActive(false);
					UnitDetailMenu.IsShow = false;
                    MainMenuCommonManager.GetHeader.IsBlocksRaycast = true;
                    MainMenuCommonManager.GetFooter.IsBlocksRaycast = true;
				}
				else
				{
					UnitDetailMenu.SetUnit(_unit, _partyNumber, _partyUnitNumber);
					UnitDetailMenuCloseButtonObj.gameObject.SetActive(true);
					UnitDetailMenu.IsShow = true;
					MainMenuCommonManager.GetHeader.IsBlocksRaycast = false;
					MainMenuCommonManager.GetFooter.IsBlocksRaycast = false;
				}
			}
		}
	}
	
	/// <summary>
	/// In the tutorial, parties come from TutorialSequence and no request is sent. Otherwise the
	/// current item is marked saved after the server reply, MainMenu.Partys takes the returned
	/// parties, and the optional callback runs.
	/// </summary>
	private void ReplasePartyAPI( System.Action<FFOAPI.ReplaceAllReturn> _EndCallback)
	{
		if (TutorialSequence.IsTutorial)
		{
			var  replase = new FFOAPI.ReplaceAllReturn();
			replase.parties = TutorialSequence.GetParty(true);

			var item = ItemList[SelectPartyNumber];
			item.PartyEditSuccess();

			MainMenu.Partys = replase.parties;

			if (_EndCallback != null)
			{
				_EndCallback.Invoke(replase);
			}
		}
		else
		{
			// One row per item and one column per edited unit id. This expects at most five items
			// with at most three ids each; unfilled slots stay 0.
			int[][] _ids = new int[5][];

			int _rowCount = 0;
			int _columnCount = 0;
			foreach (var item in ItemList)
			{
				_columnCount = 0;
				_ids[_rowCount] = new int[3];

				foreach (var unitId in item.GetEditUserUnitIdList)
				{
					_ids[_rowCount][_columnCount] = unitId;

					_columnCount++;
				}

				_rowCount++;
			}

			LoadingAnimetion.Start(string.Empty);
			HttpLitJsonRequest.PartyMemberReplaseALL(_ids,
				(ReplaceMenberReturn) =>
				{
					LoadingAnimetion.End();
					var item = ItemList[SelectPartyNumber];
					item.PartyEditSuccess();

					MainMenu.Partys = ReplaceMenberReturn.parties;

					if (_EndCallback != null)
					{
						_EndCallback.Invoke(ReplaceMenberReturn);
					}
				}
			);
		}
	}

	private void PartyBackImageScroll(bool _isLeft, int CurrentPartyNumber) // false = 左スライド true = 右スライド
	{
	}

	private IEnumerator BackImageScrollCR(bool _isLeft, float _time)
	{
		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(
		(_f) =>
		{
		},
		_time, true));
	}

	/// <summary>
	/// The loading animation started here stays up until Fade ends it, after the unit list has
	/// loaded.
	/// </summary>
	protected override void Init()
	{
		UnitDetailMenu.SetOnTapEquipmentCallBack = OnTapEquipment;
		UnitDetailMenu.SetOnTapPowerUPCallBack = OnTapPowerUP;
		UnitDetailMenu.SetAsteriskCallBack = OnTapAsterisk;
		UnitDetailMenu.SetTapLimitBreak = OnTapLimitBreak;
		UnitDetailMenu.SetOnTapUnitDetailFavo = OnTapUnitDetailFavo;
        LoadingAnimetion.Start(string.Empty);
	}

	protected override void Fade()
	{
        LoadingAnimetion.End();
        IsUnitChange = false;
		_Status = MENUSTATUS.EXEC;

		// A non-null view means a tutorial step is active; NextTutorialView returns at once on
		// null, so calling it unconditionally is harmless.
		var _view = OutgameTutorialManager.GetView();
		if (_view != null)
		{
			OutgameTutorialManager.Show();
		}
		NextTutorialView(_view);

	}

	protected override void Exec()
	{
		MenuClose();
	}

	/// <summary>
	/// Only the first changed item matters. It clears IsMenuChangeConrimetionEnd and opens a
	/// dialog, and both dialog answers set that flag and IsPermitMenuChange back to true. With no
	/// changes, neither flag is touched.
	/// </summary>
	protected override void MenuChange()
	{
        if (!IsCheck) { return; }

		foreach(var item in ItemList)
		{
			if (item.IsChange)
			{
				IsMenuChangeConrimetionEnd = false;

				if (IsSave)
				{
					MenuChangeConfimationDialog.SaveShow(OnTapMenuChangeDialogYES, OnTapMenuChangeDialogNO);
				}
				else
				{
					MenuChangeConfimationDialog.ReleaseShow(OnTapMenuChangeDialogYES, OnTapMenuChangeDialogNO);
				}
				break;
			}
		}
	}

	public override void NextTutorialView(MenuTutorialScriptable.ViewInfo _view)
	{
		if (_view == null) { return; }

		// Only the second icon of the first unit list page accepts input, and all masks except
		// adding are on. Once the current party reports a change, adding is masked too, the
		// tutorial advances, and the callback is cleared so this runs once.
		if (_view.Action == "UNIT_DRAG")
		{
			var unit = UnitListManager.GetUnitList[0].GetUnit(1);
			var longPress = unit.GetButton.GetComponent<OnTouchLongPress>();
			longPress.IsTutorialEnable = true;
			TutrialUnitDragButton(unit.GetButton);
			IsMaskRemove = true;
			IsMaskChange = true;
			IsMaskOverride = true;
			IsMaskAdd = false;
			IsMaskShowDetail = true;

			SelectUnitView.PartyChangeCallBack = () =>
			{
				if (GetCurrentPartyListItem.IsChange)
				{
					OutgameTutorialManager.SetOnlyButton(null, null);
					IsMaskRemove = true;
					IsMaskChange = true;
					IsMaskOverride = true;
					IsMaskAdd = true;
					IsMaskShowDetail = true;
					OutgameTutorialManager.NextView();
					SelectUnitView.PartyChangeCallBack = null;
				}
			};
			
		}
		else if (_view.Action == "SAVE")
		{
			OutgameTutorialManager.SetOnlyButton(SaveButton, () =>
			{
				IsMaskRemove = false;
				IsMaskChange = false;
				IsMaskOverride = false;
				IsMaskAdd = false;
				IsMaskShowDetail = false;

				OutgameTutorialManager.NextView(false);
			});
		}
	}

	/// <summary>
	/// Re-registers itself on every press, so the drag button stays the only allowed button however
	/// often it is tapped.
	/// </summary>
	void TutrialUnitDragButton(CommonButton _button)
	{
		OutgameTutorialManager.SetOnlyButton(_button, () =>
		{
			TutrialUnitDragButton(_button);
		});
	}

	public void OnTapPartyScrollLeft()
	{
		// true makes SwipeChenge step to the previous party index, and false steps to the next.
		SwipeChenge(true);
	}

	public void OnTapPartyScrollRight()
	{
		SwipeChenge(false);
	}

	#region ボタン

	/// <summary>
	/// 決定ボタン押下時
	/// </summary>
	public void OnTapOK()
	{
		// After the server reply, the shown party becomes the main menu's party, every item is
		// marked unchanged and saved, and menu change is permitted before returning.
		ReplasePartyAPI((_ret) =>
			{
				MainMenu.PartyNumber = SelectPartyNumber;

                foreach (var item in ItemList)
                {
                    item.IsChange = false;
                    item.PartyEditSuccess();
                }

                IsMenuChangeConrimetionEnd = true;
				IsPermitMenuChange = true;
                MainMenu.AccessReturn();
			}
		);
	}

	public void OnTapCancel()
	{
		// When any item is changed, the release dialog's YES sets IsCheck false before returning
		// so MenuChange skips a second prompt; NO has no action and keeps the screen.
		foreach (var item in ItemList)
		{
			if (item.IsChange)
			{
				MenuChangeConfimationDialog.ReleaseShow(
				()=> { IsCheck = false;	MainMenu.AccessReturn(); },null);

				return;
			}
		}

		MainMenu.AccessReturn();
	}


	/// <summary>
	/// パーティに編成されているユニットのアイコンを長押しした時の挙動
	/// </summary>
	private void PartyUnitIconLongPress(FFOAPI.Unit _unit, int number)
	{
		SelectUnitView.SetUnit(_unit,true);//開発用メソッド
	}
	/// <summary>
	/// ユニットの編成又は、未編成ユニット欄のユニットアイコンを押したときの挙動
	/// </summary>
	private void OnTapPartyIcon(FFOAPI.Unit _unit, int _number)
	{
		// Taps are ignored while the unit select view is open. A party slot passes -1, so toggling
		// off matches on party number and user_unit_id.
		if (SelectUnitView.IsActive) { return; }

		SetUnitDeitilMenu(_unit, SelectPartyNumber, -1);
	}

	private void OnTapUnitIcon(FFOAPI.Unit _unit)
	{
		if (SelectUnitView.IsActive) { return; }

		// Both numbers are -1, so tapping the same list unit twice closes the panel.
		SetUnitDeitilMenu(_unit, -1, -1);
	}

	public void OnTapUnitDetailClose()
	{
		if (UnitDetailMenu.IsShow)
		{
			UnitDetailMenu.IsShow = false;
			UnitDetailMenuCloseButtonObj.gameObject.SetActive(false);
			MainMenuCommonManager.GetHeader.IsBlocksRaycast = true;
			MainMenuCommonManager.GetFooter.IsBlocksRaycast = true;
		}
	}

	void OnTapMenuChangeDialogYES()
	{
		 // Saves without a callback, so the screen does not return on its own, or cancels the
		 // current item's edit.
		 if (IsSave)
		{
			ReplasePartyAPI(null);
		}
		else
		{
			var item = ItemList[SelectPartyNumber];

			item.PartyEditCancel();
		}

		IsSave = true;
		IsMenuChangeConrimetionEnd = true;
		IsPermitMenuChange = true;
	}

	void OnTapMenuChangeDialogNO()
	{
		IsSave = true;
		IsMenuChangeConrimetionEnd = true;
		IsPermitMenuChange = true;
	}
	#endregion

	/// <summary>
	/// Each detail panel jump does the same steps: it re-enables the check, releases the menu
	/// change gate, and stores the selected party and the panel's unit in MainMenu before
	/// navigating.
	/// </summary>
	void OnTapEquipment()
	{
		IsCheck = true;
		IsMenuChangeConrimetionEnd = true;
		IsPermitMenuChange = true;
		MainMenu.PartyNumber = SelectPartyNumber;
		MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessEquipmentChangeUnit();
	}
	void OnTapPowerUP()
	{
		IsCheck = true;
		IsMenuChangeConrimetionEnd = true;
		IsPermitMenuChange = true;
		MainMenu.PartyNumber = SelectPartyNumber;
		MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessPowerUpUnit();
	}
	void OnTapAsterisk()
	{
		IsCheck = true;
		IsMenuChangeConrimetionEnd = true;
		IsPermitMenuChange = true;
		MainMenu.PartyNumber = SelectPartyNumber;
		MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessUnitAbilityTop();
    }
	void OnTapLimitBreak()
	{
		IsCheck = true;
		IsMenuChangeConrimetionEnd = true;
		IsPermitMenuChange = true;
		MainMenu.PartyNumber = SelectPartyNumber;
		MainMenu.UnitData = UnitDetailMenu.GetUnitData;
        MainMenu.AccessLimitOverUnit();
    }
	void UnitListLoadEnd()
	{
        // The current party's units are made untouchable in the unit list before the screen leaves
        // the INIT status.
        var party = ItemList[SelectPartyNumber];
        PartyEditUnitListManager.SetPartyIconNotTouch(party.GetEditUserUnitIdList);
		_Status = MENUSTATUS.FADE;
	}

	void OnTapUnitDetailFavo(int _user_unit_id, bool _isFavo)
	{
		// A favorite change is pushed to every party item and to the unit list, so all icons of
		// that unit agree.
		foreach (var s in ItemList)
		{
			s.UpDateUnitIconFavo(_user_unit_id, _isFavo);
		}

		UnitListManager.UpdataUnitIconFavo(_user_unit_id, _isFavo);

	}

	/// <summary>
	/// Converts a screen pixel to a 0–1 ratio; for example y 540 on a 1080-pixel screen gives 0.5.
	/// </summary>
	float ScreenRatioTouchPosAtY(float touchPosY)
	{
		var retVal = touchPosY / Screen.height;
		return retVal;
	}

	float ScreenRatioTouchPosAtX(float touchPosX)
	{
		var retVal = touchPosX / Screen.width;
		return retVal;
	}

	/// <summary>
	/// Casts a ray from the main camera through the mouse position; hits on child objects do not
	/// count, only this object's own collider.
	/// </summary>
	bool TouchRayCast()
	{
		Ray ray = MainMenu.GetMainCamera.ScreenPointToRay(Input.mousePosition);
		hits = Physics.RaycastAll(ray);

		foreach (var h in hits)
		{
			if (h.collider.gameObject == gameObject)
			{
				return true;
			}
		}

		return false;
	}

	#region フリック実験

	Vector2 StartTouchPos = new Vector2();//スタートのタッチ座標を保存
	Vector2 EndTouchPos =   new Vector2();//エンドのタッチ座標を保存

	/// <summary>
	/// A press must start on this object's collider, but the release may happen anywhere; only then
	/// is the flick measured.
	/// </summary>
	void TouchCheck()
	{
		//タッチしてない時
		if (!isTouch)
		{
			//左クリックし、キャラがクリックされた時
			if (Input.GetMouseButtonDown(0) && TouchRayCast())
			{
				isTouch = true;

				//タッチのスタート座標を保存
				StartTouchPos = Input.mousePosition;
			}
		}
		else if (isTouch)
		{
			//左クリックをやめた時
			if (Input.GetMouseButtonUp((int)PointerEventData.InputButton.Left))
			{
				isTouch = false;
				//タッチのエンド座標を保存
				EndTouchPos = Input.mousePosition;

				FlickCheck();
			}
		}
	}

	/// <summary>
	/// Thresholds are in pixels. For example, start (300,500) and end (420,540) give changeX 120
	/// and changeY 40, which calls SwipeChenge(true). A 60-pixel drag or a mostly vertical drag
	/// does nothing.
	/// </summary>
	void FlickCheck()
	{
		//変化値の計算
		var changeX = EndTouchPos.x - StartTouchPos.x;
		var changeY = EndTouchPos.y - StartTouchPos.y;
		if(changeX > 80 && Mathf.Abs(changeY) < 100)
		{
			SwipeChenge(true);
		}
		else if( changeX < -80 && Mathf.Abs(changeY) < 100)
		{
			SwipeChenge(false);
		}
		else {; }
	}

	/// <summary>
	/// Ignored during a tutorial view, with the select view open, while any popup shows, or
	/// mid-slide. An open detail panel is closed first and the swipe still proceeds. Indexes wrap
	/// over five parties: 0 minus one gives 4, and 4 plus one gives 0.
	/// </summary>
	void SwipeChenge(bool _isLeft)
	{
		var view = OutgameTutorialManager.GetView();
		if (view != null) { return; }

		if (SelectUnitView.IsActive) { return; }

		if (UnitDetailMenu.IsShow) { OnTapUnitDetailClose(); }

		if (PopUpBase.ShowPopupCount != 0) { return; }

		if (IsScroll) { return; }

		MenuSoundManager.Play(MenuSoundManager.SoundType.Scroll);
		if (_isLeft)
		{
			var prevIndex = SelectPartyNumber;
			var prevParty = ItemList[prevIndex];

			SelectPartyNumber -= 1;

			if (SelectPartyNumber < 0)
			{
				SelectPartyNumber = 4;
			}

			var nextPsrty = ItemList[SelectPartyNumber];
			StartCoroutine(SetSlideObj(prevParty, nextPsrty, _isLeft));
		}
		else
		{
			var prevIndex = SelectPartyNumber;
			var prevParty = ItemList[prevIndex];
			SelectPartyNumber += 1;

			if (SelectPartyNumber >= 5)
			{
				SelectPartyNumber = 0;
			}

			var nextPsrty = ItemList[SelectPartyNumber];
			StartCoroutine(SetSlideObj(prevParty, nextPsrty, _isLeft));
		}
	}

	/// <summary>
	/// Stays true for the whole slide coroutine, so swipes arriving mid-animation are dropped.
	/// </summary>
	bool IsScroll;

	/// <summary>
	/// SelectPartyNumber is already updated when this runs. The background scroll runs alongside
	/// and is not awaited. The 3D model switches between slide-out and slide-in, and the title,
	/// page index and touch locks update only after the new item has arrived.
	/// </summary>
	IEnumerator SetSlideObj(PartyListScrollItem _pre, PartyListScrollItem _next, bool _isLeft)
	{
		IsScroll = true;

        _pre.PartyShowLevel(false);
		_next.PartyShowLevel(false);

        BackgroundScroll(_isLeft);

		//パーティ本体の画像をスクロール
		yield return SlideOut(_pre.GetComponent<RectTransform>(), _isLeft);
		MainMenuCommonManager.ModelView.ShowParty(SelectPartyNumber);
        // The direction is inverted so the new item enters from the side opposite to where the old
        // one left. For example, after a true swipe the old item exits right and the new one
        // enters from the left.
        yield return SlideIn(_next.GetComponent<RectTransform>(), !_isLeft);

        PartyTitle.text = TextManager.GetOutGameTextByLabel("wrd_t_PartyNo") + (_next.GetPartyNumber + 1).ToString();
        _pre.PartyShowLevel(true);
        _next.PartyShowLevel(true);

		PageView.SetPageindex(SelectPartyNumber);
		PartyListScrollItem SelectParty = ItemList[SelectPartyNumber];
		PartyEditUnitListManager.SetPartyIconNotTouch(SelectParty.GetEditUserUnitIdList);
		IsScroll = false;
	}

	Coroutine SlideIn(RectTransform _trans,bool _isLeft)
	{
		return StartCoroutine(SlideInCR(_trans,_isLeft, PartyScrollTime));
	}

	IEnumerator SlideInCR(RectTransform _trans, bool _isLeft, float _time)
	{
        const int next = 1;
        const int now = 0;
		// The item must be activated first, because SetPartyListItem and SlideOutCR leave
		// non-selected items inactive.
		_trans.gameObject.SetActive(true);
		Vector2 nowPos, nextPos;

        if (_isLeft)
        {
			nowPos = RIGHT_POSITON;
			nextPos = new Vector2(0, 0);
			_trans.anchoredPosition = nowPos;

		}
		else
        {
			nowPos = LEFT_POSITON;
			nextPos = new Vector2(0, 0);
            _trans.anchoredPosition = nowPos;
		}
		float current = 0;

		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(
			(_f) =>
			{
				//ここで3dのフェードをする

				current = NORVIRIX.Fade.Lerp(now, next, _f, NORVIRIX.Easing.QuadOut);

				// Position is interpolated by the eased value; for example current 0.5 starting
				// from RIGHT_POSITON puts the item at x 513.
				Vector2 newPos = Vector2.Lerp(nowPos, nextPos, current);
				_trans.anchoredPosition = newPos;
                MainMenuCommonManager.ModelView.ChangePartyFade(_f, _isLeft, true);

			},
			_time, true));

	}

	#endregion

	readonly Vector2 RIGHT_POSITON = new Vector2(1026, 0);
	readonly Vector2 LEFT_POSITON = new Vector2(-1054, 0);
	Coroutine SlideOut(RectTransform _trans, bool _isLeft)
	{

		return StartCoroutine(SlideOutCR(_trans,_isLeft,PartyScrollTime));
	}

	IEnumerator SlideOutCR(RectTransform _trans, bool _isLeft, float _time)
	{
		const int next = 1;
		const int now = 0;

		Vector2 nowPos, nextPos;

		if (!_isLeft)
		{
			nowPos = new Vector2(0, 0);
			nextPos = LEFT_POSITON;
			_trans.anchoredPosition = nowPos;
		}
		else
		{
			nowPos = new Vector2(0, 0);
			nextPos = RIGHT_POSITON;
			_trans.anchoredPosition = nowPos;
		}

		float current = 0;

		yield return StartCoroutine(NORVIRIX.Fade.FloatFade(
			(_f) =>
		{
				//ここで3dのフェード
			current = NORVIRIX.Fade.Lerp(now, next, _f, NORVIRIX.Easing.QuadOut);

			Vector2 newPos = Vector2.Lerp(nowPos, nextPos, current);
			_trans.anchoredPosition = newPos;
			MainMenuCommonManager.ModelView.ChangePartyFade(_f, _isLeft, false);

			},
			_time, true));

		// Deactivating the old item keeps only the selected party active.
		_trans.gameObject.SetActive(false);
	}

	//アニメーションテスト
	private void BackgroundScroll(bool _isLeft) // false = 左スライド true = 右スライド
    {
		StartCoroutine(BackgroundScrollCR(_isLeft));
    }

	private IEnumerator BackgroundScrollCR(bool _isLeft)
    {
        float from = BackGround.uvRect.x;
        float to = 0;

        if (_isLeft)
        {
            to = BackGround.uvRect.x - BackgroundScrollRatio;
        }
        else
        {
            to = BackGround.uvRect.x + BackgroundScrollRatio;
        }

        float current = 0;
        // uvRect is a Rect struct, so a local copy is edited and assigned back each step; changing
        // a field on the returned copy would have no effect.
        Rect uvRect = new Rect(BackGround.uvRect.x, BackGround.uvRect.y, BackGround.uvRect.width, BackGround.uvRect.height);

        yield return StartCoroutine(NORVIRIX.Fade.FloatFade(
			(_f) =>
		{
			current = NORVIRIX.Fade.Lerp(from, to, _f, NORVIRIX.Easing.Linear);
			uvRect.Set(current, uvRect.y, uvRect.width, uvRect.height);
			BackGround.uvRect = uvRect;
			},
			BackgroungScrollTime, true));

        // Wraps the offset back into range. For example, x 0.9 shifted by 0.2 gives 1.1, which
        // becomes 0.1, and 0.1 shifted by -0.2 gives -0.1, which becomes 0.9.
        if (BackGround.uvRect.x > 1)
        {
			BackGround.uvRect = new Rect((BackGround.uvRect.x - (int)BackGround.uvRect.x), BackGround.uvRect.y, BackGround.uvRect.width, BackGround.uvRect.height);
		}
        if (BackGround.uvRect.x < 0)
        {
            Debug.Log(Mathf.CeilToInt(BackGround.uvRect.x));
            BackGround.uvRect = new Rect((BackGround.uvRect.x + Mathf.CeilToInt(Mathf.Abs(BackGround.uvRect.x))), BackGround.uvRect.y, BackGround.uvRect.width, BackGround.uvRect.height);
        }
    }

}
