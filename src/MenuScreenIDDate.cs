/*
 * Holds the menu screen table as an asset: a list of records, each linking a numeric ID to a
 * sub-menu, a switching mode and a parent ID. Each lookup scans the list in order and takes the
 * first record whose ID matches, falling back to NONE or -1 when none does. GetNextSceneId follows
 * parent links to pick the next screen, and widens the search to siblings and then to any record
 * only when the caller's flags allow it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuScreenIDDate : ScriptableObject
{
    /// <summary>
    /// Filled in the Unity inspector; the order matters because every search returns the first
    /// match.
    /// </summary>
    [SerializeField]
    private List<MenuScreenIDInfo> _MenuIDInfos;

  
    /// <summary>
    /// ID情報一覧
    /// </summary>
    public List<MenuScreenIDInfo> MenuIDInfos {
        get {
            return _MenuIDInfos;
        }
        private set {
            _MenuIDInfos = value;
        }
    }

    /// <summary>
    /// 呼び出しIDふり分け
    /// </summary>
    public MenuEnums.SUB_MENUID SearchMenuIdName(int Id) {
        MenuEnums.SUB_MENUID retid = MenuEnums.SUB_MENUID.NONE;
        foreach (MenuScreenIDInfo item in MenuIDInfos) {
            if (item.ID == Id) {
                return item.MenuId;
            }
        }
        return retid;
    }

    /// <summary>
    /// 一つ前のシーンIDの取得
    /// </summary>
    public int SearchMenuIdPreviousID(int Id) {
        int retid = -1;
        foreach (MenuScreenIDInfo item in MenuIDInfos) {
            if (item.ID == Id) {
                return item.PreviousID;
            }
        }
        return retid;
    }

    /// <summary>
    /// シーン交代モード
    /// </summary>
    public MenuEnums.MENU_SWITCHING GetMenuSwitcingType(int Id) {
        MenuEnums.MENU_SWITCHING rettype = MenuEnums.MENU_SWITCHING.NONE;
        foreach (MenuScreenIDInfo item in MenuIDInfos) {
            if (item.ID == Id) {
                return item.SwitchingType;
            }
        }
        return rettype;
    }

    /// <summary>
    /// 次のシーン検索
    /// </summary>
    public MenuScreenIDInfo GetNextSceneId(int _nowId, MenuEnums.SUB_MENUID _nextScene, bool _BrotherChange, bool _ForcingChange) {
        // Record for the current ID; it stays null if none is found, and then the sibling pass is
        // skipped.
        MenuScreenIDInfo NowIdInfo=null;

        // First pass looks for a child: with current ID 1, a record with PreviousID 1 and the
        // requested MenuId is returned.
        foreach (MenuScreenIDInfo item in MenuIDInfos) {
            if (item.PreviousID == _nowId && item.MenuId == _nextScene) {
                return item;
            }
            else if (item.ID == _nowId) {
                NowIdInfo = item;
            }
        }


        // Sibling pass: from ID 2 with parent 1, any record whose PreviousID is 1 and whose MenuId
        // matches is returned.
        if (_BrotherChange&&NowIdInfo!=null) {
            foreach (MenuScreenIDInfo item in MenuIDInfos) {
                if (item.PreviousID == NowIdInfo.PreviousID && item.MenuId == _nextScene) {
                    return item;
                }
            }
        }

        if (_ForcingChange) {
            foreach (MenuScreenIDInfo item in MenuIDInfos) {
                if (item.MenuId == _nextScene) {
                    return item;
                }
            }
        }
        

        return null;

    }

}

[System.Serializable]
public class MenuScreenIDInfo
{
    public int ID;
    public MenuEnums.SUB_MENUID MenuId;
    public string MenuName;
    public MenuEnums.MENU_SWITCHING SwitchingType;
    public int PreviousID;
    public int[] NextIDs;
}
