/*
 * Exposes the menu table asset through static methods by keeping the most recently awakened
 * component in a static field. Each static call forwards to that instance's table. The calls need
 * Awake to have run and the instance not yet to be destroyed; otherwise _instance is null and the
 * call throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MenuScreenIDManager : MonoBehaviour {

    //staticインスタンス
    static private MenuScreenIDManager _instance;

    [SerializeField]
    private MenuScreenIDDate IdDate;

    private bool isInitialized = false;
    
    private void Awake() {
        _instance = this;
        
    }
    private void OnDestory() {
        _instance = null;
    }
    



    // Use this for initialization
    IEnumerator Start() {
        this.isInitialized = false;

        this.isInitialized = true;

        yield break;
    }

    // Update is called once per frame
    void Update()
    {
        if (this.isInitialized == false) {
            return;
        }
    }
    void OnDestroy()
    {
        // Only the registered instance clears the field, so destroying a duplicate leaves the
        // active one in place.
        if (_instance == this)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    /// <summary>
    /// 次のシーンをシーンIDを返します。
    /// </summary>
    public static MenuEnums.SUB_MENUID SearchMenuName(int id) {
        MenuEnums.SUB_MENUID _name = MenuEnums.SUB_MENUID.NONE;
        _name = _instance.IdDate.SearchMenuIdName(id);

        // NONE is also what the table returns for an unknown ID, so that case is logged as an
        // error.
        if (_name == MenuEnums.SUB_MENUID.NONE) {
            Debug.LogError("This NameID ["+id+"] is Nothing");
        }
       


        return _name;
    }

    public static int SearchMenuPreviousID(int id) {
        int _name = 0;
        _name = _instance.IdDate.SearchMenuIdPreviousID(id);

        if (_name == 0) {
            Debug.LogError("This [" + id + "] is Nothing");
        }

        return _name;
    }

    public static MenuEnums.MENU_SWITCHING GetMenuSwitcingType(int id) {

        return _instance.IdDate.GetMenuSwitcingType(id);

    }

    public static MenuScreenIDInfo GetNextScene(int _nowId,MenuEnums.SUB_MENUID _nextScene,bool _BrotherChange=false,bool _ForcingChange=false) {

        return _instance.IdDate.GetNextSceneId(_nowId, _nextScene, _BrotherChange, _ForcingChange);
    }

    public static MenuScreenIDInfo GetMenuScene(int _id) {

        // Returns the first record with that ID, or null when no record has it.
        MenuScreenIDInfo _ret = _instance.IdDate.MenuIDInfos.Find((_info) => {
            return (_id == _info.ID);
        });

        return _ret;
    }

}
