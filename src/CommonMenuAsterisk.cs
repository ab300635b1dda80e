/*
 * Shows one ability as a tappable icon. The Create overloads instantiate the prefab, and Init
 * parents it, picks the active or passive background and, for a nonzero ability ID, fills the icon
 * and name from the loaded SkillDB entry. Taps pass the stored AbilityID to TapCallBack. Long
 * presses pass it to LongTapCbk only when it is nonzero, and SetMainMenuDetail can point that
 * callback at the ability detail popup.
 */
using System.Collections;
using FFOAPI;
using UnityEngine;
using UnityEngine.UI;

public class CommonMenuAsterisk : MonoBehaviour
{
	[SerializeField]
	private Image BackImage;

	[SerializeField]
	private GameObject	NameObj;

	[SerializeField]
	private Text 	Name;

	[SerializeField]
	private CommonButton SelfButton;

	[SerializeField]
	private Image	Icon;

	[SerializeField]
	private Sprite PassiveBackSprite;
	[SerializeField]
	private Sprite ActiveBackSprite;

	private System.Action<int>	TapCallBack;
	public System.Action<int>	LongTapCbk;

	private int		AbilityID;

	/// <summary>
	/// The name appears only when requested and the slot holds an ability, so an empty slot (ID 0)
	/// never shows a name.
	/// </summary>
	public bool ShowName { set { NameObj.SetActive(value && AbilityID != 0); } }

	public int GetAbilityID { get { return AbilityID; } }

	private		bool		isInitialized = false;

	/// <summary>
	/// Enabling or disabling the button also switches its tap sound on or off.
	/// </summary>
	public bool IsButtonActive
	{
		get { return SelfButton.IsActive; } 
		set 
		{ 
			SelfButton.IsActive = value;
			SelfButton.IsSound = value;
		} 
	}

	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;

		yield break;
	}

	void Update()
	{
		// Initialize処理終了待ち
		if(!isInitialized)		return;
	}

	public static CommonMenuAsterisk Create(Transform _parent, int _abiltiyID, MenuEnums.ABILITY_TYPE _type, System.Action<int> _tapCallBack = null)
	{
		GameObject obj = Instantiate(MenuIconManager.GetAsterisk());
		CommonMenuAsterisk menu = obj.GetComponent<CommonMenuAsterisk>();

		menu.Init(_parent, _abiltiyID, _type,  _tapCallBack);
		return menu;
	}

	public static CommonMenuAsterisk Create(Transform _parent, int _abiltiyID, MenuEnums.ABILITY_TYPE _type, Vector2 _pos, System.Action<int> _tapCallBack = null)
	{
		// The object is created at world position _pos, and SetParent with false keeps those
		// values, so _pos becomes the position relative to _parent.
		GameObject obj = Instantiate(MenuIconManager.GetAsterisk(), _pos, Quaternion.identity) as GameObject;
		CommonMenuAsterisk menu = obj.GetComponent<CommonMenuAsterisk>();
		
		menu.Init(_parent, _abiltiyID, _type, _tapCallBack);
		return menu;
	}

	public static CommonMenuAsterisk Create(Transform _parent, int _abiltiyID, MenuEnums.ABILITY_TYPE _type, Vector2 _pos)
	{
		GameObject obj = Instantiate(MenuIconManager.GetAsterisk(), _pos, Quaternion.identity) as GameObject;
		CommonMenuAsterisk menu = obj.GetComponent<CommonMenuAsterisk>();
		
		menu.Init(_parent, _abiltiyID, _type, null);
		return menu;
	}

	private void Init(Transform _parent, int _abiltiyId, MenuEnums.ABILITY_TYPE _type, System.Action<int> _tapCallBack  = null)
	{
		this.transform.SetParent(_parent, false);

		TapCallBack = _tapCallBack;
		AbilityID = _abiltiyId;

		// Types other than ACTIVE and PASSIVE keep the prefab background.
		switch (_type)
		{
			case MenuEnums.ABILITY_TYPE.ACTIVE:
				{
					BackImage.sprite = ActiveBackSprite;
					break;
				}
			case MenuEnums.ABILITY_TYPE.PASSIVE:
				{
					BackImage.sprite = PassiveBackSprite;
					break;
				}
		}

		// ID 0 marks an empty slot, which keeps the prefab icon and name.
		if(_abiltiyId != 0)
		{
			// Linear search of the loaded skill list for the first entry whose skill_id matches.
			SkillDB.Data skillDB = SingletonMonoBehaviourFast<DataSocket>.Instance.dataStack.SkillDBList.Find((SkillDB.Data _a) => { return _a.skill_id == _abiltiyId; });

			Icon.sprite = MenuIconManager.GetAbilityIcon(skillDB.icon_id);

			Name.text = skillDB.name;
		}
	}

	public void SetMainMenuDetail(System.Action _CloseCallBack = null)
	{
		LongTapCbk = (data) =>
		{
			MenuPopupManager.ShowAbilityDetailPopup(AbilityID, _CloseCallBack);
		};
	}

	public void OnTapIcon()
	{
		if(TapCallBack != null)
		{
			TapCallBack(AbilityID);
		}
	}
	
	public void OnTapLongTouch()
	{
		if (LongTapCbk != null)
		{
			if (AbilityID != 0)
			{
				LongTapCbk(AbilityID);
			}
		}
	}
}
