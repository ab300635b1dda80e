/*
 * Holds the menu, stat, equipment, ability and quest enums as nested types, plus a parser that
 * turns difficulty text into QUEST_DIFFICULTY.
 */
using UnityEngine;

public class MenuEnums
{
	#region enum

	//どの種類のメニューからの遷移か
	public enum MAIN_MENUID {
		NONE = 0,
		LOGO,
		TITLE,
		ACCMAKE,
		MAINMENU,
		BATTLE,
		RESULT,
		/// <summary>
		/// CNT is auto-numbered 7, which is the number of entries before it.
		/// </summary>
		CNT
	};

	//あるメニューのどの画面を処理状態にするか
	public enum SUB_MENUID {
		/// <summary>
		/// The values are explicit and not in declaration order, and together they cover 0 through
		/// 31 with no gaps. Any new screen needs a fresh number, and CNT has to stay one past the
		/// largest value.
		/// </summary>
		NONE = 0,
		// Main Menu UI.
		HOME = 20,			// ホーム.
		MENU = 21,			// 三大メニュー.

		// Missions.
		WORLD_SELECT = 1,	// ワールドメニュー.
		QUEST_SELECT = 2,	// クエストメニュー.
		CAMPAIGN_QUEST_LIST = 10,	// キャンペーンクエストメニュー.
		CAMPAIGN_QUEST_DETAIL = 11,	// キャンペーンクエスト詳細.
		MAP_QUEST_LIST = 29,			// マップクエストメニュー.
		MAP_QUEST_DETAIL = 30,		// マップクエスト詳細.
		PARTNERS_SELECT = 3,	// パートナー編成.
		QUEST_READY = 4,		// クエスト出発準備.
		COOP_QUEST_READY = 12,	// 協力クエスト出発準備.

		COOP_ROOM = 13,          //協力クエストロビー.

		// Units.
		UNIT_MENU = 5,					// ユニットメニュー.
		PARTY_LIST = 6,					// パーティー一覧.
		EQUIPMENT_CHANGE_UNIT = 7,		// 装備変更(ユニット先選択)
		EQUIPMENT_SELECT = 8,			// 装備変更(装備先選択).
		POWERUP_UNIT = 9,				// パワーアップ(ユニット先選択).
		POWERUP_EQUIPMENT_SELECT = 17,	// パワーアップ(装備対象選択).
		POWERUP_EQUIPMENT = 18,			// パワーアップ(装備後選択).
		UNIT_ABILITY_TOP = 22,			// ユニットアビリティ進化TOP.
		SELECT_ASTERISK_ABILITY = 23,	// アビリティ進化(追加特性選択).
		SELECT_ASTERISK_UNIT = 24,		// アビリティ進化(ユニット選択).
		LIMIT_OVER_UNIT = 26,			// リミットブレイク.
		UNIT_RELEASE = 27,				// ユニット解放.

		// Equipment.
		EQUIPMENT_SELL = 19,				// 装備売却.

		// Gacha.
		GACHA_LIST = 14,			// ガチャ一覧.
		GACHA_DETAIL = 15,		// ガチャ詳細.
		GACHA_RESULT = 16,		// ガチャ結果.
        // Friend
        FRIEND_LIST = 28,
        SUGOROKU = 25,
        PROFILE = 31,

		CNT = 32
	};

	public enum STATUS
	{
		hp = 0,
		mp,
		str,
		def,
		mstr,
		mdef
	}

	public enum MENU_SWITCHING
	{
		NONE = 0,
		FADE
	}

	public enum QUEST_DIFFICULTY
	{
		NORMAL = 0,
		HARD,
		EXTRA,
		/// <summary>
		/// CNT takes the value 3 and counts the real difficulties before it.
		/// </summary>
		CNT
	}

	/// <summary>
	/// Only the exact spellings listed below match, so "hArd", " hard" or null all fall through to
	/// NORMAL.
	/// </summary>
	public static QUEST_DIFFICULTY stringToDiffculty(string _str)
	{
		switch(_str)
		{
		case "HARD":
		case "Hard":
		case "hard":
			return QUEST_DIFFICULTY.HARD;
		case "EXTRA":
		case "Extra":
		case "extra":
			return QUEST_DIFFICULTY.EXTRA;
		default:
			return QUEST_DIFFICULTY.NORMAL;
		}
	}

	public enum EQUIPMENT_CATEGORY
	{
		WEAPON = 0,
		ARMOR,
		EAR_ACCESSORY,
		NECK_ACCESSORY,
		ARM_ACCESSORY,
		FINGER_ACCESSORY,
		CNT
	}

	public enum ABILITY_TYPE
	{
		ACTIVE = 0,
		PASSIVE,
		CNT
	}

	public enum QuestType
	{
		Normal,
		Event,
		Map
	}

	#endregion
}
