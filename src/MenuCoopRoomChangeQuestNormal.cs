/*
 * Shows one normal quest entry in the coop room's quest-change popup, built from a quest array
 * that Init splits into Normal, Hard and Extra by difficulty string. Init enables each difficulty
 * button from local master data and the popup's open-condition table, where the Normal and Hard
 * clear flags gate later difficulties. It also lays the buttons out in a centred row. Tapping the
 * entry shows or hides the difficulty row, resizes the entry and asks the parent area to re-sort.
 * Selecting a difficulty goes through the popup's SetQuest, and DiselectQuest restores the buttons
 * that the availability flags allow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

public class MenuCoopRoomChangeQuestNormal : MonoBehaviour
{
	private Quest NormalQuest;
	private Quest HardQuest;
	private Quest ExtraQuest;

	/* ButtonArue */
	[ SerializeField ]
	private CommonButton QuestButton;

	[ SerializeField ]
	private CommonButton NormalButton;

	[ SerializeField ]
	private Image NormalImage;
	[ SerializeField ]
	private Sprite NormalOn;
	[ SerializeField ]
	private Sprite	NormalOff;

	[ SerializeField ]
	private CommonButton HardButton;

	[ SerializeField ]
	private Image HardImage;
	[ SerializeField ]
	private Sprite	HardOn;
	[ SerializeField ]
	private Sprite HardOff;

	[ SerializeField ]
	private CommonButton ExtraButton;

	[ SerializeField ]
	private Image ExtraImage;
		[ SerializeField ]
		private Sprite	ExtraOn;
		[ SerializeField ]
	private Sprite ExtraOff;

	[ SerializeField ]
	private Text QuestName;

	[ SerializeField ]
	private GameObject SelectObj;
	[ SerializeField ]
	private GameObject Parent;

	/* パラメータ */
	[ SerializeField ]
	private float Space;

	/// <summary>
	/// クエスト変更ポップアップ
	/// </summary>
	[ SerializeField ]
	private MenuCoopRoomChangeQuestPopup CoopRoomChangeQuestPopup;
	/// <summary>
	/// Not serialized: Init sets it, so OnTapQuest relies on Init having run.
	/// </summary>
	private MenuCoopRoomChangeQuestArea CoopRoomQuestSelectArea;


	/* OpenSize */
	[ SerializeField ]
	private float OpenSize;

	[ SerializeField ]
	private float CloseSize;

	/// <summary>
	/// Availability recorded by InitButton; DiselectQuest re-enables only the difficulties whose
	/// flag is true.
	/// </summary>
	private bool IsNormal = false;
	private bool IsHard = false;
	private bool IsExtra = false;

	/// <summary>
	/// The open state is read from SelectObj, and the setter switches SelectObj and Parent
	/// together.
	/// </summary>
	public bool IsOpen {
		get {
			return SelectObj.activeSelf;
		}
		set {
			SelectObj.SetActive(value);
			Parent.SetActive(value);
		}
	}

	/// <summary>
	/// アタッチした自分のRectTransに
	/// キャッシュを持たせるようにしますので
	/// 適当なタイミングでGetComponentしてください。
	/// </summary>
	public RectTransform	RectTrans	{ get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_quests"></param>
	public bool Init(Quest[] _quests, MenuCoopRoomChangeQuestArea _parentArea) {
		RectTrans	= this.GetComponent<RectTransform>();
		CoopRoomQuestSelectArea = _parentArea;

		// Each Find returns the first quest with that difficulty string, or null. All three run
		// before InitButton because InitButton reads the Normal and Hard clear flags.
		NormalQuest = Array.Find(_quests, (_ret) => {
			return _ret.difficulty == "NORMAL";
		});
		HardQuest = Array.Find(_quests, (_ret) => {
			return _ret.difficulty == "HARD";
		});
		ExtraQuest = Array.Find(_quests, (_ret) => {
			return _ret.difficulty == "EXTRA";
		});

		/* クエスト設定 */
		InitButton(NormalButton, MenuEnums.QUEST_DIFFICULTY.NORMAL);
		InitButton(HardButton, MenuEnums.QUEST_DIFFICULTY.HARD);
		InitButton(ExtraButton, MenuEnums.QUEST_DIFFICULTY.EXTRA);

		List<CommonButton>	list	= new List<CommonButton>();
		list.Add(NormalButton);
		list.Add(HardButton);
		list.Add(ExtraButton);
		// Centres the row: with three buttons and Space 150, the positions are -150, 0 and 150.
		// Hidden buttons keep their slot.
		Vector2	pos	= new Vector2(-1 * (list.Count - 1) * 0.5f * Space, 0);
		
		foreach( CommonButton button in list) {
			RectTransform	trans	= button.GetComponent<RectTransform>();
			trans.anchoredPosition	= pos;
			pos.x	+= Space;
		}

		// Always returns true, whether or not any button was enabled.
		return true;
	}

	/// <summary>
	/// ボタン設定
	/// </summary>
	/// <param name="_button"></param>
	/// <param name="_difficult"></param>
	/// <returns></returns>
	private bool InitButton(CommonButton _button, MenuEnums.QUEST_DIFFICULTY _difficult) {
		// Returns whether the button's GameObject is active. A missing quest or a missing local
		// master entry hides the button and returns false.
		Quest	quest	= null;
		switch(_difficult) {
			case MenuEnums.QUEST_DIFFICULTY.NORMAL:
			{
				quest	= NormalQuest;
				break;
			}
			case MenuEnums.QUEST_DIFFICULTY.HARD:
			{
				quest	= HardQuest;
				break;
			}
			case MenuEnums.QUEST_DIFFICULTY.EXTRA:
			{
				quest	= ExtraQuest;
				break;
			}
		}

		/* Questがなかったら無効 */
		if ( quest == null ) {
			_button.gameObject.SetActive(false);
			return false;
		}
		FFO_LocalMaster.questsQuest	localQuest	= LocalMasterDataManager.GetQuest(quest.id);
		if ( localQuest == null ) {
			_button.gameObject.SetActive(false);
			return false;
		}
		// Each call that finds a local quest overwrites QuestName, so the last difficulty
		// processed supplies the name (Extra, if present).
		QuestName.text	= localQuest.name;

		// The rule row is the table entry whose ID, as a string, matches play_conditions_mode.
		MenuQuestOpenScritable.QuestInfo	info	= Array.Find(CoopRoomChangeQuestPopup.QuestOpenScritable.Data, (_r) => {
			return _r.ID.ToString() == localQuest.play_conditions_mode;
		});
		MenuQuestOpenScritable.OpenInfo	openInfo	= null;
		switch(_difficult) {
			case MenuEnums.QUEST_DIFFICULTY.NORMAL:
			{
				openInfo = info.Normal;
				break;
			}
			case MenuEnums.QUEST_DIFFICULTY.HARD:
			{
				openInfo = info.Hard;
				break;
			}
			case MenuEnums.QUEST_DIFFICULTY.EXTRA:
			{
				openInfo = info.Extra;
				break;
			}
		}

		// With no rule for this difficulty, IsActive and colour stay untouched.
		if(openInfo != null) {
			bool	enableOpen	= false;
			// None opens on Coop alone, while Normal or Hard also requires that quest to be
			// cleared. Any other state stays closed.
			switch(openInfo.Open) {
				case MenuQuestOpenScritable.OpenState.None:
				{
					enableOpen	= openInfo.Coop;
					break;
				}
				case MenuQuestOpenScritable.OpenState.Normal:
				{
					if (NormalQuest.is_cleared) {
						enableOpen	= openInfo.Coop;
					}
					break;
				}
				case MenuQuestOpenScritable.OpenState.Hard:
				{
					if (HardQuest.is_cleared) {
						enableOpen	= openInfo.Coop;
					}
					break;
				}
			}

			switch(_difficult) {
				case MenuEnums.QUEST_DIFFICULTY.NORMAL:
				{
					IsNormal	= enableOpen;
					if ( enableOpen == false ) {
						NormalImage.color	= Color.gray;
					}
					break;
				}
				case MenuEnums.QUEST_DIFFICULTY.HARD:
				{
					IsHard	= enableOpen;
					if ( enableOpen == false ) {
						HardImage.color	= Color.gray;
					}
					break;
				}
				case MenuEnums.QUEST_DIFFICULTY.EXTRA:
				{
					IsExtra	= enableOpen;
					if ( enableOpen == false ) {
						ExtraImage.color	= Color.gray;
					}
					break;
				}
			}
			// Closed difficulties become non-interactive but remain visible and greyed.
			_button.IsActive	= ( enableOpen && openInfo.Coop );
		}
		return _button.gameObject.activeSelf;
	}

	/// <summary>
	/// 選択状態を解除する。
	/// </summary>
	public void	DiselectQuest() {
		// Resets all three sprites to Off and re-enables only the available buttons.
		if ( IsNormal != false ) {
			NormalButton.IsActive	= true;
		}
		NormalImage.sprite	= NormalOff;
		if ( IsHard != false ) {
			HardButton.IsActive	= true;
		}
		HardImage.sprite	= HardOff;
		if ( IsExtra != false ) {
			ExtraButton.IsActive	= true;
		}
		ExtraImage.sprite	= ExtraOff;
	}

	/// <summary>
	/// タップ
	/// </summary>
	public void	OnTapQuest() {
		// Toggles the row first so that the size chosen below matches the new state.
		IsOpen	= !IsOpen;

		Vector2	size	= RectTrans.sizeDelta;
		
		size.y	= 150;
		if (IsOpen) {
			size.y	= OpenSize;
		} else {
			size.y	= CloseSize;
		}
		RectTrans.sizeDelta	= size;
		// The size has changed, so the parent area re-sorts its entries.
		CoopRoomQuestSelectArea.UpdateSort();
	}

	public void	OnTapSelectNormal() {
		// Passes 0 as the third argument, unlike the map entry. On success the popup clears the
		// selection first, and then this button is disabled and set to its On sprite.
		if(CoopRoomChangeQuestPopup.SetQuest(NormalQuest.id, NormalQuest, 0) != false)
		{
			CoopRoomChangeQuestPopup.DiselectQuests();
			
			NormalButton.IsActive	= false;
			NormalImage.sprite	= NormalOn;
		}
	}

	public void	OnTapSelectHard() {
		if(CoopRoomChangeQuestPopup.SetQuest(HardQuest.id, HardQuest, 0) != false)
		{
			CoopRoomChangeQuestPopup.DiselectQuests();

			HardButton.IsActive	= false;
			HardImage.sprite	= HardOn;
		}
	}

	public void	OnTapSelectExtra() {
		if(CoopRoomChangeQuestPopup.SetQuest(ExtraQuest.id, ExtraQuest, 0) != false)
		{
			CoopRoomChangeQuestPopup.DiselectQuests();

			ExtraButton.IsActive	= false;
			ExtraImage.sprite	= ExtraOn;
		}
	}
}
