/*
 * Builds and drives one ability icon in the menus. A static Create overload clones the shared
 * ability prefab and passes it to Init, which parents it, looks up the ability as passive or
 * active, fills the icon, element, abnormal-state and name graphics, and applies one of three
 * preset sizes. The lock and missing-match flags each store their state and then recompute a
 * shared mask overlay, which shows while either flag is set. Taps send the stored ability ID to
 * the callback given at creation, while long taps use a separate public callback that
 * SetMainMenuDetail can fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonMenuAbility : MonoBehaviour
{
	//=============================================================================
	//	定数定義
	//=============================================================================

	public enum ICON_SIZE
	{
		None,
		SMALL,          //100x100
		MIDDLE,         //150x150
		SMALL_MIDDOLE,           //128x128
	}

	/// <summary>
	/// These are the edge lengths of the icon's RectTransform for each ICON_SIZE value, and Init
	/// applies them.
	/// </summary>
	readonly Vector2	ICON_SMALL_SIZE						= new Vector2( 100,100 );
	readonly Vector2	ICON_MIDDLE_SIZE					= new Vector2( 150,150 );
	readonly Vector2	ICON_SMALL_MIDDOLE_SIZE				= new Vector2( 128,128 );

    /// <summary>
    /// Lock overlay sizes pair one-to-one with the icon sizes above, so SMALL gives a 100x100 icon
    /// with a 45x65 lock.
    /// </summary>
    readonly Vector2	LOCK_SMALL_SIZE					    =new Vector2( 45, 65 );
    readonly Vector2	LOCK_SIZE					        =new Vector2( 72, 98 );
    readonly Vector2	LOCK_SMALL_MIDDOLE_SIZE			    =new Vector2( 53, 83 );

	//=============================================================================
	//	メンバー変数
	//=============================================================================
	[SerializeField] GameObject NameObj;
	[SerializeField] Text Name;

	[SerializeField] CommonButton SelfButton;
	[SerializeField] Image IconBack;
	[SerializeField] Image IconElement;
	[SerializeField] Image IconAbnormal;
    [SerializeField] Image Mask;
    [SerializeField] Image Lock;
    [SerializeField] Image MissMuch;

	System.Action<int>	TapCallBack;
	public System.Action<int>	LongTapCbk;

	int		AbilityID;
	
	bool    _IsLock;
	bool    _IsMissMuch;

	RectTransform __RectTrans = null;

	//==============================
	//	非テキスト変数
	//==============================
	bool	isInitialized;


	//=============================================================================
	//	公開プロパティ
	//=============================================================================
	public bool ShowName { set { NameObj.SetActive( value && AbilityID != 0 ); } }
	public int GetAbilityID { get { return AbilityID; } }
	/// <summary>
	/// Setting this also turns the button's sound on or off, so a disabled icon is silent too.
	/// </summary>
	public bool IsButtonActive { get { return SelfButton.IsActive; } set { SelfButton.IsActive = value; SelfButton.IsSound = value; } }

	public bool IsMask { get{ return Mask.gameObject.activeSelf; } set{ Mask.gameObject.SetActive( value ); } }
	/// <summary>
	/// The mask depends on both the lock and missing-match flags, so each setter stores its own
	/// flag and recomputes the mask instead of setting it directly.
	/// </summary>
	public bool IsLock { get{ return Lock.gameObject.activeSelf; } set { _IsLock = value; Lock.gameObject.SetActive( value ); UpDateMask(); } }
    public bool IsShowMissMuch { get{ return MissMuch.gameObject.activeSelf; } set { _IsMissMuch = value; MissMuch.gameObject.SetActive( value ); UpDateMask();}}

    /// <summary>
    /// Reads the stored fields, not the objects' active state; for example, locked but not
    /// missing-match still keeps the mask on.
    /// </summary>
    public void UpDateMask()
    {
        if (_IsLock || _IsMissMuch)
        {
            IsMask = true;
        }
        else
        {
            IsMask = false;
        }
    }

	/// <summary>
	/// Looks up the RectTransform on first use and caches it for later size changes.
	/// </summary>
	RectTransform RectTrans
	{
		get{
			if(__RectTrans == null ){
				__RectTrans	= this.GetComponent<RectTransform>();
			}
			return __RectTrans;
		}
	}

	//=============================================================================
	//	MonoBehaviourイベント
	//=============================================================================

	IEnumerator Start()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized) return;
	}

    public static CommonMenuAbility Create(
			Transform _parent, int _abiltiyID, bool _ispassive,CommonMenuAbility.ICON_SIZE _size, System.Action<int> _tapCallBack = null )
	{
		// Init does all of the setup, so the returned component is ready unless the ID is 0.
		GameObject				obj	 = FFO.Instantiate<GameObject>( MenuIconManager.GetAbility() );
		CommonMenuAbility		self = obj.GetComponent<CommonMenuAbility>();

		self.Init( _parent, _abiltiyID, _ispassive, _size, _tapCallBack );

		return self;
	}

	public static CommonMenuAbility Create( 
		Transform _parent, int _abiltiyID, bool _ispassive, CommonMenuAbility.ICON_SIZE _size, Vector2 _pos, System.Action<int> _tapCallBack = null )
	{
		// Instantiate places the clone at _pos, and because Init parents it without keeping world
		// position, _pos ends up as its position relative to _parent.
		GameObject				obj	 = FFO.Instantiate( MenuIconManager.GetAbility(), _pos, Quaternion.identity ) as GameObject;
		CommonMenuAbility		self = obj.GetComponent<CommonMenuAbility>();

		self.Init( _parent, _abiltiyID, _ispassive, _size, _tapCallBack );

		return self;
	}

	public static CommonMenuAbility Create( 
        Transform _parent, int _abiltiyID, bool _ispassive, CommonMenuAbility.ICON_SIZE _size, Vector2 _pos )
	{
		GameObject				obj	 = FFO.Instantiate( MenuIconManager.GetAbility(), _pos, Quaternion.identity ) as GameObject;
		CommonMenuAbility		self = obj.GetComponent<CommonMenuAbility>();

		self.Init( _parent, _abiltiyID, _ispassive, _size, null );

		return self;
	}

	void Init( Transform _parent, int _abiltiyId, bool _ispassive,
		CommonMenuAbility.ICON_SIZE _size, System.Action<int> _tapCallBack = null )
	{
		// An ID of 0 leaves the clone unparented and unfilled with AbilityID 0, so ShowName and
		// long taps do nothing; Create still returns it.
		if( _abiltiyId == 0 ) return;

		this.transform.SetParent( _parent, false );
		TapCallBack	= _tapCallBack;

		AbilityID	= _abiltiyId;

		if( _ispassive ){
			if( _abiltiyId != 0 ){
				StatusAilmentDB.Data	passiveData	    = MainMenuUtility.GetSuppoutAbilityDataById( _abiltiyId );
				Sprite 					sprite = MenuIconManager.GetPassiveAbilityIcon( passiveData.icon_id );
				IconBack.sprite		= sprite;
				// No element is read from the passive record, so every passive ability gets the
				// same element icon.
				IconElement.sprite	= SkillIconManager.GetAbilityElementIcon( 10 );
                IconAbnormal.gameObject.SetActive( false );
                Mask.sprite 		= sprite;

				Name.text			= passiveData.name;
			}
		}
		else{
			if( _abiltiyId != 0 ){
				SkillDB.Data	activeData	= MainMenuUtility.GetActionAbilityDataById( _abiltiyId );
				IconBack.sprite		        = SkillIconManager.GetAbilityIcon( activeData.icon_id );
				IconElement.sprite	        = SkillIconManager.GetAbilityElementIcon( activeData.element );

				// The abnormal-state badge shows only for a nonzero abnormal_id and is explicitly
				// hidden otherwise.
				if( activeData.abnormal_id != 0 ){
					IconAbnormal.sprite = SkillIconManager.GetAbilityAbnormalIcon(activeData.abnormal_id);
					IconAbnormal.gameObject.SetActive(true);
				}else{
					IconAbnormal.gameObject.SetActive( false );
                }
                Mask.sprite = IconBack.sprite = SkillIconManager.GetAbilityIcon( activeData.icon_id );

				Name.text			= activeData.name;
			}
		}

		// ICON_SIZE.None matches no case, so the prefab's own icon and lock sizes are kept.
		switch( _size ){
		case ICON_SIZE.SMALL:
			this.RectTrans.sizeDelta = ICON_SMALL_SIZE;
            Lock.rectTransform.sizeDelta = LOCK_SMALL_SIZE;
            break;

		case ICON_SIZE.MIDDLE:
			this.RectTrans.sizeDelta = ICON_MIDDLE_SIZE;
            Lock.rectTransform.sizeDelta = LOCK_SIZE;
            break;

		case ICON_SIZE.SMALL_MIDDOLE:
			this.RectTrans.sizeDelta = ICON_SMALL_MIDDOLE_SIZE;
            Lock.rectTransform.sizeDelta = LOCK_SMALL_MIDDOLE_SIZE;
            break;
		}
	}

	public void SetMainMenuDetail( System.Action _CloseCallBack = null )
	{
		// Replaces any earlier long-tap callback, and the lambda ignores its argument and reads
		// AbilityID when the tap happens.
		LongTapCbk = (_ability) =>
		{
			MenuPopupManager.ShowAbilityDetailPopup( AbilityID, _CloseCallBack );
		};
	}

	public void OnTapIcon()
	{
		if( TapCallBack != null )
		{
			TapCallBack( AbilityID );
		}
	}

	public void OnTapLongTouch()
	{
		// A long tap needs both a callback and a nonzero ID, while OnTapIcon forwards even an ID
		// of 0.
		if (LongTapCbk == null) return;

		if( AbilityID != 0 )
		{
			LongTapCbk( AbilityID );
		}
	}
}
