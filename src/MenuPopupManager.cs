/*
 * A scene object that exposes its popups through static Show methods, so any code can open a popup
 * without holding a reference. Every static method goes through _instance, which is set in Awake
 * and cleared in OnDestroy, so the methods work only while this object exists in the scene. Most
 * methods pass their arguments to one popup, and item flows go to ItemPopUpManager. The web page,
 * coop room search, coop invitation and quest-go methods add steps of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FFOAPI;
using NORVIRIX;

/// <summary>
/// メニューのポップアップの窓口：シーンに置いた各ポップアップ（インスペクターで設定）を
/// static の Show* から開く。アイテム関係は ItemPopUpManager に任せる
/// </summary>
public class MenuPopupManager : MonoBehaviour
{
	/// <summary>
	/// Only the most recently awakened instance is used, and OnDestroy clears it only while it
	/// still points to this object.
	/// </summary>
	private static MenuPopupManager _instance;

	[SerializeField] private MenuSortPopup SortPopup;
	[SerializeField] private MenuGemShopPopup GemShopPopup;
	[SerializeField] private ItemPopUpManager ItemPopUp;
	[SerializeField] private EquipmentDetailPopup EquipmentDetailPopup;
	[SerializeField] private AccessoryDetailPopup AccessoryDetailPopup;
	[SerializeField] private UnitDateilPopup UnitDetailPopup;
	[SerializeField] private AbilityDetailPopup AbilityDetailPopup;
	[SerializeField] private MenuNewsPopup NewsPopup;
	[SerializeField] private MenuLoginBonusPopup LoginBonusPopup;
	[SerializeField] private MenuPresentPopup PresentPopup;
	[SerializeField] private MenuMissionPopup MissionPopup;
	[SerializeField] private MenuSoulPopup SoulPopup;
	[SerializeField] private MenuItemDetailPopup ItemDetailPopup;
	[SerializeField] private StoryUnitChangePopupDialog StoryUnitChangePopup;
	[SerializeField] private MenuUserAgeEntryPopup UserAgeEntryPopup;
	[SerializeField] private MenuUserAgeEntryConfirmationPopup UserAgeEntryConfirmationPopup;
	[SerializeField] private PaymentInfoPopup PaymentPopup;
	[SerializeField] private PaymentLimitOverPopup PaymentOverPopup;
	[SerializeField] private FundSettlemenPopup FundSettlemenPopup;
	[SerializeField] private GoToQuestConfirmationPopup CoopGoQuestPopup;
	[SerializeField] private SendCoopRequestDialog CoopFriendInvitationPopup;
	[SerializeField] private MenuCoopRoomSearchPopup CoopRoomSearchPopup;
	/// <summary>
	/// The live copy of CoopRoomSearchPopup that is actually shown; the scene's template is only
	/// copied, never shown.
	/// </summary>
	private MenuCoopRoomSearchPopup coopRoomSearch;

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	//===ソート

	public static void ShowSortPopup(MenuSortPopup.SortType _type, UserData.SortSaveData.SortInfo _sortData, CommonButton _button, Action _sortCallback)
	{
		_instance.SortPopup.Show(_type, _sortData, _button, _sortCallback);
	}

	//===ショップ・課金

	public static void ShowGemShopPopup(Action<FFOPurchaseUtility.PurchaseEndState, MenuGemShopScrollItem, UserGemsReturn> _purchaseEndCallBack = null)
	{
		_instance.GemShopPopup.Show(_purchaseEndCallBack);
	}

	public static void ShowUserAgeEntryPopup()
	{
		_instance.UserAgeEntryPopup.Show();
	}

	public static void ShowUserAgeEntryConfirmationPopup(int _year, int _month)
	{
		_instance.UserAgeEntryConfirmationPopup.Show(_year, _month);
	}

	public static void ShowPaymentPopup()
	{
		_instance.PaymentPopup.Show();
	}

	public static void ShowPaymentOverPopup()
	{
		_instance.PaymentOverPopup.Show();
	}

	public static void ShowFundSettlemenPopup()
	{
		_instance.FundSettlemenPopup.Show();
	}

	//===アイテム

	public static void ShowItemPopup(MenuItemPopup.ViewItemType _type)
	{
		_instance.ItemPopUp.ShowItemPopup(_type);
	}

	public static void ShowItemUseConfimationPopup()
	{
		_instance.ItemPopUp.ShowItemUseConfimationPopup();
	}

	public static void ShowItemBuyConfimationPopup()
	{
		_instance.ItemPopUp.ShowItemBuyConfimationPopup();
	}

	public static void ShowItemUseResultPopup()
	{
		_instance.ItemPopUp.ShowItemUseResultPopup();
	}

	public static void ShowItemBuyResultPopup()
	{
		_instance.ItemPopUp.ShowItemBuyResultPopup();
	}

	public static void ShowItemGemShortagePopup()
	{
		_instance.ItemPopUp.ShowItemGemShortagePopup();
	}

	/// <summary>
	/// ShowSoulPoup opens the soul popup with no arguments. ShowSoulPopup below takes an id and a
	/// count and opens the item detail popup for one soul instead.
	/// </summary>
	public static void ShowSoulPoup()
	{
		_instance.SoulPopup.Show();
	}

	//===報酬の詳細（ミッションなど）

	public static void ShowSoulPopup(int _soulId, int _count)
	{
		// These reward methods all open the same ItemDetailPopup, each with its own kind of item
		// and the count to show.
		_instance.ItemDetailPopup.ShowSoul(_soulId, _count);
	}

	public static void ShowMapPopup(int _mapId, int _count)
	{
		_instance.ItemDetailPopup.ShowMap(_mapId, _count);
	}

	public static void ShowGemPopup(int _count)
	{
		_instance.ItemDetailPopup.ShowGem(_count);
	}

	public static void ShowGilPopup(int _count)
	{
		_instance.ItemDetailPopup.ShowGil(_count);
	}

	public static void ShowManaPopup(int _count)
	{
		_instance.ItemDetailPopup.ShowMana(_count);
	}

	public static void ShowDiePopup(int _itemId, int _count)
	{
		_instance.ItemDetailPopup.ShowDie(_itemId, _count);
	}

	public static void ShowSupplementPopup(int _itemId, int _count)
	{
		_instance.ItemDetailPopup.ShowSupplement(_itemId, _count);
	}

	//===装備・ユニット・アビリティの詳細

	public static void ShowWeaponDetailPopup(int _weaponId, Action _closeCallBack = null)
	{
		// Each detail popup has three overloads: by master id, by an existing menu icon, or by the
		// user's equipment data.
		_instance.EquipmentDetailPopup.ShowWeapon(_weaponId, _closeCallBack);
	}

	public static void ShowWeaponDetailPopup(CommonMenuWeapon _weapon, Action _closeCallBack = null)
	{
		_instance.EquipmentDetailPopup.ShowWeapon(_weapon, _closeCallBack);
	}

	public static void ShowWeaponDetailPopup(Weapon _weapon, Action _closeCallBack = null)
	{
		_instance.EquipmentDetailPopup.ShowWeapon(_weapon, _closeCallBack);
	}

	public static void ShowArmorDetailPopup(int _armorId, Action _closeCallBack = null)
	{
		_instance.EquipmentDetailPopup.ShowArmor(_armorId, _closeCallBack);
	}

	public static void ShowArmorDetailPopup(CommonMenuArmor _armor, Action _closeCallBack = null)
	{
		_instance.EquipmentDetailPopup.ShowArmor(_armor, _closeCallBack);
	}

	public static void ShowArmorDetailPopup(Armor _armor, Action _closeCallBack = null)
	{
		_instance.EquipmentDetailPopup.ShowArmor(_armor, _closeCallBack);
	}

	public static void ShowAccessoryDetailPopup(int _accessoryId, Action _closeCallBack = null)
	{
		_instance.AccessoryDetailPopup.ShowAccessory(_accessoryId, _closeCallBack);
	}

	public static void ShowAccessoryDetailPopup(CommonMenuAccessory _accessory, Action _closeCallBack = null)
	{
		_instance.AccessoryDetailPopup.ShowAccessory(_accessory, _closeCallBack);
	}

	public static void ShowAccessoryDetailPopup(Accessory _accessory, Action _closeCallBack = null)
	{
		_instance.AccessoryDetailPopup.ShowAccessory(_accessory, _closeCallBack);
	}

	/// <summary>
	/// 装備の詳細のお気に入りボタン（直前に開いた詳細に効く）
	/// </summary>
	public static void ShowFavoriteButton(bool _isShow)
	{
		// The same flag is written to both the equipment and the accessory detail popups,
		// whichever of them is open.
		_instance.EquipmentDetailPopup.ShowFavoriteButton = _isShow;
		_instance.AccessoryDetailPopup.ShowFavoriteButton = _isShow;
	}

	public static void ShowUnitDetailPopup(CommonMenuUnit _unit, bool _isMenu, Action _closeCallBack = null, Action<int, bool> _onTapFavoCallBack = null)
	{
		// The popup's Show takes the close callback before _isMenu, so the order differs from this
		// method's parameters.
		_instance.UnitDetailPopup.Show(_unit, _closeCallBack, _isMenu, _onTapFavoCallBack);
	}

	public static void ShowUnitDetailPopup(Unit _unit, bool _isMenu, Action _closeCallBack = null, Action<int, bool> _onTapFavoCallBack = null)
	{
		_instance.UnitDetailPopup.Show(_unit, _closeCallBack, _isMenu, _onTapFavoCallBack);
	}

	public static void ShowAbilityDetailPopup(int _abilityId, Action _closeCallBack = null)
	{
		_instance.AbilityDetailPopup.Show(_abilityId, _closeCallBack);
	}

	//===ホーム

	public static void ShowLoginBonusPopup(UserLoginBonusReturn _loginBonus, Action _closeCallBack)
	{
		_instance.LoginBonusPopup.Show(_loginBonus, _closeCallBack);
	}

	/// <summary>
	/// お知らせ一覧（種類のお知らせをサーバーから読む）
	/// </summary>
	public static void ShowNewsPopup(MenuNewsPopup.NEWS_TYPE _type, Action _closeCallBack)
	{
		// Passing null makes the news popup load the items of this type from the server.
		_instance.NewsPopup.Show(_type, null, _closeCallBack);
	}

	/// <summary>
	/// お知らせ一覧（読み込み済みのお知らせ）
	/// </summary>
	public static void ShowNewsPopup(MenuNewsPopup.NEWS_TYPE _type, List<UtilityInformationsReturn.Information> _newsList, Action _closeCallBack)
	{
		_instance.NewsPopup.Show(_type, _newsList, _closeCallBack);
	}

	/// <summary>
	/// お知らせ一件（バナーから）
	/// </summary>
	public static void ShowNewsPopup(int _newsId, Action _closeCallBack)
	{
		_instance.NewsPopup.Show(_newsId, _closeCallBack);
	}

	public static void ShowMissionPopup(MenuMissionPopup.MissionType _type, bool _autoSelect, Action _callBack)
	{
		_instance.MissionPopup.Show(_type, _autoSelect, _callBack);
	}

	public static void ShowStoryUnitChangePopup(int _questId)
	{
		_instance.StoryUnitChangePopup.Show(_questId);
	}

	/// <summary>
	/// 外部のページ：端末のブラウザで開く（POST の値は URL に付ける）
	/// </summary>
	public static void ShowWebViewPopup(string _url, bool _isCloseRemoveCookie = false, Dictionary<string, string> _postParams = null, Action _closeCallBack = null)
	{
		// Each parameter is escaped and appended after ? for the first one and & afterwards. For
		// example, url a with x = "1 2" and y = "b" becomes a?x=1%202&y=b.
		string url = _url;
		if (_postParams != null)
		{
			foreach (KeyValuePair<string, string> param in _postParams)
			{
				url += (url.Contains("?") ? "&" : "?") + Uri.EscapeDataString(param.Key) + "=" + Uri.EscapeDataString(param.Value);
			}
		}
		Application.OpenURL(url);
		// The callback runs right after the URL is handed to the device, not when the browser is
		// closed.
		if (_closeCallBack != null)
		{
			_closeCallBack();
		}
	}

	//===プレゼント

	public static void ShowPresentPopup()
	{
		_instance.PresentPopup.Show();
	}

	public static void SetPresentCallBack(Action<bool> _callBack)
	{
		_instance.PresentPopup.SetCallBack(_callBack);
	}

	//===協力

	/// <summary>
	/// 部屋の検索は入室すると自分を破棄するので、置いてあるもの(非アクティブ)の写しを出す（なくなったら次の写し）
	/// </summary>
	public static void ShowCoopRoomSearchPopup(string _coopRoomId)
	{
		if (_instance.coopRoomSearch == null)
		{
			// The copy is made under the template's parent, given the template's name and
			// activated. Once the copy is destroyed, the null check above makes a fresh one.
			_instance.coopRoomSearch = Instantiate(_instance.CoopRoomSearchPopup, _instance.CoopRoomSearchPopup.transform.parent);
			_instance.coopRoomSearch.name = _instance.CoopRoomSearchPopup.name;
			_instance.coopRoomSearch.gameObject.SetActive(true);
		}
		_instance.coopRoomSearch.Show(_coopRoomId);
	}

	/// <summary>
	/// フレンド全員に協力依頼（1: 通常の依頼）を送って、送ったことを知らせる
	/// </summary>
	public static void ShowCoopFriendInvitationPopup(Action _callBack)
	{
		// The invitation popup opens only after the request's response arrives.
		HttpLitJsonRequest.QuestCoopRequest(1, (_ret) =>
		{
			_instance.CoopFriendInvitationPopup.Show(_callBack);
		});
	}

	/// <summary>
	/// クエストへ向かう表示：閉じたらコールバック
	/// </summary>
	public static void ShowCoopGoQuestPopup(Action _closeCallBack)
	{
		_instance.CoopGoQuestPopup.Show();
		// The wait runs on CoroutineManager and checks the popup every frame until it has closed.
		CoroutineManager.StartCR(_instance.WaitCloseCR(_instance.CoopGoQuestPopup, _closeCallBack));
	}

	private IEnumerator WaitCloseCR(PopUpBase _popup, Action _closeCallBack)
	{
		// The loop ends when the popup leaves PopUpBase.ShowPopupList or is destroyed, and the
		// callback follows.
		while (_popup != null && PopUpBase.ShowPopupList.Contains(_popup))
		{
			yield return null;
		}
		if (_closeCallBack != null)
		{
			_closeCallBack();
		}
	}
}
