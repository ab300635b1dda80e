/*
 * Wraps the unit menu calls on the shared Request path, each packing its ids and settings into one
 * body. Id arrays go out as JSON arrays, so several units or items are handled in one request.
 */
using UnityEngine;
using System;
using FFOAPI;

/// <summary>
/// ユニットメニュー：ユニットの強化、限界突破、アビリティの継承、アクセサリの一覧、装備の売却
/// </summary>
public static partial class HttpLitJsonRequest
{
	// _status: 上げるステータス、_upLevel: 上げるレベル数
	public static Coroutine UnitPowerup( int _userUnitId, MenuEnums.STATUS _status, int _upLevel, Action<UnitPowerupReturn> _callback )
	{
		// The status goes out as the enum member's name text, and the level count goes out as lv.
		return Request( "UnitPowerup", Params( "user_unit_id", _userUnitId, "status", _status.ToString(), "lv", _upLevel ), _callback );
	}

	// _page: 0 = all
	public static Coroutine EquipAccessoryList( int _page, Action<EQListAccessoryReturn> _callback )
	{
		// Uses the same page convention as EquipWeaponList and EquipArmorList.
		return Request( "EquipAccessoryList", Params( "page", _page ), _callback );
	}

	// 装備していない武器、防具、アクセサリを売る
	public static Coroutine EquipmentSale( int[] _userWeaponIds, int[] _userArmorIds, int[] _userAccessoryIds, Action<EquipmentSaleReturn> _callback )
	{
		// All three lists travel in one request, each under its own key.
		return Request( "EquipmentSale", Params( "user_weapon_ids", _userWeaponIds, "user_armor_ids", _userArmorIds, "user_accessory_ids", _userAccessoryIds ), _callback );
	}

	// _materialIds: 素材にする同じユニット
	public static Coroutine UnitLimitover( int _userUnitId, int[] _materialIds, Action<UnitLimitoverReturn> _callback )
	{
		return Request( "UnitLimitover", Params( "user_unit_id", _userUnitId, "material_ids", _materialIds ), _callback );
	}

	// _userUnitId のユニットに _abilityId を継承させ、_usedUserUnitId のユニットの魂を使う
	public static Coroutine AsteriskSet( int _userUnitId, int _usedUserUnitId, int _abilityId, Action<AsteriskSetReturn> _callback )
	{
		return Request( "AsteriskSet", Params( "user_unit_id", _userUnitId, "used_user_unit_id", _usedUserUnitId, "ability_id", _abilityId ), _callback );
	}
}
