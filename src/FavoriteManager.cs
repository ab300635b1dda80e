/*
 * Keeps the player's favorite IDs for weapons, armor, accessories, units and friends in one scene
 * instance, which static methods reach through _instance. Start fills the first four lists from
 * persistent string storage. Each list is stored as a JSON array of integers under its own key,
 * and a missing key gives an empty list. Check methods test membership. The Revisions methods
 * toggle an ID, write that whole list back, then reload it, returning true when the ID was added
 * and false when it was removed. Every static call dereferences _instance, so it needs a live
 * instance that has run Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class FavoriteManager : MonoBehaviour {
	

	/// <summary>
	/// Storage keys, one per persisted category; renaming one leaves favorites saved under the old
	/// key unread.
	/// </summary>
	private const string PrefsKey_FavoWeaponHash		= "daij864064SDOgGr";
	private const string PrefsKey_FavoArmorHash			= "ho4ds6g3rDd5h5jg4";
	private const string PrefsKey_FavoAccessoryHash		= "d65fdds49h8GDLS";
	private const string PrefsKey_FavoUnitHash			= "ha4fds55fghjfg";

	//--------------------------------------------------------------------
	static FavoriteManager _instance;
	/// <summary>
	/// Set true only once Start has loaded all four lists; Update returns early until then.
	/// </summary>
	private bool isInitialized;

	/// <summary>
	/// Field initializers give empty lists, so a Check call made after Awake but before Start
	/// returns false instead of throwing.
	/// </summary>
	List<int> FavoWeaponList = new List<int>();
	List<int> FavoArmorList = new List<int>();
	List<int> FavoAccessoryList = new List<int>();
	List<int> FavoUnitList = new List<int>();
	/// <summary>
	/// Read only by CheckFriendFavorite here; Start does not load it and no Revisions method
	/// changes it.
	/// </summary>
	List<int> FavoFriendList = new List<int>();

	//--------------------------------------------------------------------
	void Awake() {
		// A second instance only logs an error and still takes over _instance, so static calls
		// then use the most recently woken one.
		if (_instance != null) {
			Debug.LogError("シングルトンのスクリプト「FavoriteManager」が複数存在するようです。");
		}
		_instance = this;
		isInitialized = false;
	}
	void OnDestroy() {
		// Any static call after the current instance is destroyed throws, because _instance is null.
		if (_instance == this)
			_instance = null;
	}
	/// <summary>
	/// All loading runs synchronously before the yield break, so the lists are ready by the end of
	/// this first Start step.
	/// </summary>
	IEnumerator Start() {
		isInitialized = false;

		Load(PrefsKey_FavoWeaponHash, out FavoWeaponList);
		Load(PrefsKey_FavoArmorHash, out FavoArmorList);
		Load(PrefsKey_FavoAccessoryHash, out FavoAccessoryList);
		Load(PrefsKey_FavoUnitHash, out FavoUnitList);

		isInitialized = true;
		yield break;
	}
	void Update() {
		if (!isInitialized) return;
	}

	/// <summary>
	/// The out parameter is assigned on both branches, replacing whatever list the field held;
	/// stored text "[3,7]" parses to a list holding 3 and 7.
	/// </summary>
	static void Load(string _key, out List<int> _list) {

		//データがなければ空のリストにする
		if (FFOPlayerPrefs.HasKey(_key)) {
			var _data = FFOPlayerPrefs.GetString(_key);
			_list = JsonMapper.ToObject<List<int>>(_data);
		} else {
			_list = new List<int>();
		}
	}
	/// <summary>
	/// The whole list is serialized each time, so a list of 3 and 7 overwrites the key's previous
	/// value with "[3,7]".
	/// </summary>
	static void Save(string _key, List<int> _list) {
		var _data = JsonMapper.ToJson(_list);
		FFOPlayerPrefs.SetString(_key, _data);
	}

    public static bool CheckWeaponFavorite(int _id){
        return _instance.FavoWeaponList.Contains(_id);
    }
    public static bool CheckArmorFavorite(int _id){
        return _instance.FavoArmorList.Contains(_id);
    }
    public static bool CheckAccessoryFavorite(int _id){
        return _instance.FavoAccessoryList.Contains(_id);
    }
    public static bool CheckUnitFavorite(int _id){
        return _instance.FavoUnitList.Contains(_id);
    }
    public static bool CheckFriendFavorite(int _id){
        return _instance.FavoFriendList.Contains(_id);
    }

    /// <summary>
    /// Add runs only when Contains is false, so toggling never adds a duplicate. For the list
    /// {3,7}, id 7 is removed, "[3]" is saved and false is returned, while id 9 is appended,
    /// "[3,7,9]" is saved and true is returned. The reload swaps in a freshly parsed list, so a
    /// reference held to the old list object stops tracking later changes.
    /// </summary>
    public static bool RevisionsWeaponFavorite(int _id){

        if(_instance.FavoWeaponList.Contains(_id)){
            _instance.FavoWeaponList.Remove(_id);
            Save(PrefsKey_FavoWeaponHash, _instance.FavoWeaponList);
            Load(PrefsKey_FavoWeaponHash, out _instance.FavoWeaponList);
            return false;
        }else{
            _instance.FavoWeaponList.Add(_id);
            Save(PrefsKey_FavoWeaponHash, _instance.FavoWeaponList);
            Load(PrefsKey_FavoWeaponHash, out _instance.FavoWeaponList);
            return true;
        }
    }
    /// <summary>
    /// Same toggle, save and reload sequence as the weapon version, applied to the armor list and
    /// its own key.
    /// </summary>
    public static bool RevisionsArmorFavorite(int _id){
        
        if(_instance.FavoArmorList.Contains(_id)){
            _instance.FavoArmorList.Remove(_id);
            Save(PrefsKey_FavoArmorHash, _instance.FavoArmorList);
            Load(PrefsKey_FavoArmorHash, out _instance.FavoArmorList);
            return false;
        }else{
            _instance.FavoArmorList.Add(_id);
            Save(PrefsKey_FavoArmorHash, _instance.FavoArmorList);
            Load(PrefsKey_FavoArmorHash, out _instance.FavoArmorList);
            return true;
        }
    }
    /// <summary>
    /// Same toggle sequence on the accessory list; the return value still reports whether the ID is
    /// now a favorite.
    /// </summary>
    public static bool RevisionsAccessoryFavorite(int _id){
        
        if(_instance.FavoAccessoryList.Contains(_id)){
            _instance.FavoAccessoryList.Remove(_id);
            Save(PrefsKey_FavoAccessoryHash, _instance.FavoAccessoryList);
            Load(PrefsKey_FavoAccessoryHash, out _instance.FavoAccessoryList);
            return false;
        }else{
            _instance.FavoAccessoryList.Add(_id);
            Save(PrefsKey_FavoAccessoryHash, _instance.FavoAccessoryList);
            Load(PrefsKey_FavoAccessoryHash, out _instance.FavoAccessoryList);
            return true;
        }
    }

    /// <summary>
    /// Same toggle sequence on the unit list, saved under the unit key.
    /// </summary>
    public static bool RevisionsUnitFavorite(int _id){
        
        if(_instance.FavoUnitList.Contains(_id)){
            _instance.FavoUnitList.Remove(_id);
            Save(PrefsKey_FavoUnitHash, _instance.FavoUnitList);
            Load(PrefsKey_FavoUnitHash, out _instance.FavoUnitList);
            return false;
        }else{
            _instance.FavoUnitList.Add(_id);
            Save(PrefsKey_FavoUnitHash, _instance.FavoUnitList);
            Load(PrefsKey_FavoUnitHash, out _instance.FavoUnitList);
            return true;
        }
    }
}
