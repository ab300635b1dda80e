/*
 * Shows a detail popup for an accessory in one of two modes. The quest-reward mode is built from
 * master data by accessory ID. The owned mode is built from a player's accessory record and also
 * shows the unit wearing it: the unit area is cleared at once when user_unit_id is 0, and
 * otherwise it is filled when a unit-info request returns. Each show call hides the player preview
 * camera and registers OnTapClose with the base popup. OnTapClose runs the caller's callback once,
 * destroys the icons the popup created and turns the camera back on. The favorite and unequip
 * buttons act on the stored owned record and on the equipping unit's thumbnail.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FFOAPI;
using LitJson;

public class AccessoryDetailPopup : PopUpBase
{
	#region Field

	//	所持装備
	[SerializeField]
	private GameObject OwnedEquipmentView;
	//	クエスト報酬装備
	[SerializeField]
	private GameObject QuestEquipmentView;
	//	クエスト報酬装備のパーツ
	[SerializeField]
	private Transform QuestIconParentTrans;
	/// <summary>
	/// Icon created by the quest-reward ShowAccessory under QuestIconParentTrans; OnTapClose
	/// destroys it and clears the field so the next reward view starts with a fresh icon.
	/// </summary>
	private GameObject QuestIconObj;
	[SerializeField]
	private Text QuestEquipmentName;
	[SerializeField]
	private Text AccessoryEffectText;

	[SerializeField]
	private EquipmentDetailView EquipView;
	//	お気に入りボタン
	[SerializeField]
	private GameObject Favorite;
	public bool ShowFavoriteButton
	{
		get { return Favorite.activeSelf; }
		set { Favorite.SetActive(value); }
	}
	[SerializeField]
	private GameObject FavoriteEnable;
	//	装備しているユニット名
	[SerializeField]
	private Text UnitName;
	//	装備しているユニットのレベル
	[SerializeField]
	private Text UnitLevel;
	//	装備しているユニットのアイコン
	[SerializeField]
	private RectTransform IconPos;

	[SerializeField]
	private UnityEngine.UI.Button DisArmamentButton;
	[SerializeField]
	private GameObject NoEquipmentUnitText;
	//	編成中表示キャラアイコン表示
	[SerializeField]
	private Image PartyIcon;
	//	リミットオーバーキャラアイコン表示
	[SerializeField]
	private Image LoIcon;
	//装備解除確認ポップアップ
	[SerializeField]
	private PopUpBase PopupYesNoDialog;
	//所持装備データ
	private Accessory AccessoryData;

	/// <summary>
	/// List icon the popup was opened from, if any; OnTapFavo copies the new favorite state onto it
	/// so the list matches without a reload.
	/// </summary>
	CommonMenuAccessory SelectAccessoryIcon;

	/// <summary>
	/// Caller's close handler, called by OnTapClose and then dropped.
	/// </summary>
	System.Action CloseCallBack;

	/// <summary>
	/// Thumbnail of the equipping unit; its UnitData supplies the unit ID and the four current slot
	/// IDs for the unequip request.
	/// </summary>
	private CommonMenuUnit UnitIcon;

	#endregion

	#region Unity Event

	bool isInitialized = false;

	IEnumerator Start()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized)
		{
			return;
		}
	}
	#endregion


	#region Public

	/// <summary>
	/// アイテムの情報を指定されたパラメータ通りに表示する
	/// </summary>
	public void ShowAccessory(int _accessoryID, System.Action _closeCallBack = null)
	{
		//ポップアップ表示時プレイヤー非表示
		PlayerPreviewDisp.PreviewCamera.enabled = false;

		CloseCallBack = _closeCallBack;

		// Master-data path: the accessory is not owned, so only the icon, name and effect text are
		// filled, with no favorite state and no equipping unit.
		FFO_LocalMaster.accessoriesAccessory Accessory = LocalMasterDataManager.GetAccessory(_accessoryID);

		MenuEnums.EQUIPMENT_CATEGORY equipmentCategory = MainMenuConst.EQUIPMENT_ID_TO_CATEGORY_ENUM[ Accessory.equipment_type_id ];

		CommonMenuAccessory accessory = CommonMenuAccessory.Create( QuestIconParentTrans, equipmentCategory, Accessory, CommonMenuBase.IconSize.Large );
		QuestIconObj = accessory.gameObject;
		QuestEquipmentName.text = Accessory.name;

		//装備効果取得
		StatusAilmentDB.Data SuppoutInfomation = MainMenuUtility.GetSuppoutAbilityDataByLabel(Accessory.labels[0].Value);
		// The effect text comes from the support-ability entry found by the accessory's first
		// label; any further labels are not read here.
		AccessoryEffectText.text = SuppoutInfomation.text;

		// Registers OnTapClose with the base dialog, so closing runs the camera and icon cleanup
		// below.
		DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);

		// Switches to the reward layout and hides the owned layout.
		OwnedEquipmentView.SetActive(false);
		QuestEquipmentView.SetActive(true);
	}

	public void ShowAccessory(CommonMenuAccessory _accessory, System.Action _closeCallBack = null)
	{
		// Remembers the list icon so favorite toggles can be written back to it, then shows the
		// icon's accessory record through the owned path.
		SelectAccessoryIcon = _accessory;

		ShowAccessory(_accessory.AccessoryData, _closeCallBack);
	}

	/// <summary>
	/// アイテムの情報を指定されたパラメータ通りに表示する
	/// </summary>
	public void ShowAccessory(Accessory _accessory, System.Action _closeCallBack = null)
	{
		//ポップアップ表示時プレイヤー非表示
		PlayerPreviewDisp.PreviewCamera.enabled = false;

		CloseCallBack = _closeCallBack;

		DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);

		SetAccessoryInformation(_accessory);
		// Stored for OnTapFavo and the unequip flow, which both read this record later.
		AccessoryData = _accessory;

		// お気に入り登録状態の見た目
		FavoriteEnable.SetActive(FavoriteManager.CheckAccessoryFavorite(_accessory.user_accessory_id));

		OwnedEquipmentView.SetActive(true);
		QuestEquipmentView.SetActive(false);
		ShowFavoriteButton = true;
	}
	
	#endregion


	#region Private

	private void SetAccessoryInformation(Accessory _accessory)
	{
		// A user_unit_id of 0 means no unit wears the accessory, so the unit area is cleared
		// immediately; any other value is resolved through the server.
		EquipView.SetAccessory(_accessory);

		//装備ユニット情報
		if (_accessory.user_unit_id == 0)
		{
			SetUnit(null);
		}
		else
		{
			GetUnitInfoAPI(_accessory.user_unit_id);
		}
	}
	
	/// <summary>
	/// ユニット情報取得
	/// </summary>
	private void GetUnitInfoAPI(int _userUnitId)
	{
		HttpLitJsonRequest.UnitInfo(_userUnitId, (UnitinfoReturn ret) =>
			{
				SetUnit(ret.unit);
			}
		);
	}

	/// <summary>
	/// 装備ユニット情報設定
	/// </summary>
	private void SetUnit(Unit _unit)
	{
		// The previous thumbnail is destroyed first so repeated calls do not stack icons under
		// IconPos.
		if (UnitIcon != null)
		{
			Destroy(UnitIcon.gameObject);
		}

		// A null unit blanks the name and level, hides both badges and the unequip button, and
		// shows the no-unit text.
		if (_unit == null)
		{
			//装備ユニット情報非表示
			UnitName.text = string.Empty;
			UnitLevel.text = string.Empty;
			LoIcon.gameObject.SetActive(false);
			PartyIcon.gameObject.SetActive(false);
			DisArmamentButton.gameObject.SetActive(false);

			NoEquipmentUnitText.gameObject.SetActive(true);
			return;
		}
		NoEquipmentUnitText.SetActive(false);
		DisArmamentButton.gameObject.SetActive(true);

		// In the equipment select menu the unequip button stays hidden even when a unit is shown.
		if (	MainMenu.GetNowMenuID == MenuEnums.SUB_MENUID.EQUIPMENT_SELECT	)
		{
			DisArmamentButton.gameObject.SetActive(false);
		}

		FFO_LocalMaster.unitsUnit unitMaster = LocalMasterDataManager.GetUnit(_unit.id);
		//装備ユニット情報設定
		UnitName.text = unitMaster.name;
		// The level text is the localized label followed by the computed level, so a unit at level
		// 35 gets text ending in "35".
		UnitLevel.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + MainMenuUtility.GetUnitLevel(_unit).ToString();

		CommonMenuUnit unit = CommonMenuUnit.Create(IconPos, _unit, null, CommonMenuBase.IconSize.Small);
		unit.ShowSortResult = false;
		UnitIcon = unit;

		// パーティにいるかどうか
		if (ParticipatingInTheParty(_unit) == true)
		{
			PartyIcon.gameObject.SetActive(true);
		}
		else
		{
			PartyIcon.gameObject.SetActive(false);
		}

		// LOかどうか
		Sprite limitOverIcon = MenuIconManager.GetLimitOverIcon(_unit.limitover);
		// A null sprite from GetLimitOverIcon hides the badge; otherwise the badge shows that
		// sprite.
		if (limitOverIcon != null)
		{
			LoIcon.sprite = limitOverIcon;
			LoIcon.gameObject.SetActive(true);
		}
		else
		{
			LoIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Scans every party's units and matches on user_unit_id, returning true on the first match and
	/// false if no party holds the unit.
	/// </summary>
	private bool ParticipatingInTheParty(Unit _unit)
	{
		foreach (Party p in MainMenu.Partys)
		{
			foreach (Unit u in p.units)
			{
				if (u.user_unit_id == _unit.user_unit_id)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 装備ID取得
	/// </summary>
	private int GetAccessoryId(Accessory _accessory)
	{
		// A null slot gives 0, so empty slots are sent as 0 in the request.
		if (	_accessory != null	)
		{
			return _accessory.user_accessory_id;
		}
		return 0;
	}
	#endregion
	#region Callback

	//閉じるボタン
	private void OnTapClose()
	{
		if (	CloseCallBack != null	)
		{
			CloseCallBack();
		}
		// Cleared after use so a later close cannot call a stale handler.
		CloseCallBack = null;

		if (QuestIconObj != null)
		{
			Destroy(QuestIconObj);
			QuestIconObj = null;
		}

		// Reverses the camera disable done by each ShowAccessory overload.
		PlayerPreviewDisp.PreviewCamera.enabled = true;

		if (UnitIcon != null)
		{
			Destroy(UnitIcon.gameObject);
		}

		SelectAccessoryIcon = null;

	}

	// お気に入りボタン
	public void OnTapFavo()
	{
		// The state returned after the toggle drives both the star and the list icon.
		bool IsFavorite = FavoriteManager.RevisionsAccessoryFavorite(AccessoryData.user_accessory_id);
		FavoriteEnable.SetActive(IsFavorite);
		if (SelectAccessoryIcon != null)
		{
			SelectAccessoryIcon.IsFavorite = IsFavorite;
		}
	}

	//装備解除
	public void OnTapDisArmarment()
	{
		// Only opens the confirmation; the request is sent from OnTapYesDisArmarment.
		PopupYesNoDialog.DispGenericDialog_YesNo(true, PopUpBase.ShowStyle.Scale, OnTapYesDisArmarment, OnTapNoDisArmarment);
	}


	public void OnTapYesDisArmarment()
	{
		Dictionary<string, string> body = new Dictionary<string, string>();

		Accessoryid Accessory_array = new Accessoryid();

		// The request carries all four slots of the unit, read from the thumbnail's current data.
		Accessory_array.ear = GetAccessoryId(UnitIcon.UnitData.accessories.ear);
		Accessory_array.neck = GetAccessoryId(UnitIcon.UnitData.accessories.neck);
		Accessory_array.wrist = GetAccessoryId(UnitIcon.UnitData.accessories.wrist);
		Accessory_array.finger = GetAccessoryId(UnitIcon.UnitData.accessories.finger);

		// Only the first slot that holds this accessory is zeroed. For example, with ear 12, neck
		// 30, wrist 0, finger 7 and accessory 30, the request sends 12, 0, 0, 7. If no slot
		// matches, all four values are sent unchanged.
		if (AccessoryData.user_accessory_id == Accessory_array.ear)
		{
			Accessory_array.ear = 0;
		}
		else if (AccessoryData.user_accessory_id == Accessory_array.neck)
		{
			Accessory_array.neck = 0;
		}
		else if (AccessoryData.user_accessory_id == Accessory_array.wrist)
		{
			Accessory_array.wrist = 0;
		}
		else if (AccessoryData.user_accessory_id == Accessory_array.finger)
		{
			Accessory_array.finger = 0;
		}

		// The slot IDs are serialized with LitJson and sent as a single string under
		// "user_accessory_ids".
		string Set = JsonMapper.ToJson(Accessory_array);
		body.Add("user_accessory_ids", Set);

		// On success the local record is marked unequipped, the party cache takes the returned
		// unit, and the unit area is cleared.
		HttpLitJsonRequest.EquipReplace(UnitIcon.UnitData.user_unit_id, body, (EQRelaceReturn eqReplaseReturn) =>
			{
				if (AccessoryData != null)
				{
					AccessoryData.user_unit_id = 0;
				}
				MainMenuUtility.UpdatePartyUnit(eqReplaseReturn.unit);
				SetUnit(null);
			}
		);
	}

	/// <summary>
	/// Declining changes nothing.
	/// </summary>
	public void OnTapNoDisArmarment()
	{
	}
	#endregion
}
