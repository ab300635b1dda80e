/*
 * Looks up display text by label in the loader's list and fills placeholders by plain string
 * replacement. The list comes from a persistent loader object, which is created on first use if
 * none exists. Out-game and in-game lookups share one table, and log ids become labels through
 * their enum member name. A missing label logs a warning and returns an empty string, so any
 * insert on it also gives an empty string. The insert helpers return new strings and can be
 * chained.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表示テキストの取得と差し込み。文言は MenuTextDefine（Key がラベル、Value が文言）から引く。
/// 差し込み位置：[0] [1] [2] は値（渡した順）、[A] は行った人、[B] は受けた人の名前、
/// [COUNT] コンティニュー回数、[UNIT] ユニット名、[SOUL] ソウル名、[ELEMENT] 属性名、[AILMENT] 状態異常名
/// </summary>
public class TextManager
{
	/// <summary>
	/// 文言表：シーンに MenuTextLoader が無ければ作る
	/// </summary>
	private static MenuTextLoader Loader
	{
		get
		{
			if (MenuTextLoader.Instance == null)
			{
				// MenuTextLoader はタグから探されるので付けておく
				var obj = new GameObject("MenuTextLoader");
				obj.tag = "GameController";
				// Keeping the object across scene loads means it is created once, not again in
				// every scene.
				UnityEngine.Object.DontDestroyOnLoad(obj);
				obj.AddComponent<MenuTextLoader>();
			}
			return MenuTextLoader.Instance;
		}
	}

	/// <summary>
	/// ラベルの文言：無ければ空文字
	/// </summary>
	private static string GetTextByLabel(string _label)
	{
		// A linear search on every call; if keys repeat, the first match wins.
		var data = Loader.MenuTextDefineList.Find(_d => _d.Key == _label);
		if (data == null)
		{
			Debug.LogWarning("テキスト未定義:" + _label);
			return string.Empty;
		}
		return data.Value;
	}

	/// <summary>
	/// アウトゲーム（メニュー）の文言
	/// </summary>
	public static string GetOutGameTextByLabel(string _label)
	{
		return GetTextByLabel(_label);
	}

	/// <summary>
	/// インゲームの文言
	/// </summary>
	public static string GetInGameTextByLabel(string _label)
	{
		return GetTextByLabel(_label);
	}

	/// <summary>
	/// バトルログの文言（LOG_STYLE の値）：ラベルは "log_" + 名前
	/// </summary>
	public static string GetInGameTextByID(int _id)
	{
		// The enum member name is used, so an id such as 3 becomes "log_" plus the name of member
		// 3. An id with no member becomes its digits.
		return GetTextByLabel("log_" + (LOG_STYLE)_id);
	}

	/// <summary>
	/// [0] [1] … に値を順に差し込む
	/// </summary>
	public static string InsertValue(string _text, params object[] _values)
	{
		for (int i = 0; i < _values.Length; i++)
		{
			// Each index replaces every one of its occurrences. For example, "[0] of [1]" with (3,
			// 5) gives "3 of 5". A null value gives an empty string.
			_text = _text.Replace("[" + i + "]", Convert.ToString(_values[i]));
		}
		return _text;
	}

	/// <summary>
	/// ラベルの文言に値を差し込む
	/// </summary>
	public static string InsertValueOutLabel(string _label, params object[] _values)
	{
		return InsertValue(GetOutGameTextByLabel(_label), _values);
	}

	/// <summary>
	/// ラベルの文言に値を差し込んでテキストに表示
	/// </summary>
	public static void InsertValueOutLabel(Text _text, string _label, params object[] _values)
	{
		_text.text = InsertValueOutLabel(_label, _values);
	}

	/// <summary>
	/// [A] に行った人、[B] に受けた人の名前（受けた人を渡さなければ [B] は残す）
	/// </summary>
	public static string InsertUserName(string _text, string _userName, string _targetName = null)
	{
		// [A] is always replaced, and a null _userName removes it.
		_text = _text.Replace("[A]", _userName);
		if (_targetName != null)
		{
			_text = _text.Replace("[B]", _targetName);
		}
		return _text;
	}

	public static string InsertContinueCount(string _text, string _count)
	{
		return _text.Replace("[COUNT]", _count);
	}

	public static string InsertUnit(string _text, string _unitName)
	{
		return _text.Replace("[UNIT]", _unitName);
	}

	public static string InsertSoulName(string _text, string _soulName)
	{
		return _text.Replace("[SOUL]", _soulName);
	}

	public static string InsertElementName(string _text, string _elementName)
	{
		return _text.Replace("[ELEMENT]", _elementName);
	}

	public static string InsertAilment(string _text, string _ailmentName)
	{
		return _text.Replace("[AILMENT]", _ailmentName);
	}

	/// <summary>
	/// ミッション名：種別の文言に目標値（param）を差し込む。未定義の種別はそのまま
	/// </summary>
	public static string GetMissionName(FFOAPI.QuestMission _mission)
	{
		MainMenuConst.MissionInfo missionInfo;
		// An unknown type is returned as it is, as the mission's name.
		if (!MainMenuConst.Mission.TryGetValue(_mission.type, out missionInfo))
		{
			return _mission.type;
		}
		// The mission's param fills [0] of the type's text.
		return InsertValueOutLabel(missionInfo.Text, _mission.param);
	}
}
