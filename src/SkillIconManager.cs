/*
 * Exposes sprite arrays that are set in the inspector on one scene instance, through static
 * properties and lookup methods. Each int lookup returns the sprite at that index, or null when
 * the index is negative or not below the array length, so callers must handle a null icon. The
 * string overload of GetElementIcon converts an enum name to its integer value before doing the
 * same lookup. Every static property reads through the stored instance, so all calls need an
 * instance that has run Awake and has not yet been destroyed.
 */
using System;
using UnityEngine;

/// <summary>
/// スキルアイコンと属性アイコンの管理
/// </summary>
public class SkillIconManager : MonoBehaviour
{
	// シングルトン
	static SkillIconManager _instance;

	[SerializeField]
	Sprite[] _AbilityIconList;
	public static Sprite[] AbilityIconList
	{
		get { return _instance._AbilityIconList; }
	}

	[SerializeField]
	Sprite[] _AbilityElementIconList;
	public static Sprite[] AbilityElementIconList
	{
		get { return _instance._AbilityElementIconList; }
	}

	[SerializeField]
	Sprite[] _AbilityAbnormalIconList;
	public static Sprite[] AbilityAbnormalIconList
	{
		get { return _instance._AbilityAbnormalIconList; }
	}

	[SerializeField]
	Sprite[] _ElementIconList;
	public static Sprite[] ElementIconList
	{
		get { return _instance._ElementIconList; }
	}

	[SerializeField]
	Sprite[] _WeakElementIconList;
	public static Sprite[] WeakElementIconList
	{
		get { return _instance._WeakElementIconList; }
	}

	[SerializeField]
	Sprite[] _StatusAilmentIconList;
	public static Sprite[] StatusAilmentIconList
	{
		get { return _instance._StatusAilmentIconList; }
	}

	[SerializeField]
	Sprite _SkillWeaponIDNotUse;
	public static Sprite SkillWeaponIDNotUse
	{
		get { return _instance._SkillWeaponIDNotUse; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// このクラスのインスタンスが他に無いかチェック
		if (_instance != null)
		{
			// すでに他のインスタンスがあったらエラー表示
			Debug.LogError("シングルトンのスクリプト「SkillIconManager」が複数存在するようです。");
		}

		// インスタンスを代入
		_instance = this;
	}

	/// <summary>
	/// Clearing the reference means the static properties dereference null once this object is
	/// destroyed.
	/// </summary>
	void OnDestroy()
	{
		_instance = null;
	}


	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////

	/// <summary>
	/// 属性アイコンの取得
	/// 属性の名前取得から
	/// </summary>
	/// <returns>アイコン</returns>
	/// <param name="_attribute">属性名</param>
	public static Sprite GetElementIcon(string _attribute)
	{
		Sprite _sprite = null;
		UserType _userType = UserType.NORMAL;

		if (!string.IsNullOrEmpty(_attribute))
		{
			// Enum.Parse is case-sensitive here and throws for a name that is not a UserType
			// member; a null or empty name has already returned null.
			_userType = (UserType)Enum.Parse(typeof(UserType), _attribute);
		}
		else
		{
			return _sprite;
		}

		// The enum's integer value is the array index: a name whose value is 2 returns
		// ElementIconList[2] if the array has at least three entries.
		_sprite = GetElementIcon((int)_userType);

		return _sprite;
	}
	/// <summary>
	/// 属性アイコンの取得
	/// </summary>
	/// <returns>アイコン</returns>
	/// <param name="_id">ID</param>
	public static Sprite GetElementIcon(int _id)
	{
		Sprite _sprite = null;

		if (_id < 0)
		{
			return _sprite;
		}

		// This length check replaces a range exception, so an id equal to or beyond the length
		// yields null, for example id 5 on a five-element array.
		if (ElementIconList.Length > _id)
		{
			_sprite = ElementIconList[_id];
		}

		return _sprite;
	}

	/// <summary>
	/// 効果アイコンの取得
	/// </summary>
	/// <returns>アイコン</returns>
	public static Sprite GetAbilityIcon(int _id)
	{
		Sprite _sprite = null;

		if (_id < 0)
		{
			return _sprite;
		}

		if (AbilityIconList.Length > _id)
		{
			_sprite = AbilityIconList[_id];
		}

		return _sprite;
	}

	/// <summary>
	/// 効果属性アイコンの取得
	/// </summary>
	/// <returns>アイコン</returns>
	public static Sprite GetAbilityElementIcon(int _id)
	{
		Sprite _sprite = null;

		if (_id < 0)
		{
			return _sprite;
		}

		if (AbilityElementIconList.Length > _id)
		{
			_sprite = AbilityElementIconList[_id];
		}

		return _sprite;
	}

	/// <summary>
	/// 効果異常アイコンの取得
	/// </summary>
	/// <returns>アイコン</returns>
	public static Sprite GetAbilityAbnormalIcon(int _id)
	{
		Sprite _sprite = null;

		if (_id < 0)
		{
			return _sprite;
		}

		if (AbilityAbnormalIconList.Length > _id)
		{
			_sprite = AbilityAbnormalIconList[_id];
		}

		return _sprite;
	}

	/// <summary>
	/// 弱点属性アイコンの取得
	/// </summary>
	/// <returns>アイコン</returns>
	public static Sprite GetWeakElementIcon(int _id)
	{
		Sprite _sprite = null;

		if (_id < 0)
		{
			return _sprite;
		}

		if (WeakElementIconList.Length > _id)
		{
			_sprite = WeakElementIconList[_id];
		}

		return _sprite;
	}
	/// <summary>
	/// 状態異常アイコンの取得
	/// </summary>
	/// <returns>アイコン</returns>
	public static Sprite GetAilmentIcon(int _id)
	{
		Sprite _sprite = null;

		if (_id < 0)
		{
			return _sprite;
		}

		if (StatusAilmentIconList.Length > _id)
		{
			_sprite = StatusAilmentIconList[_id];
		}

		return _sprite;
	}

	/// <summary>
	/// 武器IDを利用しないときのスキルアイコンの取得
	/// </summary>
	/// <returns>アイコン</returns>
	public static Sprite GetSkillNonUseIcon()
	{
		Sprite _sprite = null;
		// Unity's overloaded null check also treats a destroyed sprite as null.
		if (SkillWeaponIDNotUse != null)
		{
			_sprite = SkillWeaponIDNotUse;
		}

		return _sprite;
	}
}
