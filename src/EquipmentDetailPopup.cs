/*
 * Shows a detail popup for a weapon or an armor in one of two modes. The quest-reward mode is
 * built from master data by ID and shows the item's level-1 stats. The owned mode is built from
 * the player's record: it fills the detail view, lays out the mystery-effect entries, resizes the
 * panel for them, and shows the equipping unit. When user_unit_id is 0 the unit area is cleared
 * directly; otherwise it is filled after a unit-info request returns. WeaponData and ArmorData
 * tell the favorite and unequip handlers which kind of item is shown. OnTapClose clears both, runs
 * the caller's callback, destroys the created icons and turns the preview camera back on after
 * each show call hid it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FFOAPI;
using LitJson;

public class EquipmentDetailPopup : PopUpBase
{

	#region Field
	//TITLE
	[SerializeField]
	private Text TitleText;
	[SerializeField]
	private Text QuestTitleText;

	//所持装備
	[SerializeField]
	private GameObject OwnedEquipmentView;
	//クエスト報酬装備
	[SerializeField]
	private GameObject QuestEquipmentView;
	//クエスト報酬装備のパーツ
	[SerializeField]
	private Transform QuestIconParentTrans;
	/// <summary>
	/// Reward icon created by ShowWeapon(int) or ShowArmor(int); destroyed and cleared on close.
	/// </summary>
	GameObject QuestIconObj;

	[SerializeField]
	private Image ElementIcon;
	[SerializeField]
	private Text QuestEquipmentName;
	[SerializeField]
	private Text QuestPhysicsStatusText;
	[SerializeField]
	private Text QuestPhysicsStatusNum;
	[SerializeField]
	private Text QuestMagicStatusText;
	[SerializeField]
	private Text QuestMagicStatusNum;

	[SerializeField]
	private EquipmentDetailView EquipDetailView;

	//お気に入りボタン
	[SerializeField]
	private GameObject Favorite;
	public bool ShowFavoriteButton
	{
		get { return Favorite.activeSelf; }
		set { Favorite.SetActive(value); }
	}
	[SerializeField]
	private GameObject FavoriteEnable;

	[SerializeField]
	private MysteryDetailViewManager MysteryManager;
	[SerializeField]
	private Text UnitName;
	[SerializeField]
	private Text NoEquipmentText;
	private readonly Vector2 DEFAULT_SIZE = new Vector2(821, 640);
	[SerializeField]
	private RectTransform ViewRectTransform;
	//Lo　アイコン
	[SerializeField]
	private UnityEngine.UI.Image Loicon;
	[SerializeField]
	private RectTransform UnitThumbnailPosition;
	[SerializeField]
	private UnityEngine.UI.Text[] MysteriousTitle;
	[SerializeField]
	private UnityEngine.UI.Text[] MysteriousDescription;
	[SerializeField]
	private GameObject[] MysteriousInfoDialog;
	/// <summary>
	/// One panel size per mystery entry. SetMystery applies entry i whenever label i resolves, so
	/// the last resolving label decides the final size.
	/// </summary>
	[SerializeField]
	private Vector2[] _MysteriousViewRectOffset;
	Vector2[] MysteriousViewRectOffset
	{
		get
		{
			return _MysteriousViewRectOffset;
		}
	}
	/// <summary>
	/// Panel size captured by SaveDefaultSize; SetMystery restores it before applying any entry
	/// size.
	/// </summary>
	Vector2 MysteriousViewRectOffsetDefault;
	/// <summary>
	/// Makes the capture happen once, in Start or in an earlier SetMystery call. A later capture
	/// could record a size that SetMystery had already enlarged.
	/// </summary>
	bool hasDefaultSize = false;
	[SerializeField]
	private UnityEngine.UI.Text UnitLevel;
	//編成中表示キャラアイコン表示
	[SerializeField]
	private UnityEngine.UI.Image PartyIcon;

	//装備解除ボタン
	[SerializeField]
	private UnityEngine.UI.Button DisArmamentButton;
	//装備解除確認ポップアップ
	[SerializeField]
	private PopUpBase PopupYesNoDialog;

	/// <summary>
	/// Thumbnail of the equipping unit; its UnitData supplies the user_unit_id for the unequip
	/// request.
	/// </summary>
	CommonMenuUnit UnitThumbnail;

	/// <summary>
	/// Whichever of these is non-null tells OnTapFavo and OnTapYesDisArmarment whether a weapon or
	/// an armor is shown; the weapon is checked first in both.
	/// </summary>
	Weapon WeaponData;
	Armor ArmorData;

	/// <summary>
	/// List icons the popup was opened from; favorite toggles are copied onto them.
	/// </summary>
	CommonMenuWeapon SelectWeaponIcon;

	CommonMenuArmor SelectArmorIcon;

	GameObject EquipIcon;
	System.Action CloseCallBack;

	#endregion

	#region Unity Event
	
	bool isInitialized = false;

	IEnumerator Start()
	{
		isInitialized = false;

		// The layout's starting size is saved (unless the first SetMystery already did) so
		// SetMystery can shrink the panel back before resizing it for the next item.
		SaveDefaultSize();

		isInitialized = true;
		yield break;
	}

	private void SaveDefaultSize()
	{
		if (!hasDefaultSize)
		{
			MysteriousViewRectOffsetDefault = ViewRectTransform.sizeDelta;
			hasDefaultSize = true;
		}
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
	/// 武器の情報を指定されたパラメータ通りに表示する
	/// </summary>
	public void ShowWeapon(int _weaponID, System.Action _closeCallBack = null)
	{
		// The reward title is set here; the owned layout gets its titles in SetWeaponInformation.
		QuestTitleText.text = TextManager.GetOutGameTextByLabel("wrd_t_DetailWeapon");

		//ポップアップ表示時プレイヤー非表示
		PlayerPreviewDisp.PreviewCamera.enabled = false;

		CloseCallBack = _closeCallBack;

		FFO_LocalMaster.weaponsWeapon Weapon = LocalMasterDataManager.GetWeapon(_weaponID);

		// Stats are computed for this weapon ID at level 1, and the reward view shows their STR
		// and MSTR as attack and magic attack.
		var param = UnitParameterCalculation.WeaponParameterCalculate(_weaponID, 1);

		CommonMenuWeapon weapon = CommonMenuWeapon.Create(QuestIconParentTrans, Weapon, CommonMenuBase.IconSize.Large);
		QuestIconObj = weapon.gameObject;

		ElementIcon.sprite = SkillIconManager.GetElementIcon(Weapon.attribute);
		ElementIcon.gameObject.SetActive(true);
		QuestEquipmentName.text = Weapon.name;
		QuestPhysicsStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_ATK");
		QuestPhysicsStatusNum.text = param.STR.ToString();
		QuestMagicStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_MATK");
		QuestMagicStatusNum.text = param.MSTR.ToString();

		// Registers OnTapClose with the base dialog, so closing runs the cleanup.
		DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);

		OwnedEquipmentView.SetActive(false);
		QuestEquipmentView.SetActive(true);

	}

	/// <summary>
	/// 武器の情報を指定されたパラメータ通りに表示する
	/// </summary>
	public void ShowWeapon(CommonMenuWeapon _weapon, System.Action _closeCallBack = null)
	{
		// Remembers the list icon so favorite toggles can reach it, then shows the icon's weapon
		// record through the owned path.
		SelectWeaponIcon = _weapon;

		ShowWeapon(_weapon.WeaponData, _closeCallBack);
	}
	/// <summary>
	/// 武器の情報を指定されたパラメータ通りに表示する
	/// </summary>
	public void ShowWeapon(FFOAPI.Weapon _weapon, System.Action _closeCallBack = null)
	{
		//ポップアップ表示時プレイヤー非表示
		PlayerPreviewDisp.PreviewCamera.enabled = false;

		CloseCallBack = _closeCallBack;

		DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);

		SetWeaponInformation(_weapon);
		// Stored after the view is filled; the favorite and unequip handlers read it later.
		WeaponData = _weapon;

		// お気に入り登録状態の見た目
		FavoriteEnable.SetActive(FavoriteManager.CheckWeaponFavorite(_weapon.user_weapon_id));

		OwnedEquipmentView.SetActive(true);
		QuestEquipmentView.SetActive(false);
		ShowFavoriteButton = true;
	}

	/// <summary>
	/// 武器の情報を指定されたパラメータ通りに表示する
	/// </summary>
	private void SetWeaponInformation(FFOAPI.Weapon _weapon)
	{
		// The chained assignment gives both title texts the same weapon label.
		TitleText.text = QuestTitleText.text = TextManager.GetOutGameTextByLabel("wrd_t_DetailWeapon");

		EquipDetailView.SetWeapon(_weapon);

		// The labels are passed on as they are; SetMystery warns on null and leaves every entry
		// hidden at the default size.
		SetMystery(_weapon.labels);

		//ユニットのサムネイル作成
		if (_weapon.user_unit_id == 0 )
		{
			SetUnitThumbnail(null);
		}
		else
		{
			// Any non-zero unit ID is resolved through the server, and the thumbnail is set when
			// the response arrives.
			GetUnitInfoAPI(_weapon.user_unit_id);
		}

	}

	/// <summary>
	/// 防具の情報を指定されたパラメータ通りに表示する
	/// </summary>
	public void ShowArmor(int _armorID, System.Action _closeCbk = null)
	{
		QuestTitleText.text = TextManager.GetOutGameTextByLabel("wrd_w_DetailArmor");

		//ポップアップ表示時プレイヤー非表示
		PlayerPreviewDisp.PreviewCamera.enabled = false;

		CloseCallBack = _closeCbk;

		FFO_LocalMaster.armorsArmor Armor = LocalMasterDataManager.GetArmor(_armorID);

		// Armor stats at level 1; the reward view shows their DEF and MDEF.
		UnitParameterCalculation.ParameterData param = UnitParameterCalculation.ArmorParameterCalculate(_armorID, 1);

		CommonMenuArmor armor = CommonMenuArmor.Create(QuestIconParentTrans, Armor, CommonMenuBase.IconSize.Large);
		QuestIconObj = armor.gameObject;

		ElementIcon.sprite = SkillIconManager.GetElementIcon(Armor.attribute);
		ElementIcon.gameObject.SetActive(true);

		QuestEquipmentName.text = Armor.name;
		QuestPhysicsStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_DEF");
		QuestPhysicsStatusNum.text = param.DEF.ToString();
		QuestMagicStatusText.text = TextManager.GetOutGameTextByLabel("wrd_p_MDEF");
		QuestMagicStatusNum.text = param.MDEF.ToString();


		DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);

		OwnedEquipmentView.SetActive(false);
		QuestEquipmentView.SetActive(true);
	}

	/// <summary>
	/// 防具の情報を指定されたパラメータ通りに表示する
	/// </summary>
	public void ShowArmor(CommonMenuArmor _armor , System.Action _closeCbk = null)
	{
		SelectArmorIcon = _armor;

		// Remembers the list icon, then shows the icon's armor record through the owned path.
		ShowArmor(_armor.ArmorData, _closeCbk);
	}
	public void ShowArmor(FFOAPI.Armor _armor, System.Action _closeCbk = null)
	{
		//ポップアップ表示時プレイヤー非表示
		PlayerPreviewDisp.PreviewCamera.enabled = false;

		CloseCallBack = _closeCbk;

		DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);

		SetArmorInformation(_armor);
		// Stored for OnTapFavo and the unequip flow.
		ArmorData = _armor;
		// お気に入り登録状態の見た目
		FavoriteEnable.SetActive(FavoriteManager.CheckArmorFavorite(_armor.user_armor_id));

		OwnedEquipmentView.SetActive(true);
		QuestEquipmentView.SetActive(false);
	}
	#endregion

	#region Private
	/// <summary>
	/// 防具の情報を設定する
	/// </summary>
	private void SetArmorInformation(FFOAPI.Armor _armor)
	{
		TitleText.text = TextManager.GetOutGameTextByLabel("wrd_w_DetailArmor");
		EquipDetailView.SetArmor(_armor);

		SetMystery(_armor.labels);

		//ユニットのサムネイル作成
		if (_armor.user_unit_id == 0)
		{
			SetUnitThumbnail(null);
		}
		else
		{
			GetUnitInfoAPI(_armor.user_unit_id);
		}
	}

	/// <summary>
	/// ユニットのサムネイルアイコンをセットする 
	/// </summary>
	private void SetUnitThumbnail(FFOAPI.Unit _unit)
	{
		// The previous thumbnail is destroyed first so icons do not stack under
		// UnitThumbnailPosition.
		if (UnitThumbnail != null)
		{
			Destroy(UnitThumbnail.gameObject);
		}

		// A null unit blanks the name and level, hides both badges and the unequip button, and
		// shows the no-unit text.
		if (_unit == null)
		{
			//装備ユニット情報非表示
			UnitName.text = string.Empty;
			UnitLevel.text = string.Empty;
			Loicon.gameObject.SetActive(false);
			PartyIcon.gameObject.SetActive(false);
			DisArmamentButton.gameObject.SetActive(false);

			NoEquipmentText.gameObject.SetActive(true);
			return;
		}
		else
		{
			// キャラアイコン作成
			UnitThumbnail = CommonMenuUnit.Create(UnitThumbnailPosition.transform, _unit, null, CommonMenuBase.IconSize.Small);
			// Blanks the thumbnail's sort text, which is not relevant in this popup.
			UnitThumbnail.SetSortText( string.Empty );

			NoEquipmentText.gameObject.SetActive(false);

			// パーティにいるかどうか
			if (ParticipatingInTheParty(UnitThumbnail.UnitData) == true)
			{
				PartyIcon.gameObject.SetActive(true);
			}
			else
			{
				PartyIcon.gameObject.SetActive(false);
			}

			//装備ユニット情報設定
			FFO_LocalMaster.unitsUnit unitMaster = LocalMasterDataManager.GetUnit(_unit.id);
			//装備ユニット情報設定
			UnitName.text = unitMaster.name;
			UnitLevel.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + MainMenuUtility.GetUnitLevel(_unit).ToString();
			DisArmamentButton.gameObject.SetActive(true);

			// The unequip button is hidden in both the equipment select and the equipment change
			// menus.
			if (	MainMenu.GetNowMenuID == MenuEnums.SUB_MENUID.EQUIPMENT_SELECT
					|| MainMenu.GetNowMenuID == MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT	)
			{
				DisArmamentButton.gameObject.SetActive(false);
			}

			// LOかどうか
			Sprite limitOverIcon = MenuIconManager.GetLimitOverIcon(_unit.limitover);
			// A null sprite hides the limit-over badge; otherwise the badge shows that sprite.
			if (limitOverIcon != null)
			{
				Loicon.sprite = limitOverIcon;
				Loicon.gameObject.SetActive(true);
			}
			else
			{
				Loicon.gameObject.SetActive(false);
			}

		}
	}



	/// <summary>
	/// Mystery部分のめんどいが設定を行う
	/// </summary>
	private void SetMystery(string[] _label)
	{

		// Every info dialog is hidden first so entries from the previously shown item do not stay
		// visible.
		for (int i = 0; i < MysteriousInfoDialog.Length; i++)
		{
			MysteriousInfoDialog[i].SetActive(false);
		}

		SaveDefaultSize();
		// The panel goes back to its captured size before any entry enlarges it.
		ViewRectTransform.sizeDelta = MysteriousViewRectOffsetDefault;

		if (_label == null)
		{
			Debug.LogWarning("神秘度効果のラベルがnullです！");
			return;
		}

		// More labels than title slots aborts the whole layout, so every entry stays hidden at the
		// default size.
		if (_label.Length > MysteriousTitle.Length)
		{
			Debug.LogWarning("神秘度効果の説明ラベル数が想定より大きい　　入れようとしている神秘説明数＝" + _label.Length);
			return;
		}

		// labelNum advances for every label, whether it resolves or not, so entry positions match
		// label positions. With labels a, b and c where only b fails, slots 0 and 2 are shown,
		// slot 1 is hidden, and the panel takes size entry 2.
		int labelNum = 0;

		foreach (var label in _label)
		{
			StatusAilmentDB.Data a = MainMenuUtility.GetSuppoutAbilityDataByLabel(label);
			if (a != null)
			{
				MysteriousTitle[labelNum].text = a.name;
				MysteriousTitle[labelNum].gameObject.SetActive(true);

				MysteriousDescription[labelNum].text = a.text;
				MysteriousDescription[labelNum].gameObject.SetActive(true);

				MysteriousInfoDialog[labelNum].SetActive(true);

				// Each resolving label overwrites the size, so the highest-index resolving label
				// wins.
				ViewRectTransform.sizeDelta = MysteriousViewRectOffset[labelNum];
			}
			else
			{
				// For an unresolved label its title and description are hidden; its dialog was
				// already hidden by the loop at the top.
				MysteriousTitle[labelNum].gameObject.SetActive(false);
				MysteriousDescription[labelNum].gameObject.SetActive(false);
			}

			labelNum++;
		}
	}

	/// <summary>
	/// ユニット情報取得
	/// </summary>
	private void GetUnitInfoAPI(int _userUnitId)
	{
		// The thumbnail is set when the response arrives.
		HttpLitJsonRequest.UnitInfo(_userUnitId, (UnitinfoReturn ret) =>
		{
			SetUnitThumbnail(ret.unit);
		}
		);
	}

	/// <summary>
	/// このユニットが編成に置かれているかのチェック
	/// </summary>
	/// <param name="_unit"></param>
	/// <returns></returns>
	private bool ParticipatingInTheParty(Unit _unit)
	{
		// Scans every party's units and matches on user_unit_id, returning true on the first
		// match.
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
	#endregion
	#region Callback

	//閉じるボタン
	private void OnTapClose()
	{
		if (CloseCallBack != null)
		{
			CloseCallBack();
		}
		// Cleared after use so a later close cannot call a stale handler.
		CloseCallBack = null;
		Destroy(EquipIcon);

		PlayerPreviewDisp.PreviewCamera.enabled = true;

		SelectWeaponIcon = null;
		SelectArmorIcon = null;
		// Clearing both records means a later favorite or unequip tap finds nothing to act on
		// until the next show call.
		ArmorData = null;
		WeaponData = null;

		if (QuestIconObj != null)
		{
			Destroy(QuestIconObj);
			QuestIconObj = null;
		}
		if (UnitThumbnail != null)
		{
			Destroy(UnitThumbnail.gameObject);
			UnitThumbnail = null;
		}
	}

	// お気に入りボタン
	public void OnTapFavo()
	{
		// The weapon record is checked first; the returned state drives both the star and the list
		// icon.
		if (WeaponData != null)
		{
			bool IsFavorite = FavoriteManager.RevisionsWeaponFavorite(WeaponData.user_weapon_id);
			FavoriteEnable.SetActive(IsFavorite);
			if (SelectWeaponIcon != null)
			{
				SelectWeaponIcon.IsFavorite = IsFavorite;
			}
		}
		else if (ArmorData != null)
		{
			bool IsFavorite = FavoriteManager.RevisionsArmorFavorite(ArmorData.user_armor_id);
			FavoriteEnable.SetActive(IsFavorite);
			if (SelectArmorIcon != null)
			{
				SelectArmorIcon.IsFavorite = IsFavorite;
			}
		}
	}
	//装備解除
	public void OnTapDisArmarment()
	{
		// Only opens the confirmation; the request is sent from OnTapYesDisArmarment.
		PopupYesNoDialog.DispGenericDialog_YesNo(true, PopUpBase.ShowStyle.Scale, OnTapYesDisArmarment, OnTapNoDisArmarment);
	}

	
	//装備解除
	public void OnTapYesDisArmarment()
	{
		Dictionary<string, string> body = new Dictionary<string, string>();
		
		// The body holds only the slot being cleared, set to "0". When neither record is set, the
		// body is empty.
		if (WeaponData != null)
		{
			//ボディの設定（解除なので0をいれる
			body.Add("user_weapon_id", "0");
		}
		else if (ArmorData != null)
		{
			body.Add("user_armor_id", "0");
		}

		// The request targets the unit in the current thumbnail, so a thumbnail must be showing.
		HttpLitJsonRequest.EquipReplace(UnitThumbnail.UnitData.user_unit_id, body, (EQRelaceReturn eqReplaseReturn) =>
		{
			// On success the shown record is marked unequipped, the party cache takes the returned
			// unit, and the unit area is cleared.
			if( WeaponData != null )
			{
				WeaponData.user_unit_id = 0;	// 未装備状態を作る
			}
			else if( ArmorData != null )
			{
				ArmorData.user_unit_id = 0;	// 未装備状態を作る
			}
			MainMenuUtility.UpdatePartyUnit(eqReplaseReturn.unit);
			SetUnitThumbnail(null);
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
