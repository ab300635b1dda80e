/*
 * Runs the in-game pause dialog. It shows the quest name, difficulty, the Gill and Mana totals and
 * the drop icons collected so far, and it hosts the option screens. Everything exists in two
 * parallel layouts, one for landscape and one for portrait, and the code keeps the two in step.
 * Show starts a coroutine that fades in and waits until a button handler sets GenericDialogResult,
 * then fades out and invokes the close or exit callback. During play, UpDatadropItem adds icons to
 * EquipList or SoulList. Pointer handlers set the entry and drag flags that Update reads each
 * frame to raise icons near the pointer. Option handlers write UserData.SaveOptionData, save it
 * and apply the change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NORVIRIX;

public class IngameOptionDialog : MonoBehaviour {

	private const int MISSION_MAX = 5;

	private const string Button_Yes_s = "System_Button_Yes_S";
	private const string Button_Yes_m = "System_Button_Yes_M";
	private const string Button_No = "System_Button_No";

	#region [SerializeField] Class
	
	/// <summary>
	/// Pairs a soul id with its icon; UpDatadropItem searches a list of these by the id of the soul
	/// from master data.
	/// </summary>
	[Serializable]
	public class SoulInfo {
		public int						Id;
		public Sprite					Icon;
	}

	/// <summary>
	/// One mission row: a text label plus a two-element Clear image array whose elements are shown
	/// mutually exclusively.
	/// </summary>
	[Serializable]
	public class MisstionView {
		[SerializeField] GameObject			Parent;
		[SerializeField] Text				Content;
		[SerializeField] Image[]			Clear;

		public bool IsActive {
			get { return Parent.activeSelf; }
			set { Parent.SetActive(value); }
		}

		public void SetMissiton(FFOAPI.QuestMission _mission) {
			Content.text = TextManager.GetMissionName(_mission);

			// Clear[0] is shown for a cleared mission and Clear[1] for an uncleared one, so the
			// array needs at least two elements.
			if (_mission.is_cleared) {
				Clear[0].gameObject.SetActive(true);
				Clear[1].gameObject.SetActive(false);
			}
			else {
				Clear[1].gameObject.SetActive(true);
				Clear[0].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// References to one layout's option controls; the dialog holds one instance for landscape and
	/// one for portrait.
	/// </summary>
	[Serializable]
	public class OptionButtonData {
		public RadioButton			Heighthandedness;
		public RadioButton			Widthhandedness;
		public SwitchButton			LogView;
		public SwitchButton			TargetCamera;
		public SwitchButton			SkillCamera;
		public SwitchButton			AutoBegin;
		public SwitchButton			AutoRotate;
		public SwitchButton			AutoTarget;
		public SwitchButton			MiniMap;
		public SwitchButton			PlayBGM;
		public SwitchButton			PlaySE;
		public SwitchButton			PlayVoice;
		public RadioButton			CameraReset;
		public SwitchButton			AutoBossTarget;
		public Slider				AvoidanceLengthSlider;
		public Slider				BGMVolumeSlider;
		public Slider				SEVolumeSlider;
		public Slider				VoiceVolumeSlider;
		public Slider				PowerSavingSlider;

		/// <summary>
		/// Pushes every stored option in UserData.SaveOptionData into these controls, so the UI
		/// matches the saved state. It is called again after any code path that may have changed
		/// the saved data.
		/// </summary>
		public void OptionSetData() {
			var data	= UserData.SaveOptionData;

			Heighthandedness.SetButtonStatus(data.IsHeight);
			Widthhandedness.SetButtonStatus(data.IsWidth);
			LogView.SetButtonStatus(data.IsLog);
			TargetCamera.SetButtonStatus(data.IsZakoTargetCamera);
			SkillCamera.SetButtonStatus(data.IsSkillCamera);
			AutoBegin.SetButtonStatus(data.IsAutoBegin);
			AutoRotate.SetButtonStatus(data.IsAutoRotate);
			AutoTarget.SetButtonStatus(data.IsAutoTarget);
			// The MiniMap switch is bound to the stored IsMiniMapRatateLock flag.
			MiniMap.SetButtonStatus(data.IsMiniMapRatateLock);
			PlayBGM.SetButtonStatus(data.IsBGM);
			BGMVolumeSlider.value					= data.VolumeBGM;
			PlaySE.SetButtonStatus(data.IsSE);
			SEVolumeSlider.value					= data.VolumeSE;
			PlayVoice.SetButtonStatus(data.IsVoice);
			VoiceVolumeSlider.value					= data.VolumeVoice;
			CameraReset.SetButtonStatus(data.IsCameraReset);
			AutoBossTarget.SetButtonStatus(data.IsAutoBossTarget);
			AvoidanceLengthSlider.value 			= data.AvoidanceSensitivity;
			PowerSavingSlider.value					= data.ElectricityConsumptionLevel;
		}
	}

	/// <summary>
	/// Per-layout widgets for the item summary view. The two RectTransforms are anchor points that
	/// the shared drop-icon containers are re-parented under.
	/// </summary>
	[Serializable]
	public class MenuObjData {
		public GameObject			MenuView;
		public Text					QuestName;
		public Image				DiffIcon;
		public Text					Gill;
		public Text					Mana;
		public RectTransform		DropEquipViewPos;
		public RectTransform		DropSoulViewPos;
	}

	/// <summary>
	/// Per-layout option widgets. Tags[0] pairs with SystemOptionView and Tags[1] with
	/// GameOptionView.
	/// </summary>
	[Serializable]
	public class OptionObjData {
		public GameObject			OptionView;
		public GameObject			SystemOptionView;
		public GameObject			GameOptionView;
		public CategoryTag[]		Tags;
		public ScrollRect			OptionScrollRect;
		/// <summary>
		/// IsSystem selects which tab is visible. OnTapTab flips it, so OnTapOption sets it to
		/// false first to make the flip land on the system tab.
		/// </summary>
		public bool					IsSystem = false;
	}

	/// <summary>
	/// The numeric value of each member is used as an index into GetEquipIconList, so the order of
	/// the Inspector array must match this order.
	/// </summary>
	enum GetEquipIcon {
		 	M_0_WEAPON
		,	M_1_WEAPON
		,	M_2_WEAPON
		,	M_3_WEAPON
		,	M_4_WEAPON
		,	M_0_ARMOR
		,	M_1_ARMOR
		,	M_2_ARMOR
		,	M_3_ARMOR
		,	M_4_ARMOR
		,	EAR_ACCE
		,	NECK_ACCE
		,	ARM_ACCE
		,	RING_ACCE
	}

	/// <summary>
	/// Which panel SwichWindow shows: ITME selects the drop summary and OPTION selects the options
	/// screen.
	/// </summary>
	enum ShowType {
			None
		,	ITME
		,	OPTION
	}

	#endregion

	#region [SerializeField] Property

	 	  /// <summary>
	 	  /// Indexed through the GetEquipIcon enum values: five weapon icons, then five armor
	 	  /// icons, then four accessory icons.
	 	  /// </summary>
	 	  [SerializeField] Sprite[]						GetEquipIconList;
	 	  [SerializeField] List<SoulInfo>				GetSoulIconList;
		  /// <summary>
		  /// Indices 0, 1 and 2 are used for NORMAL, HARD and EXTRA difficulty respectively.
		  /// </summary>
		  [SerializeField] Sprite[]						DiffSprites;
		  [SerializeField] Sprite						MapSprite;
		  [SerializeField] FadeSystem					FadeSys;
		  [SerializeField] GameObject					Dialog;
		  [SerializeField] GameObject					HeightWindow;
		  [SerializeField] GameObject					WidthWindow;

		  [SerializeField] MenuObjData					HeightMenu;
		  [SerializeField] MenuObjData					WidthMenu;

		  [SerializeField] GameObject	 				DropItemPrefab;
		  [SerializeField] RectTransform 				DropEquipmentViewTrans;
		  [SerializeField] RectTransform	 			DropSoulViewTrans;
		  /// <summary>
		  /// Shared containers for the equipment and soul icons. SwichWindow moves them between the
		  /// landscape and portrait menus, so only one copy of the icons exists.
		  /// </summary>
		  [SerializeField] RectTransform	 			DropEquipViewParentTrans;
		  [SerializeField] RectTransform	 			DropSoulViewParentTras;
		  
		  [SerializeField] OptionObjData				HeightOption;
		  [SerializeField] OptionObjData				WidthOption;

		  [SerializeField] OptionButtonData				WidthOptionButton;
		  [SerializeField] OptionButtonData				HeightOptionButton;

		  /// <summary>
		  /// Screen-lock switches for the two layouts; both are set from the same saved flag.
		  /// </summary>
		  [SerializeField] SwitchButton[]				ScreenLockButton;

		  /// <summary>
		  /// Elements 0 and 1 are disabled by Show while the mission-failed overlay is up or during
		  /// the tutorial.
		  /// </summary>
		  [SerializeField] UnityEngine.UI.Button[]		RetireButtons;
		  [SerializeField] UnityEngine.UI.Button[]		ScreenLockButtons;
		  [SerializeField] UnityEngine.UI.Button[]		OptionButtons;

		  
		  /// <summary>
		  /// The "Background" images of the volume sliders, found in Start. SetPlayBGM, SetPlaySE
		  /// and SetPlayVoice tint them white or grey, so Start must run before any of those are
		  /// called.
		  /// </summary>
		  private Image				BGMSliderColorWidth;
		  private Image				SESliderColorWidth;
		  private Image				VoiceSliderColorWidth;
		  private Image				BGMSliderColorHeight;
		  private Image				SESliderColorHeight;
		  private Image				VoiceSliderColorHeight;


		  /// <summary>
		  /// Maps a normalized closeness (0 to 1) to a fraction of the 140-unit lift applied to a
		  /// drop icon near the pointer.
		  /// </summary>
		  [SerializeField] AnimationCurve curve;

	#endregion

	#region Private Property
		/// <summary>
		/// -1 while the dialog is open, 1 after a close request, 2 after a confirmed exit;
		/// DispGenericDialogCR loops until it changes.
		/// </summary>
		private int			 		GenericDialogResult;
		/// <summary>
		/// Entry flags record that the pointer went down on an area. Drag flags make Update run the
		/// hover effect for it.
		/// </summary>
		private bool				IsEquipEntry		= false;
		private bool				IsSoulEntry			= false;
		private List<OptionDropItem>EquipList			= new List<OptionDropItem>();
		private List<OptionDropItem>SoulList			= new List<OptionDropItem>();
		private ShowType 			Type;
		private int					GetManaCount;
		private int					GetGillCount;
		private bool				isInitialized		= false;
		private bool				IsEquipDrag			= false;
		private bool				IsSoulDrag			= false;
	#endregion

	#region [MonoBehavior] Method

	#region Main

	/// <summary>
	/// Unity runs Start as a coroutine. It finishes within the first frame because there is no
	/// yield before the final yield break. Update ignores drags until isInitialized is set at the
	/// end.
	/// </summary>
	private IEnumerator Start() {
		isInitialized = false;

		var LocalQuest	= LocalMasterDataManager.GetQuest(UserData.QuestData.QuestId);
		HeightMenu.QuestName.text = LocalQuest.name;
		WidthMenu.QuestName.text = LocalQuest.name;

		// Map quests hide the difficulty icon. For other quests a difficulty outside the three
		// cases leaves the sprite unchanged.
		if (MainMenuUtility.GetQuestType(LocalQuest) != MenuEnums.QuestType.Map) {
			switch (MainMenu.QuestData.Defficulty) {
			case MenuEnums.QUEST_DIFFICULTY.NORMAL:
				WidthMenu.DiffIcon.sprite = DiffSprites[0];
				HeightMenu.DiffIcon.sprite = DiffSprites[0];
				break;
			case MenuEnums.QUEST_DIFFICULTY.HARD:
				WidthMenu.DiffIcon.sprite = DiffSprites[1];
				HeightMenu.DiffIcon.sprite = DiffSprites[1];
				break;
			case MenuEnums.QUEST_DIFFICULTY.EXTRA:
				WidthMenu.DiffIcon.sprite = DiffSprites[2];
				HeightMenu.DiffIcon.sprite = DiffSprites[2];
				break;
			}
		}
		else {
			WidthMenu.DiffIcon.gameObject.SetActive(false);
			HeightMenu.DiffIcon.gameObject.SetActive(false);
		}

		// Each volume slider must have a direct child named "Background" holding an Image, or
		// these lookups fail.
		var BGMWidthObj = WidthOptionButton.BGMVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		this.BGMSliderColorWidth = BGMWidthObj.GetComponent<Image>();
		GameObject SEWidthObj = WidthOptionButton.SEVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		this.SESliderColorWidth = SEWidthObj.gameObject.GetComponent<Image>();
		GameObject VoiceWidthObj = WidthOptionButton.VoiceVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		this.VoiceSliderColorWidth = VoiceWidthObj.gameObject.GetComponent<Image>();

		var BGMHeightObj = HeightOptionButton.BGMVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		this.BGMSliderColorHeight = BGMHeightObj.GetComponent<Image>();
		GameObject SEHeightObj = HeightOptionButton.SEVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		this.SESliderColorHeight = SEHeightObj.gameObject.GetComponent<Image>();
		GameObject VoiceHeightObj = HeightOptionButton.VoiceVolumeSlider.gameObject.transform.FindChild("Background").gameObject;
		this.VoiceSliderColorHeight = VoiceHeightObj.gameObject.GetComponent<Image>();


		// Only the disabled channels are applied here, which greys their sliders. Enabled channels
		// keep the default white colour and skip the button sound that the setter would play.
		if(!UserData.SaveOptionData.IsBGM) {
			SetPlayBGM(UserData.SaveOptionData.IsBGM);
		}
		if(!UserData.SaveOptionData.IsSE) {
			SetPlaySE(UserData.SaveOptionData.IsSE);
		}
		if(!UserData.SaveOptionData.IsVoice) {
			SetPlayVoice(UserData.SaveOptionData.IsVoice);
		}

		// The totals shown start at "0"; UpDataGIll and UpDataMana then replace the text with
		// running sums.
		HeightMenu.Gill.text = "0";
		HeightMenu.Mana.text = "0";

		WidthMenu.Gill.text = "0";
		WidthMenu.Mana.text = "0";

		// Both layouts are filled from the saved data so that a later rotation shows correct
		// values.
		WidthOptionButton.OptionSetData();
		HeightOptionButton.OptionSetData();
		ScreenLockButton[0].SetButtonStatus(UserData.SaveOptionData.IsScreenLock);
		ScreenLockButton[1].SetButtonStatus(UserData.SaveOptionData.IsScreenLock);

		// Set only after every lookup above has succeeded.
		isInitialized = true;

		yield break;
	}

	/// <summary>
	/// Each frame, while the pointer is held on a drop area, the matching hover routine lifts icons
	/// near the pointer.
	/// </summary>
	private void Update() {
		if (!isInitialized) return;

		if (IsSoulDrag) {
			SoulDrag();
		}

		if (IsEquipDrag) {
			EquipDrag();
		}
	}

	#endregion

	#endregion

	#region [Public] Method

	#region Main

	/// <summary>
	/// Opens the dialog. It always starts on the item view and clears any leftover hover state,
	/// then hands control to the coroutine.
	/// </summary>
	public void Show(Action _close, Action _exit, bool _isStopTime) {
		// OnTapReturn sets Type to ITME and lays out the window for the current orientation; it
		// also plays a button sound.
		OnTapReturn();
		DropItemInit();

		SoulPosReset();
		EquipPosReset();

		IsSoulDrag		= false;
		IsSoulEntry		= false;
		IsEquipDrag		= false;
		IsEquipEntry	= false;
		
		// Retire is blocked once the mission-failed overlay is visible.
		if (InGameHUD.MissionFailedObj.activeSelf) {
			RetireButtons[0].interactable = false;
			RetireButtons[1].interactable = false;
		}

		// During the tutorial, retire, screen lock and options are all blocked in both layouts.
		if (IngameTutorialManager.IsTutorial) {
			RetireButtons[0].interactable = false;
			RetireButtons[1].interactable = false;
			ScreenLockButtons[0].interactable = false;
			ScreenLockButtons[1].interactable = false;
			OptionButtons[0].interactable = false;
			OptionButtons[1].interactable = false;
		}


		// The coroutine runs through CoroutineManager rather than on this component.
		CoroutineManager.StartCR(DispGenericDialogCR(_close, _exit, _isStopTime));
	}

	/// <summary>
	/// Re-lays out the window after an orientation change; it does nothing while the dialog is
	/// hidden.
	/// </summary>
	public void SwichLandscapeMode() {
		if(!Dialog.activeSelf) return;

		SwichWindow();
	}

	#endregion



	#region Public Method

	/// <summary>
	/// Adds a drop to the summary, keyed by kind. SOUL, WEAPON, ARMOR, ACCESSORY and MAP create an
	/// icon. PARAMETER only adds to the Gill or Mana totals. Unknown kinds add nothing, but the
	/// icons are still re-spaced.
	/// </summary>
	public void UpDatadropItem(string _kind,int _id,int _count,int _offsetIndex) {
		switch (_kind) {
		case "SOUL":
			var LocalSoul		= LocalMasterDataManager.GetSoul(_id);
			// A soul id missing from GetSoulIconList gives a null icon, but the item is still
			// created with the soul's name.
			var SoulInfo		= GetSoulIconList.Find(_ret => LocalSoul.id == _ret.Id);
			
			IconCreate(DropSoulViewTrans, SoulInfo != null ? SoulInfo.Icon : null, LocalSoul.name, SoulList);
			break;
		case "WEAPON":
			IconCreate(DropEquipmentViewTrans, GetWeaponSprite(_id), "武器", EquipList);
			break;
		case "ARMOR":
			IconCreate(DropEquipmentViewTrans, GetArmorSprite(_id), "防具", EquipList);
			break;
		case "ACCESSORY":
			IconCreate(DropEquipmentViewTrans, GetAccessorySprite(_id), "アクセサリー", EquipList);
			break;
		case "PARAMETER":
			// Only entries with _offsetIndex 0 count. Id 2 adds to Gill and id 3 adds to Mana;
			// other ids are ignored.
			if (_id == 2 && _offsetIndex == 0)
			 UpDataGIll(_count);
			if (_id == 3 && _offsetIndex == 0)
			 UpDataMana(_count);
			break;
		case "MAP":
			IconCreate(DropSoulViewTrans, MapSprite, "地図", SoulList);
			break;
		default:
			break;
		}
		// Re-spaces both icon rows so the new item gets its slot.
		DropItemInit();

	}
	#endregion

	#region Private Method

	/// <summary>
	/// Instantiates the icon and records it so the layout and hover code can reach it.
	/// </summary>
	private void IconCreate(RectTransform _parent, Sprite _sprite, string _name, List<OptionDropItem> _list) {
		var Item = Create(_parent, _sprite, _name);
		_list.Add(Item);
	}

	/// <summary>
	/// Picks the weapon icon by the weapon's mystery value (0 to 4). Any other value returns null.
	/// </summary>
	private Sprite GetWeaponSprite(int _id) {
		var LocalWeapon = LocalMasterDataManager.GetWeapon(_id);

		if (LocalWeapon.mystery == 0) {
			return GetEquipIconList[(int)GetEquipIcon.M_0_WEAPON];
		}
		else if (LocalWeapon.mystery == 1) {
			return GetEquipIconList[(int)GetEquipIcon.M_1_WEAPON];
		}
		else if (LocalWeapon.mystery == 2) {
			return GetEquipIconList[(int)GetEquipIcon.M_2_WEAPON];
		}
		else if (LocalWeapon.mystery == 3) {
			return GetEquipIconList[(int)GetEquipIcon.M_3_WEAPON];
		}
		else if (LocalWeapon.mystery == 4) {
			return GetEquipIconList[(int)GetEquipIcon.M_4_WEAPON];
		}
		else {
			return null;
		}
	}

	private Sprite GetArmorSprite(int _id) {
		var LocalArmor = LocalMasterDataManager.GetArmor(_id);

		if (LocalArmor.mystery == 0) {
			return GetEquipIconList[(int)GetEquipIcon.M_0_ARMOR];
		}
		else if (LocalArmor.mystery == 1) {
			return GetEquipIconList[(int)GetEquipIcon.M_1_ARMOR];
		}
		else if (LocalArmor.mystery == 2) {
			return GetEquipIconList[(int)GetEquipIcon.M_2_ARMOR];
		}
		else if (LocalArmor.mystery == 3) {
			return GetEquipIconList[(int)GetEquipIcon.M_3_ARMOR];
		}
		else if (LocalArmor.mystery == 4) {
			return GetEquipIconList[(int)GetEquipIcon.M_4_ARMOR];
		}
		else {
			return null;
		}
	}

	/// <summary>
	/// Picks the accessory icon by equipment_type_id: 301, 302, 303 and 304 map to the NECK, RING,
	/// ARM and EAR icons. Any other id returns null.
	/// </summary>
	private Sprite GetAccessorySprite(int _id) {
		var LocalAccessory = LocalMasterDataManager.GetAccessory(_id);

		if (LocalAccessory.equipment_type_id == 301) {
			return GetEquipIconList[(int)GetEquipIcon.NECK_ACCE];
		}
		else if (LocalAccessory.equipment_type_id == 302) {
			return GetEquipIconList[(int)GetEquipIcon.RING_ACCE];
		}
		else if (LocalAccessory.equipment_type_id == 303) {
			return GetEquipIconList[(int)GetEquipIcon.ARM_ACCE];
		}
		else if (LocalAccessory.equipment_type_id == 304) {
			return GetEquipIconList[(int)GetEquipIcon.EAR_ACCE];
		}
		else {
			return null;
		}
	}

	/// <summary>
	/// Lays out the equipment row and the soul row.
	/// </summary>
	private void DropItemInit() {
		SetDropEquiment();
		SetDropSoul();
	}
	
	/// <summary>
	/// Instantiates DropItemPrefab, which must carry an OptionDropItem component, and initializes
	/// it with the icon and name.
	/// </summary>
	private OptionDropItem Create(Transform _parent, Sprite _sprite, string _name) {
		var NullObj				= FFO.Instantiate<GameObject>(DropItemPrefab);
		
		// Passing false keeps the prefab's local layout values instead of preserving its world
		// position.
		NullObj.transform.SetParent(_parent, false);
		var DropObj				= NullObj.GetComponent<OptionDropItem>();
		DropObj.Init(_sprite, _name);

		NullObj.SetActive(true);

		return DropObj;
	}

	#region Equipment

	/// <summary>
	/// Spreads the equipment icons evenly across the view width, from x = 0. For example, a width
	/// of 600 with 3 items gives 200-unit spacing and positions 0, 200 and 400. An empty list
	/// returns early, which also avoids dividing by zero.
	/// </summary>
	private void SetDropEquiment() {
		if (EquipList.Count == 0) return;

		var ItemSpace	= DropEquipmentViewTrans.sizeDelta.x / EquipList.Count;
		var Vec			= new Vector2();

		int Count = 0;
		foreach (var Item in EquipList) {
			Vec.Set(ItemSpace*Count, 0);

			Item.RectTrans.anchoredPosition = Vec;
			
			// Moves each item to the end of the sibling order, so the draw order follows the list
			// order.
			Item.RectTrans.SetAsLastSibling();
			Count++;
		}
	}

	/// <summary>
	/// Hover effect for the equipment row. Each icon is lifted by an amount based on its horizontal
	/// distance to the pointer, and only the closest icon may show its name. The vertical positions
	/// are zeroed so only x counts.
	/// </summary>
	private void EquipDrag() {
		if (!IsEquipEntry) return;
		if (EquipList.Count == 0) return;

		// The argument is unused in practice: the conversion reads Input.mousePosition itself.
		var TouchPos		= TouchPosToCanvasScal(Input.mousePosition);
		TouchPos.y = 0;
		var Dis				= new Vector2(0,140);
		int Count			= 0;
		int Index			= -1;
		float TmpScal		= 0;
		float Scal			= 0;

		foreach (var Item in EquipList) {
			var Transform	= DropEquipmentViewTrans.localPosition + Item.RectTrans.localPosition;
			
			// In landscape layouts the item x is shifted by 300 before comparing, so that
			// positions line up with the converted pointer.
			switch (InGameHUD.CurrentScreenMode) {
			case InGameHUD.ScreenModes.LandscapeLeftHand:
			case InGameHUD.ScreenModes.LandscapeRightHand:
				Transform.x+=300;
				break;
			}
			
			Transform.y		= 0;
			var Distance	= Vector2.Distance(Transform, TouchPos);
			
			// Closeness = 1 / (1 + distance / width). It is 1 at the pointer, and 0.5 when the
			// distance equals the view width.
			var NomDistance	= 1 / (1 + Distance / DropEquipmentViewTrans.sizeDelta.x);

			// The icon keeps its x position. Its y becomes 140 times the curve value at that
			// closeness.
			Item.GetIcon.rectTransform.anchoredPosition	= new Vector2(Item.GetIcon.rectTransform.anchoredPosition.x, Dis.y * curve.Evaluate(NomDistance));

			// Tracks the closest icon. A strict > means the first of two equal icons wins.
			if (NomDistance > TmpScal) {
				TmpScal		= NomDistance;
				Scal		= NomDistance;
				Index		= Count;
			}

			Item.IsNameActive = false;
			Count++;
		}

		// The closest icon shows its name only when its closeness exceeds 0.95, that is, when the
		// distance is under about 5.3% of the width. For example, with width 600, a distance of 30
		// gives 1/1.05 ≈ 0.952, which shows the name.
		for (int _i = 0; _i < EquipList.Count; _i++) {
			if (Index == _i) {

				if (Scal > 0.95f) {
					EquipList[_i].IsNameActive = true;
				}
				else {
					EquipList[_i].IsNameActive = false;
				}
			}
			else {
				EquipList[_i].IsNameActive = false;
			}
		}
	}

	/// <summary>
	/// Drops every equipment icon back to its rest height and hides its name.
	/// </summary>
	private void EquipPosReset() {
		foreach (var Item in EquipList) {
			Item.GetIcon.rectTransform.anchoredPosition = Vector2.zero;
			Item.IsNameActive = false;
		}
	}

	#endregion

	#region Soul

	/// <summary>
	/// Same even spacing as SetDropEquiment, applied to the soul row.
	/// </summary>
	private void SetDropSoul() {
		if (SoulList.Count == 0) return;

		var ItemSpace	= DropSoulViewTrans.sizeDelta.x / SoulList.Count;
		var Vec			= new Vector2();

		int Count		= 0;
		foreach (var Item in SoulList) {
			Vec.Set(ItemSpace*Count, 0);

			Item.RectTrans.anchoredPosition = Vec;
			
			Item.RectTrans.SetAsLastSibling();
			Count++;
		}
	}

	/// <summary>
	/// Soul-row counterpart of EquipDrag. It also clamps the closeness to at most 1 before the
	/// curve lookup.
	/// </summary>
	private void SoulDrag() {
		if (!IsSoulEntry) return;
		if (SoulList.Count == 0) return;

		var TouchPos		= TouchPosToCanvasScal(Input.mousePosition);
		TouchPos.y			= 0;
		var Dis				= new Vector2(0, 140);
		int Count			= 0;
		int Index			= -1;
		float TmpScal		= 0;
		float Scal			= 0;

		foreach (var Item in SoulList) {
			var Transform	= DropSoulViewTrans.localPosition + Item.RectTrans.localPosition;
			
			switch (InGameHUD.CurrentScreenMode) {
			case InGameHUD.ScreenModes.LandscapeLeftHand:
			case InGameHUD.ScreenModes.LandscapeRightHand:
				Transform.x+=300;
				break;
			}
			
			Transform.y		= 0;
			var Distance	= Vector2.Distance(Transform, TouchPos);
			
			// The closeness is normalized by the equipment view's width here, not the soul view's.
			var NomDistance	= 1 / (1 + Distance / DropEquipmentViewTrans.sizeDelta.x);
			if (NomDistance>1) NomDistance = 1;
					
			Item.GetIcon.rectTransform.anchoredPosition	= new Vector2(Item.GetIcon.rectTransform.anchoredPosition.x, Dis.y * curve.Evaluate(NomDistance));

			if (NomDistance > TmpScal) {
				TmpScal		= NomDistance;
				Scal		= NomDistance;
				Index		= Count;
			}

			Count++;
		}

		for (int _i = 0; _i<SoulList.Count; _i++) {
			if (Index == _i) {

				if (Scal>0.95f) {
					SoulList[_i].IsNameActive = true;
				}
				else {
					SoulList[_i].IsNameActive = false;
				}
			}
			else {
				SoulList[_i].IsNameActive = false;
			}
		}
	}

	/// <summary>
	/// Drops every soul icon back to its rest height and hides its name.
	/// </summary>
	private void SoulPosReset() {
		foreach(var Item in SoulList) {
			Item.GetIcon.rectTransform.anchoredPosition = Vector2.zero;
			Item.IsNameActive = false;
		}
	}

	#endregion

	/// <summary>
	/// Converts the current mouse position into HUD coordinates: a screen-to-world conversion
	/// through FFOCamera.Cam at depth 10, then InGameHUD's world-to-HUD mapping.
	/// </summary>
	private Vector2 TouchPosToCanvasScal(Vector3 _touchPos) {
		var Pos		= Input.mousePosition;
		Pos.z		= 10.0f;
		var obj		= FFOCamera.Cam.ScreenToWorldPoint(Pos);

		var wold	= InGameHUD.WorldToHUDTransPoint(obj);

		return wold;
	}

	/// <summary>
	/// Dialog lifecycle: it blocks the HUD, optionally freezes time, fades in, shows the dialog,
	/// polls until a result is set, then hides the dialog, fades out, restores time and invokes the
	/// callback that matches the result.
	/// </summary>
	private IEnumerator DispGenericDialogCR(Action _close, Action _exit, bool _isStopTime) {
		InGameHUD.Interactable = false;
		InGameHUD.IsOpenOption = true;

		if (_isStopTime) {
			// Time is set to float.Epsilon, a near-zero scale, rather than exactly zero; it is
			// restored to 1.0 after the fade-out.
			Time.timeScale = float.Epsilon;
		}

		// Fades from 0 to 0.5 over 0.3 before the dialog appears. The closing fade reverses this.
		yield return FadeSys.Fade(0.3f, 0.0f, 0.5f, null);

		Dialog.SetActive(true);
		GenericDialogResult = -1;

		// Remembers the rotation-event state so the loop can react only when it changes.
		bool screenRotateEventEnabled = ScreenRotateEvent.Enabled;
		/// ダイアログの表示
		while (GenericDialogResult == -1) {
			// While a screen-rotation event is active the dialog is hidden, then shown again when
			// the event ends. The HUD is re-laid out for the current mode each time the state
			// flips.
			if (screenRotateEventEnabled != ScreenRotateEvent.Enabled) {
				Dialog.SetActive(!ScreenRotateEvent.Enabled);
				InGameHUD.ReplaceHUDObjects(InGameHUD.CurrentScreenMode);
				screenRotateEventEnabled = ScreenRotateEvent.Enabled;
			}
			// The Escape key acts like the close button.
			if (Input.GetKeyUp(KeyCode.Escape)) {
				OnTapClose();
			}

			yield return null;
		}

		// Control reaches this point only after ClosedWindow or OnTapExitDialogYES has set a
		// result.
		Dialog.SetActive(false);

		InGameHUD.Interactable = true;

		yield return FadeSys.Fade(0.3f, 0.5f, 0.0f, null);

		if (_isStopTime) {
			Time.timeScale = 1.0f;
		}
		

		/// 閉じるを選んだとき
		if (GenericDialogResult == 1 && _close != null) {
			// Result 1 runs the close callback, if one was provided.
			_close();
		}

		/// やめるを選んだとき
		if (GenericDialogResult == 2 && _exit != null) {
			// Result 2 runs the exit callback, if one was provided.
			_exit();
		}
		// The option-open flag is cleared only after the callbacks have run.
		InGameHUD.IsOpenOption = false; 
		InGameHUD.BlockFallBackSt();
	}

	/// <summary>
	/// Adds to the running Gill total and mirrors it into both layouts.
	/// </summary>
	private void UpDataGIll(int _getGill) {
		GetGillCount += _getGill;
		WidthMenu.Gill.text = GetGillCount.ToString();
		HeightMenu.Gill.text = GetGillCount.ToString();
	}

	/// <summary>
	/// Adds to the running Mana total and mirrors it into both layouts.
	/// </summary>
	private void UpDataMana(int _getMana) {
		GetManaCount += _getMana;
		WidthMenu.Mana.text = GetManaCount.ToString();
		HeightMenu.Mana.text = GetManaCount.ToString();
	}

	/// <summary>
	/// Setting the result to 1 ends the wait loop in DispGenericDialogCR on its next poll.
	/// </summary>
	public void ClosedWindow() {
		GenericDialogResult = 1;
	}
	
	#region 通常

	private void OnTapButtonSE(string _name) {
		AudioController.Play(_name);
	}

	/// <summary>
	/// Requests close and plays the confirm sound.
	/// </summary>
	public void OnTapClose() {
		ClosedWindow();
		OnTapButtonSE(Button_Yes_m);
	}

	/// <summary>
	/// Opens a confirmation dialog. Only its YES callback sets the exit result, so declining leaves
	/// the pause dialog open.
	/// </summary>
	public void OnTapExit() {
		InGameHUD.CommonDialog.DispPauseGameDialog(OnTapExitDialogYES, null);
		OnTapButtonSE(Button_Yes_m);

	}

	private void OnTapExitDialogYES() {
		GenericDialogResult = 2;
	}
	
	/// <summary>
	/// Switches to the options screen with the system tab selected. IsSystem is forced to false so
	/// the toggle in OnTapTab turns it true.
	/// </summary>
	public void OnTapOption() {
		Type						= ShowType.OPTION;

		WidthOptionButton.OptionSetData();
		HeightOptionButton.OptionSetData();

		WidthOption.IsSystem		= false;
		HeightOption.IsSystem		= false;
		OnTapTab();
		SwichWindow();
		OnTapButtonSE(Button_Yes_m);
	}

	/// <summary>
	/// Shows the window for the current orientation and, within it, the panel chosen by Type. For
	/// the item view it re-parents the shared icon containers under that layout's anchors. It then
	/// refreshes the screen-lock switches and all option controls from the saved data.
	/// </summary>
	private void SwichWindow() {

		switch (InGameHUD.CurrentScreenMode) {
		case InGameHUD.ScreenModes.LandscapeRightHand:
		case InGameHUD.ScreenModes.LandscapeLeftHand:
			WidthWindow.SetActive(true);
			HeightWindow.SetActive(false);
			if (Type == ShowType.ITME) {
				HeightMenu.MenuView.SetActive(false);
				HeightOption.OptionView.SetActive(false);
				WidthMenu.MenuView.SetActive(true);
				WidthOption.OptionView.SetActive(false);
				DropEquipViewParentTrans.SetParent(WidthMenu.DropEquipViewPos, false);
				DropSoulViewParentTras.SetParent(WidthMenu.DropSoulViewPos,false);
			}
			if (Type == ShowType.OPTION) {
				WidthOptionButton.OptionSetData();
				HeightOptionButton.OptionSetData();
				HeightMenu.MenuView.SetActive(false);
				HeightOption.OptionView.SetActive(false);
				WidthMenu.MenuView.SetActive(false);
				WidthOption.OptionView.SetActive(true);
			}
			break;
		case InGameHUD.ScreenModes.PortraitRightHand:
		case InGameHUD.ScreenModes.PortraitLeftHand:
			WidthWindow.SetActive(false);
			HeightWindow.SetActive(true);
			if (Type == ShowType.ITME) {
				HeightMenu.MenuView.SetActive(true);
				HeightOption.OptionView.SetActive(false);
				WidthMenu.MenuView.SetActive(false);
				WidthOption.OptionView.SetActive(false);
				DropEquipViewParentTrans.SetParent(HeightMenu.DropEquipViewPos, false);
				DropSoulViewParentTras.SetParent(HeightMenu.DropSoulViewPos,false);
			}
			if (Type == ShowType.OPTION) {
				HeightMenu.MenuView.SetActive(false);
				HeightOption.OptionView.SetActive(true);
				WidthMenu.MenuView.SetActive(false);
				WidthOption.OptionView.SetActive(false);
			}
			break;
		}

		ScreenLockButton[0].SetButtonStatus(UserData.SaveOptionData.IsScreenLock);
		ScreenLockButton[1].SetButtonStatus(UserData.SaveOptionData.IsScreenLock);

		WidthOptionButton.OptionSetData();
		HeightOptionButton.OptionSetData();
	}

	public void OnTapReturn() {
		Type					= ShowType.ITME;

		SoulPosReset();
		EquipPosReset();
		IsSoulDrag		= false;
		IsSoulEntry		= false;
		IsEquipDrag		= false;
		IsEquipEntry	= false;
		SwichWindow();
		OnTapButtonSE(Button_Yes_m);
	}
		

	// アイテム欄箇所にいるとき
	public void EquipAreaEntry() {
		// Re-entering the equipment area resumes the hover effect only if the press started there.
		if (IsEquipEntry) {
			IsEquipDrag = true;
		}
	}

	// アイテム枠から外れた時
	public void EquipAreaExit() {
		// Leaving the area while pressed stops the hover effect and lowers the icons. IsEquipEntry
		// stays set so the effect can resume on re-entry.
		if (IsEquipEntry) {
			IsEquipDrag = false;
			EquipPosReset();
		}
	}
	// アイテム枠上を押している時
	public void EquipAreaDown(){
		// A press starts tracking. EquipDrag runs once immediately so the icons react in the same
		// frame.
		IsEquipEntry = true;
		EquipDrag();
		IsEquipDrag = true;
	}

	public void EquipAreaDrag(){
	}

	// アイテム枠上を離した時
	public void EquipAreaUp() {
		// Release clears both flags and lowers all equipment icons.
		IsEquipEntry = false;
		EquipPosReset();
		IsEquipDrag  = false;
	}
	// ソウル枠に入った時
	public void SoulAreaEntry() {
		// Re-entering the soul area resumes the hover effect only if the press started there.
		if (IsSoulEntry) {
			IsSoulDrag = true;
		}
	}

	// ソウル枠から抜けた時
	public void SoulAreaExit() {
		if (IsSoulEntry) {
			IsSoulDrag = false;
			SoulPosReset();
		}
	}

	/// <summary>
	/// A press starts tracking and runs SoulDrag once immediately.
	/// </summary>
	public void SoulAreaDown() {
		IsSoulEntry = true;
		IsSoulDrag	= true;
		SoulDrag();
	}

	/// <summary>
	/// Release clears both flags and lowers all soul icons.
	/// </summary>
	public void SoulAreaUp() {
		SoulPosReset();
		IsSoulEntry = false;
		IsSoulDrag = false;
	}

	public void SoulAreaDrag(){
	}

	/// <summary>
	/// Flips between the system and game tabs in both layouts at once, showing the matching view
	/// and tag for each.
	/// </summary>
	public void OnTapTab() {
		WidthOption.IsSystem = !WidthOption.IsSystem;

		WidthOption.Tags[0].IsActive = WidthOption.IsSystem;
		WidthOption.Tags[1].IsActive = !WidthOption.IsSystem;

		WidthOption.SystemOptionView.SetActive(WidthOption.IsSystem);
		WidthOption.GameOptionView.SetActive(!WidthOption.IsSystem);

		HeightOption.IsSystem = !HeightOption.IsSystem;

		HeightOption.Tags[0].IsActive = HeightOption.IsSystem;
		HeightOption.Tags[1].IsActive = !HeightOption.IsSystem;

		HeightOption.SystemOptionView.SetActive(HeightOption.IsSystem);
		HeightOption.GameOptionView.SetActive(!HeightOption.IsSystem);
		OnTapButtonSE(Button_Yes_s);
	}

	/// <summary>
	/// Restores both the application (audio and power) settings and the game settings to their
	/// defaults.
	/// </summary>
	public void OnTapReset() {
		ResetApplicationSet();
		ResetGameSet();
		OnTapButtonSE(Button_Yes_m);
	}


	#endregion

	#region システム系

	/// <summary>
	/// Saves the lock flag together with the device orientation at the time of the tap, stored as
	/// an int.
	/// </summary>
	public void SetScreenLock(bool IsLock) {
		UserData.SaveOptionData.IsScreenLock = IsLock;
		UserData.SaveOptionData.DeviceOrientationMode = (int)Input.deviceOrientation;
		UserData.OptionDataSave();
		OnTapButtonSE(Button_Yes_s);
	}

	/// <summary>
	/// Saving is followed by a screen-mode reload so the HUD is rebuilt for the new handedness.
	/// </summary>
	public void SetHeightHandedness(bool isRight) {
		UserData.SaveOptionData.IsHeight = isRight;
		UserData.OptionDataSave();
		InGameHUD.ReloadCurrentScreenMode();
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetWidthHandedness(bool isRight) {
		UserData.SaveOptionData.IsWidth = isRight;
		UserData.OptionDataSave();
		InGameHUD.ReloadCurrentScreenMode();
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetLogView(bool isOn) {
		UserData.SaveOptionData.IsLog = isOn;
		UserData.OptionDataSave();
		// The combat log visibility follows the switch immediately.
		InGameHUD.LogObj.IsActive = isOn;
		OnTapButtonSE(Button_Yes_s);
	}

    /// <summary>
    /// UpdateLockedEnemy is called so the change applies to the current target without waiting.
    /// </summary>
    public void SetZakoTargetCamera(bool isOn)
    {
        UserData.SaveOptionData.IsZakoTargetCamera = isOn;
        FFOVirtualPad.UpdateLockedEnemy();
        UserData.OptionDataSave();
        OnTapButtonSE(Button_Yes_s);
    }

    public void SetBossTargetCamera(bool isOn)
    {
        UserData.SaveOptionData.IsBossTargetCamera = isOn;
        FFOVirtualPad.UpdateLockedEnemy();
        UserData.OptionDataSave();
        OnTapButtonSE(Button_Yes_s);
    }

    public void SetSkillCamera(bool isOn)
    {
        UserData.SaveOptionData.IsSkillCamera = isOn;
        UserData.OptionDataSave();
        OnTapButtonSE(Button_Yes_s);
    }

    public void SetAutoBossTarget(bool isOn) {
		UserData.SaveOptionData.IsAutoBossTarget = isOn;
		UserData.OptionDataSave();
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetAutoBegin(bool isOn) {
		UserData.SaveOptionData.IsAutoBegin = isOn;
		UserData.OptionDataSave();
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetAutoRotation(bool isOn) {
		UserData.SaveOptionData.IsAutoRotate = isOn;
		UserData.OptionDataSave();
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetAutoTarget(bool isOn) {
		UserData.SaveOptionData.IsAutoTarget = isOn;
		UserData.OptionDataSave();
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetMiniMap(bool isOn) {
		UserData.SaveOptionData.IsMiniMapRatateLock = isOn;
		UserData.OptionDataSave();
		OnTapButtonSE(Button_Yes_s);
	}

	/// <summary>
	/// Enables or disables both BGM sliders and tints their backgrounds white or 0.4 grey.
	/// Persisting is delegated to UserData.SetPlayBGM.
	/// </summary>
	public void SetPlayBGM(bool isOn) {
		WidthOptionButton.BGMVolumeSlider.interactable = isOn;
		HeightOptionButton.BGMVolumeSlider.interactable = isOn;
		if (isOn) {
			this.BGMSliderColorWidth.color = new Color(1f, 1f, 1f);
			this.BGMSliderColorHeight.color = new Color(1f,1f,1f);
		}
		else {
			this.BGMSliderColorWidth.color = new Color(0.4f,0.4f,0.4f);
			this.BGMSliderColorHeight.color = new Color(0.4f,0.4f,0.4f);
		}		
		UserData.SetPlayBGM(isOn);
		OnTapButtonSE(Button_Yes_s);
	}

	/// <summary>
	/// Applies the volume to the audio system, then stores and saves it. Unlike the toggles, it
	/// plays no button sound.
	/// </summary>
	public void SetVolumeBGM(float _volume) {
		FFOAudio.SetBGMVolume(_volume);
		UserData.SaveOptionData.VolumeBGM = _volume;
		UserData.OptionDataSave();
	}

	/// <summary>
	/// SE counterpart of SetPlayBGM: it sets both sliders' interactability and tint, then delegates
	/// to UserData.SetPlaySE.
	/// </summary>
	public void SetPlaySE(bool isOn) {
		WidthOptionButton.SEVolumeSlider.interactable = isOn;
		HeightOptionButton.SEVolumeSlider.interactable = isOn;
		if (isOn) {
			this.SESliderColorWidth.color = new Color(1f,1f,1f);
			this.SESliderColorHeight.color = new Color(1f, 1f, 1f);
		}
		else {
			this.SESliderColorWidth.color =new Color(0.4f,0.4f,0.4f);
			this.SESliderColorHeight.color=new Color(0.4f,0.4f,0.4f);
		}
		UserData.SetPlaySE(isOn);
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetVolumeSE(float _volume) {
		FFOAudio.SetSEVolume(_volume);
		UserData.SaveOptionData.VolumeSE = _volume;
		UserData.OptionDataSave();
	}

	/// <summary>
	/// Voice counterpart of SetPlayBGM: it sets both sliders' interactability and tint, then
	/// delegates to UserData.SetPlayVoice.
	/// </summary>
	public void SetPlayVoice(bool isOn) {
		WidthOptionButton.VoiceVolumeSlider.interactable = isOn;
		HeightOptionButton.VoiceVolumeSlider.interactable = isOn;
		if (isOn) {
			this.VoiceSliderColorWidth.color = new Color(1f,1f,1f);
			this.VoiceSliderColorHeight.color = new Color(1f,1f,1f);
		}
		else {
			this.VoiceSliderColorWidth.color = new Color(0.4f,0.4f,0.4f);
			this.VoiceSliderColorHeight.color = new Color(0.4f,0.4f,0.4f);
		}

		UserData.SetPlayVoice(isOn);
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetVolumeVoice(float _volume) {
		FFOAudio.SetVoiceVolume(_volume);
		UserData.SaveOptionData.VolumeVoice = _volume;
		UserData.OptionDataSave();
	}

	public void SetCameraReset(bool isOn) {
		UserData.SaveOptionData.IsCameraReset = isOn;
		UserData.OptionDataSave();
		OnTapButtonSE(Button_Yes_s);
	}

	public void SetAvoidanceSensitivity(float length) {
		UserData.SaveOptionData.AvoidanceSensitivity = length;
		UserData.OptionDataSave();
	}

	/// <summary>
	/// The incoming value is applied only when UserData.IsElectricityConsumptionLevel is false.
	/// </summary>
	public void SetElectricityConsumptionLevel(float length) {
		// When that flag is true, the sliders snap back to the saved level instead.
		if (UserData.IsElectricityConsumptionLevel) {
			WidthOptionButton.PowerSavingSlider.value = UserData.SaveOptionData.ElectricityConsumptionLevel;
			HeightOptionButton.PowerSavingSlider.value = UserData.SaveOptionData.ElectricityConsumptionLevel;
		}
		else {
			// Both sliders stay locked until UserData calls back after applying the new level.
			WidthOptionButton.PowerSavingSlider.interactable = false;
			HeightOptionButton.PowerSavingSlider.interactable = false;
			UserData.SetElectricityConsumptionLevel(length, () => {
				WidthOptionButton.PowerSavingSlider.interactable = true;
				HeightOptionButton.PowerSavingSlider.interactable = true;
			});
		}
	}

	/// <summary>
	/// Resets the game options, saves them, refreshes both layouts' controls, then rebuilds the HUD
	/// and log visibility to match.
	/// </summary>
	private void ResetGameSet() {
		UserData.ResetGameSet();
		UserData.OptionDataSave();

		WidthOptionButton.OptionSetData();
		HeightOptionButton.OptionSetData();

		InGameHUD.ReloadCurrentScreenMode();
		InGameHUD.LogObj.IsActive = UserData.SaveOptionData.IsLog;
	}

	/// <summary>
	/// After resetting, each audio and power setting is reapplied through its setter so the audio
	/// system, slider states and tints match the defaults. Each of these setters may save again.
	/// </summary>
	private void ResetApplicationSet() {
		UserData.ResetApplicationSet();
		UserData.OptionDataSave();

		SetPlayBGM(UserData.SaveOptionData.IsBGM);
		SetVolumeBGM(UserData.SaveOptionData.VolumeBGM);
		SetPlaySE(UserData.SaveOptionData.IsSE);
		SetVolumeSE(UserData.SaveOptionData.VolumeSE);
		SetPlayVoice(UserData.SaveOptionData.IsVoice);
		SetVolumeVoice(UserData.SaveOptionData.VolumeVoice);
		SetElectricityConsumptionLevel(UserData.SaveOptionData.ElectricityConsumptionLevel);
		
		// Runs last so the controls show the reset values.
		WidthOptionButton.OptionSetData();
		HeightOptionButton.OptionSetData();
	}

	#endregion

	#endregion

	#endregion
}
