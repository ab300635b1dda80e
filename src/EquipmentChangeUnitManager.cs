/*
 * Builds and refreshes the equipment slot icons for the unit held in MainMenu.UnitData: one
 * weapon, one armor and four accessory slots (ear, finger, neck, wrist). Init destroys the icons
 * tracked in EquipIconList and recreates one icon under each slot's serialized parent transform.
 * When a slot is empty, its frame Image is shown and its icon is hidden. Tapping an icon writes
 * that item and its category into MainMenu and opens equipment selection. When a detail view
 * closes, UpdateDetailClose clears any slot whose item reports user_unit_id 0, both on screen and
 * in MainMenu.UnitData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FFOAPI;

public class EquipmentChangeUnitManager : MonoBehaviour {

    /// <summary>
    /// Unit側の武器追加位置
    /// </summary>
    [SerializeField]
    private Transform			WeaponPosition;
    /// <summary>
    /// Assigned only by InitEquipmentFrame, so it stays null until Init has run, and the tap and
    /// close handlers that read it must not be called before then.
    /// </summary>
    public CommonMenuWeapon		WeaponIcon{ get; private set; }

    /// <summary>
    /// Unit側のアーマー追加位置
    /// </summary>
    [SerializeField]
    private Transform			ArmorPosition;
    public CommonMenuArmor		ArmorIcon{ get; private set; }

    /// <summary>
    /// Parent transforms for the four accessory icons; each icon property below is replaced on
    /// every rebuild.
    /// </summary>
    [SerializeField]
    private Transform			AccessoryEarPosition;
    public CommonMenuAccessory	AccessoryEarIcon{ get; private set; }

    [SerializeField]
    private Transform			AccessoryFingerPosition;
    public CommonMenuAccessory	AccessoryFingerIcon{ get; private set; }

    [SerializeField]
    private Transform			AccessoryNeckPosition;
    public CommonMenuAccessory	AccessoryNeckIcon{ get; private set; }

    [SerializeField]
    private Transform			AccessoryWristPosition;
    public CommonMenuAccessory	AccessoryWristIcon{ get; private set; }
    
    /// <summary>
    /// 装備枠表示用Image
    /// </summary>
    [SerializeField]
    private Image WeaponImage;
    /// <summary>
    /// Each Image is the empty-frame graphic for one slot: it is enabled exactly when that slot
    /// holds no item, and the slot's icon is then hidden.
    /// </summary>
    [SerializeField]
    private Image ArmorImage;
    [SerializeField]
    private Image EarImage;
    [SerializeField]
    private Image FingerImage;
    [SerializeField]
    private Image NeckImage;
    [SerializeField]
    private Image WristImage;

    /// <summary>
    /// True from the start of UnitChangeCR until after its second wait, so the rebuild happens
    /// while the flag is set.
    /// </summary>
    bool _isUnitChange = false;
    /// <summary>
    /// Unit交換中のフラグ取得用
    /// </summary>
    public bool GetUnitChange{ get{ return _isUnitChange; } }

    private bool isInitialized;

    /// <summary>
    /// Icon objects created by the last rebuild, kept so the next rebuild can destroy them;
    /// UpdateDetailClose removes cleared slots from it, so those hidden objects are not destroyed
    /// by the next rebuild.
    /// </summary>
    List<GameObject> EquipIconList = new List<GameObject>();

    IEnumerator Start()
    {
        isInitialized = false;

        // The flag becomes true before the first yield, so the guard in Update never returns early
        // after Start has run.
        this.isInitialized = true;

        yield break;
    }

    void Update()
    {
        if( this.isInitialized == false ) return;
    }

    public void Init()
    {
        // The unit is read from MainMenu.UnitData on every call, so the frame always reflects
        // whichever unit is current at that moment.
        InitEquipmentFrame(MainMenu.UnitData);
    }

    private void InitEquipmentFrame(Unit _unit)
    {
		//削除処理
        foreach( GameObject go in this.EquipIconList )
		{
			GameObject.Destroy( go );
		}
		this.EquipIconList.Clear();


		//武器追加処理
		this.WeaponIcon = CommonMenuWeapon.Create( this.WeaponPosition, _unit.weapon, this.OnTapWeapon, CommonMenuBase.IconSize.Large );
		this.EquipIconList.Add( WeaponIcon.gameObject );
        this.WeaponIcon.SetMainMenuDetail( this.UpdateDetailClose );
        //お気に入りONにする
        this.WeaponIcon.ShowFavorite = true;

        // For example, a unit with no weapon gets the frame Image enabled and an inactive icon; a
        // unit with a weapon gets the icon with the frame hidden.
        if (_unit.weapon != null)
        {
            this.WeaponImage.enabled = false;
        }
		else
		{
			this.WeaponImage.enabled = true;
			//装備解除された場合はアイコンを消す
			this.WeaponIcon.gameObject.SetActive( false );
		}

		//アーマー追加処理
		this.ArmorIcon = CommonMenuArmor.Create( this.ArmorPosition, _unit.armor, this.OnTapArmor, CommonMenuBase.IconSize.Large );
		this.EquipIconList.Add( this.ArmorIcon.gameObject );
		this.ArmorIcon.SetMainMenuDetail( this.UpdateDetailClose );
        //お気に入りONにする
        this.ArmorIcon.ShowFavorite = true;

        if (_unit.armor != null)
        {
            this.ArmorImage.enabled = false;
        }
		else
		{
			this.ArmorImage.enabled = true;
			//装備解除された場合はアイコンを消す
			this.ArmorIcon.gameObject.SetActive( false );
		}

		//耳装飾品の追加処理
		this.AccessoryEarIcon = CommonMenuAccessory.Create( this.AccessoryEarPosition, MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY, _unit.accessories.ear, this.OnTapEarAcce, CommonMenuBase.IconSize.Large );
		this.EquipIconList.Add( this.AccessoryEarIcon.gameObject );
		this.AccessoryEarIcon.SetMainMenuDetail( this.UpdateDetailClose );
        //お気に入りONにする
        this.AccessoryEarIcon.ShowFavorite = true;

        if (_unit.accessories.ear != null)
        {
            this.EarImage.enabled = false;
        }
		else
		{
			this.EarImage.enabled = true;
            //装備解除された場合はアイコンを消す
            this.AccessoryEarIcon.gameObject.SetActive( false );
		}

		//首アクセの追加処理
		this.AccessoryNeckIcon = CommonMenuAccessory.Create( this.AccessoryNeckPosition, MenuEnums.EQUIPMENT_CATEGORY.NECK_ACCESSORY, _unit.accessories.neck, this.OnTapNeckAcce, CommonMenuBase.IconSize.Large );
		//詳細画面で利用するメソッドの登録
		this.AccessoryNeckIcon.SetMainMenuDetail( this.UpdateDetailClose );
        //お気に入りONにする
        this.AccessoryNeckIcon.ShowFavorite = true;
        // Here the icon is added to the list after its callbacks are set; the order does not
        // matter, because the list is only used for destruction.
        this.EquipIconList.Add( this.AccessoryNeckIcon.gameObject );

        if (_unit.accessories.neck != null)
        {
            this.NeckImage.enabled = false;
        }
		else
		{
			this.NeckImage.enabled = true;
			//装備解除された場合はアイコンを消す
			this.AccessoryNeckIcon.gameObject.SetActive( false );
		}

		//手首アクセの追加処理
		this.AccessoryWristIcon = CommonMenuAccessory.Create( this.AccessoryWristPosition, MenuEnums.EQUIPMENT_CATEGORY.ARM_ACCESSORY, _unit.accessories.wrist, this.OnTapArmAcce, CommonMenuBase.IconSize.Large );
		this.EquipIconList.Add( this.AccessoryWristIcon.gameObject );
		//詳細画面で利用するメソッドの登録
		this.AccessoryWristIcon.SetMainMenuDetail( this.UpdateDetailClose );
        //お気に入りONにする
        this.AccessoryWristIcon.ShowFavorite = true;

        if (_unit.accessories.wrist != null)
        {
            this.WristImage.enabled = false;
        }
		else
		{
			this.WristImage.enabled = true;
			//装備解除された場合はアイコンを消す
			this.AccessoryWristIcon.gameObject.SetActive( false );
		}

		//指アクセの追加処理
		this.AccessoryFingerIcon = CommonMenuAccessory.Create( this.AccessoryFingerPosition, MenuEnums.EQUIPMENT_CATEGORY.FINGER_ACCESSORY, _unit.accessories.finger, this.OnTapFingerAcce, CommonMenuBase.IconSize.Large );
		this.EquipIconList.Add( this.AccessoryFingerIcon.gameObject );
		//詳細画面で利用するメソッドの登録
		this.AccessoryFingerIcon.SetMainMenuDetail( this.UpdateDetailClose );
        //お気に入りONにする
        this.AccessoryFingerIcon.ShowFavorite = true;

        if (_unit.accessories.finger != null)
        {
            this.FingerImage.enabled = false;
        }
		else
		{
			this.FingerImage.enabled = true;
			//装備解除された場合はアイコンを消す
			this.AccessoryFingerIcon.gameObject.SetActive( false );
		}
    }

    public void AllEquipmentFeadOut()
    {
    }

    public void AllEquipmentFeafIn()
    {
    }

    /// <summary>
    /// Must be started as a coroutine. GetUnitChange reads true for about 0.15 s before the rebuild
    /// and about 0.15 s after it, roughly 0.3 s in all.
    /// </summary>
    public IEnumerator UnitChangeCR()
    {
        _isUnitChange = true;

        yield return new WaitForSeconds(0.15f);

        Init();

        yield return new WaitForSeconds( 0.15f );

        _isUnitChange = false;

        yield return null;
    }
	
	/// <summary>
	/// Runs after a detail view closes. Each slot is checked on its own: if the icon is still
	/// marked as equipped but its item's user_unit_id is 0, the slot is emptied in the UI and in
	/// the unit data.
	/// </summary>
	void UpdateDetailClose() {
		//武器装備解除
		if (WeaponIcon.IsEquipment && WeaponIcon.WeaponData.user_unit_id == 0) {
			WeaponIcon.IsEquipment   = false;
			WeaponIcon.ShowEquipment = false;
			// Clearing the unit's field keeps the next Init consistent, because it will rebuild
			// this slot as empty.
			MainMenu.UnitData.weapon = null;
			WeaponImage.enabled = true;
			WeaponIcon.gameObject.SetActive( false );
			// The hidden icon leaves the tracked list, so the next rebuild does not destroy it.
			EquipIconList.Remove(WeaponIcon.gameObject);
        }
        //アーマー装備解除
        if (ArmorIcon.IsEquipment && ArmorIcon.ArmorData.user_unit_id == 0) {
			ArmorIcon.IsEquipment= false;
            ArmorIcon.ShowEquipment = false;
			MainMenu.UnitData.armor = null;
            ArmorImage.enabled = true;
			ArmorIcon.gameObject.SetActive( false );
			EquipIconList.Remove(ArmorIcon.gameObject);
        }
        //耳アクセ装備解除
        if (AccessoryEarIcon.IsEquipment && AccessoryEarIcon.AccessoryData.user_unit_id == 0) {
			AccessoryEarIcon.IsEquipment   = false;
            AccessoryEarIcon.ShowEquipment = false;
			MainMenu.UnitData.accessories.ear = null;
            EarImage.enabled = true;
			AccessoryEarIcon.gameObject.SetActive( false );
			EquipIconList.Remove(AccessoryEarIcon.gameObject);
        }
        //指アクセ装備解除
        if (AccessoryFingerIcon.IsEquipment && AccessoryFingerIcon.AccessoryData.user_unit_id == 0) {
			AccessoryFingerIcon.IsEquipment   = false;
            AccessoryFingerIcon.ShowEquipment = false;
			MainMenu.UnitData.accessories.finger = null;
            FingerImage.enabled = true;
			AccessoryFingerIcon.gameObject.SetActive( false );
			EquipIconList.Remove(AccessoryFingerIcon.gameObject);
        }
        //首アクセ装備解除
        if (AccessoryNeckIcon.IsEquipment && AccessoryNeckIcon.AccessoryData.user_unit_id == 0) {
			AccessoryNeckIcon.IsEquipment   = false;
            AccessoryNeckIcon.ShowEquipment = false;
			MainMenu.UnitData.accessories.neck = null;
            NeckImage.enabled = true;
			AccessoryNeckIcon.gameObject.SetActive( false );
			EquipIconList.Remove(AccessoryNeckIcon.gameObject);
        }
        //手首アクセ装備解除
        if (AccessoryWristIcon.IsEquipment && AccessoryWristIcon.AccessoryData.user_unit_id == 0) {
			AccessoryWristIcon.IsEquipment   = false;
            AccessoryWristIcon.ShowEquipment = false;
			MainMenu.UnitData.accessories.wrist = null;
            WristImage.enabled = true;
			AccessoryWristIcon.gameObject.SetActive( false );
			EquipIconList.Remove(AccessoryWristIcon.gameObject);
        }
    }

	/// <summary>
	/// The item, its category and the phase are all written into MainMenu before
	/// AccessEquipmentSelect is called, so they are in place when it runs.
	/// </summary>
	public void OnTapWeapon(Weapon _weapon) {
		MainMenu.WeaponData = _weapon;
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.WEAPON;
		MainMenu.CustmizePhase = UnitCustmizeManager.Phase.EQUIPMENT;
        MainMenu.AccessEquipmentSelect();
    }
	/// <summary>
	/// This overload takes no argument and forwards the icon's current data, so it can be bound
	/// where no parameter is passed; the accessory overloads below follow the same pattern.
	/// </summary>
	public void OnTapWeapon() {
		OnTapWeapon(WeaponIcon.WeaponData);
	}

	public void OnTapArmor(Armor _armor) {
		MainMenu.ArmorData = _armor;
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.ARMOR;
        MainMenu.CustmizePhase = UnitCustmizeManager.Phase.EQUIPMENT;
        MainMenu.AccessEquipmentSelect();
    }
	public void OnTapArmor() {
		OnTapArmor(ArmorIcon.ArmorData);
	}

	public void OnTapEarAcce(Accessory _accessory) {
		MainMenu.AccessoryData = _accessory;
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.EAR_ACCESSORY;
        MainMenu.CustmizePhase = UnitCustmizeManager.Phase.EQUIPMENT;
        MainMenu.AccessEquipmentSelect();
	}
	public void OnTapEarAcce() {
		OnTapEarAcce(AccessoryEarIcon.AccessoryData);
	}

    public void OnTapNeckAcce(Accessory _accessory) {
		MainMenu.AccessoryData = _accessory;
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.NECK_ACCESSORY;
        MainMenu.CustmizePhase = UnitCustmizeManager.Phase.EQUIPMENT;
        MainMenu.AccessEquipmentSelect();
	}
	public void OnTapNeckAcce() {
		OnTapNeckAcce(AccessoryNeckIcon.AccessoryData);
	}

	/// <summary>
	/// Serves the wrist slot, under the ARM_ACCESSORY category.
	/// </summary>
	public void OnTapArmAcce(Accessory _accessory) {
		MainMenu.AccessoryData = _accessory;
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.ARM_ACCESSORY;
        MainMenu.CustmizePhase = UnitCustmizeManager.Phase.EQUIPMENT;
        MainMenu.AccessEquipmentSelect();
	}
	public void OnTapArmAcce() {
		OnTapArmAcce(AccessoryWristIcon.AccessoryData);
	}

	public void OnTapFingerAcce(Accessory _accessory) {
		MainMenu.AccessoryData = _accessory;
		MainMenu.EquipmentCategory = MenuEnums.EQUIPMENT_CATEGORY.FINGER_ACCESSORY;
        MainMenu.CustmizePhase = UnitCustmizeManager.Phase.EQUIPMENT;
        MainMenu.AccessEquipmentSelect();
	}
	public void OnTapFingerAcce() {
		OnTapFingerAcce(AccessoryFingerIcon.AccessoryData);
	}
}
