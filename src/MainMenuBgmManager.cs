/*
 * Plays menu background music chosen by sub-menu. SetBGM looks the given sub-menu ID up in a fixed
 * table. When the ID is found, it stores the track name in the static NowBGM and starts playback.
 * When it is not found, it only logs the ID. Reset clears the stored name. Every member is static,
 * so the current track name is shared by all callers.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuBgmManager
{
	private const string MAINMENU_BGM = "BGM_Menu_Main_01";
	private const string QUEST_BGM = "BGM_Menu_Quest_01";
    private static string NowBGM = string.Empty;

    /// <summary>
    /// Maps each handled sub-menu to a track name. Every entry uses the main menu track except
    /// SUGOROKU, which uses the quest track. A sub-menu missing from this table starts no new
    /// track, so whatever was playing keeps playing.
    /// </summary>
    static readonly Dictionary<MenuEnums.SUB_MENUID, string> MENUID_TO_FILENAME = new Dictionary<MenuEnums.SUB_MENUID, string>()
    {
{ MenuEnums.SUB_MENUID.WORLD_SELECT, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.QUEST_SELECT, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.PARTNERS_SELECT, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.QUEST_READY, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.UNIT_MENU, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.EQUIPMENT_CHANGE_UNIT, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.EQUIPMENT_SELECT, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.PARTY_LIST, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.POWERUP_UNIT, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_LIST, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.CAMPAIGN_QUEST_DETAIL, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.COOP_QUEST_READY, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.COOP_ROOM, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.GACHA_LIST, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.GACHA_DETAIL, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.GACHA_RESULT, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT_SELECT, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.POWERUP_EQUIPMENT, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.EQUIPMENT_SELL, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.HOME, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.MENU, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.UNIT_ABILITY_TOP, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.SELECT_ASTERISK_ABILITY, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.SELECT_ASTERISK_UNIT, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.SUGOROKU, "BGM_Menu_Quest_01" },

{ MenuEnums.SUB_MENUID.LIMIT_OVER_UNIT, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.UNIT_RELEASE, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.FRIEND_LIST, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.MAP_QUEST_LIST, "BGM_Menu_Main_01" },
{ MenuEnums.SUB_MENUID.MAP_QUEST_DETAIL, "BGM_Menu_Main_01" },

{ MenuEnums.SUB_MENUID.PROFILE, "BGM_Menu_Main_01" },
    };

	public static void Reset()
    {
        NowBGM = string.Empty;
    }

    /// <summary>
    /// TryGetValue serves as both the check and the fetch. On a miss, NowBGM keeps its old value
    /// and no play call is made, so the music does not change.
    /// </summary>
    public static void SetBGM(MenuEnums.SUB_MENUID _id)
    {
        string bgm;

        if(MENUID_TO_FILENAME.TryGetValue(_id, out bgm))
		{
            NowBGM = bgm;
            FFOAudio.PlayBGM(NowBGM, 0.4f, true);
        }
        else
        {
			Debug.Log(_id + "が設定してない");
        }
    }
}
