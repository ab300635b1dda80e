/*
 * Loads a weapon definition from the WeaponDefines folder by weapon ID.
 */
using System;
using UnityEngine;

public partial class AssetBundleManager
{
	//武器の定義
	public static Coroutine LoadWeaponDefine( string _weaponId, Action<WeaponBundle> _callBack )
	{
		return LoadCR( "WeaponDefines/" + _weaponId, _callBack );
	}
}
