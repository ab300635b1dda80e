using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// ユニットメニュー：ユニットの強化、アクセサリの一覧、装備の売却
/// </summary>
public static partial class HttpLitJsonRequest
{
	// _status: 上げるステータス、_upLevel: 上げるレベル数
	public static Coroutine UnitPowerup( int _userUnitId, MenuEnums.STATUS _status, int _upLevel, Action<UnitPowerupReturn> _callback )
	{
		return Request( "UnitPowerup", Params( "user_unit_id", _userUnitId, "status", _status.ToString(), "lv", _upLevel ), _callback );
	}

	// _page: 0 = all
	public static Coroutine EquipAccessoryList( int _page, Action<EQListAccessoryReturn> _callback )
	{
		return Request( "EquipAccessoryList", Params( "page", _page ), _callback );
	}

	// 装備していない武器、防具、アクセサリを売る
	public static Coroutine EquipmentSale( int[] _userWeaponIds, int[] _userArmorIds, int[] _userAccessoryIds, Action<EquipmentSaleReturn> _callback )
	{
		return Request( "EquipmentSale", Params( "user_weapon_ids", _userWeaponIds, "user_armor_ids", _userArmorIds, "user_accessory_ids", _userAccessoryIds ), _callback );
	}
}
