/*
 * Shows one event area entry in the coop room's quest-change popup. Init keeps the entry hidden
 * until its campaign banner has loaded. The first tap fetches the area's quest list from the
 * server and builds up to three difficulty buttons. Each button is enabled from local master data
 * and the popup's open-condition table, and the Normal and Hard clear flags gate later
 * difficulties. Later taps only fold or unfold the entry, which resizes it and asks the popup to
 * re-sort. Selecting a difficulty goes through the popup's SetQuest, and DiselectQuests restores
 * the buttons that the availability flags allow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

public class MenuCoopRoomChangeQuestEvent : MonoBehaviour {
	/// <summary>
	/// Quests for each difficulty, taken from the first archetype of the fetched list; any of them
	/// stays null when the list has no quest with that difficulty string.
	/// </summary>
	private Quest NormalQuest;
	private Quest HardQuest;
	private Quest ExtraQuest;
	/// <summary>
	/// Whether each difficulty passed its open check in InitButton; DiselectQuests re-enables only
	/// the buttons whose flag is true.
	/// </summary>
	private bool IsNormal = false;
	private bool IsHard = false;
	private bool IsExtra = false;

	/// <summary>
	/// クエスト情報.
	/// </summary>
	public QuestListReturn	QuestList	{ get; private set; }

	/// <summary>
	/// エリア情報.
	/// </summary>
	public QuestAreaReturn.AreaList	AreaData	{ get; private set; }

	[ SerializeField ]
	private RawImage Banner;

	[ SerializeField ]
	private CommonButton NormalButton;

	[ SerializeField ]
	private Image NormalImage;
	[ SerializeField ]
	private Sprite NormalOn;
	[ SerializeField ]
	private Sprite NormalOff;
	
	[ SerializeField ]
	private CommonButton HardButton;

	[ SerializeField ]
	private Image HardImage;
	[ SerializeField ]
	private Sprite HardOn;
	[ SerializeField ]
	private Sprite HardOff;

	[ SerializeField ]
	private CommonButton ExtraButton;

	[ SerializeField ]
	private Image ExtraImage;
	[ SerializeField ]
	private Sprite ExtraOn;
	[ SerializeField ]
	private Sprite ExtraOff;

	/// <summary>
	/// Horizontal distance between button centres, used when CreateQuestsCR lays the buttons out in
	/// a row.
	/// </summary>
	[ SerializeField ]
	private float Space;

	[ SerializeField ]
	private MenuCoopRoomChangeQuestPopup CoopRoomChangeQuestPopup;

	[ SerializeField ]
	private GameObject ButtonObj;

	/// <summary>
	/// Heights that the IsOpen setter writes into RectTrans.sizeDelta.y.
	/// </summary>
	[ SerializeField ]
	private float OpenSize;

	[ SerializeField ]
	private float CloseSize;

	private bool _IsOpen = false;

	/// <summary>
	/// Setting this also resizes the entry and shows or hides ButtonObj, so RectTrans must already
	/// be cached before any assignment.
	/// </summary>
	private bool IsOpen {
		get {
			return _IsOpen;
		}
		set {
			_IsOpen = value;
			Vector2	size	= RectTrans.sizeDelta;
			size.y	= value ? OpenSize : CloseSize;
			RectTrans.sizeDelta	= size;
			ButtonObj.SetActive(value);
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
	/// <param name="_AreaData">エリア情報</param>
	public void Init(QuestAreaReturn.AreaList _AreaData) {
		// Cached first because the IsOpen setter reads RectTrans.
		RectTrans = this.GetComponent<RectTransform>();
		AreaData	= _AreaData;

		// The area lookup is only logged; a missing area does not stop initialisation.
		FFO_LocalMaster.areasArea	area			=	LocalMasterDataManager.GetAreas(AreaData.area_id);
		if ( area != null ) {
			//	エリア名
			Debug.Log(area.name);
		}

		// Hidden until the banner callback decides; if the banner loads as a null texture, the
		// entry stays hidden.
		gameObject.SetActive(false);

		/* バナー */
		Action	action				=	delegate
		{
			AssetBundleManager.LoadCampaignQuestBanner(_AreaData.area_id,
					(_ret) =>
					{
						Banner.texture = _ret;
						gameObject.SetActive(_ret != null);

						// Visibility has just changed, so the popup re-sorts its event entries.
						CoopRoomChangeQuestPopup.SortEventQuest();
					}
			);
		};

		action();
	}

	/// <summary>
	/// クエスト情報が無ければクエスト作成する。
	/// サーバー初回通信時にエリアのクエスト情報のほうを
	/// 作成しておきましょう。
	/// </summary>
	private void CreateQuests() {
		// Starts a fetch only while no list has been stored yet.
		if (QuestList == null)
			StartCoroutine(CreateQuestsCR());
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator	CreateQuestsCR() {
		// The request callback stores the result, and the loop below polls once per frame until
		// QuestList is non-null. A null result therefore keeps the coroutine waiting with the
		// loading animation still shown.
		LoadingAnimetion.Start(string.Empty, false);
		HttpLitJsonRequest.QuestList(AreaData.area_id, (QuestListReturn _ret) => {
			QuestList = _ret;
		});
		while(QuestList == null)
			yield return null;
		LoadingAnimetion.End();

		// district_idで分けられているので頭から取得
		// とりあえず0で。
		QuestListReturn.QuestArchetypes	quest	= QuestList.quest_archetypes[0];

		RectTrans = this.GetComponent<RectTransform>();

		// Array.Find returns the first quest whose difficulty string matches, or null if none
		// does.
		NormalQuest = Array.Find(quest.quests, (_ret) => {
			return _ret.difficulty == "NORMAL";
		});
		HardQuest = Array.Find(quest.quests, (_ret) => {
			return _ret.difficulty == "HARD";
		});
		ExtraQuest = Array.Find(quest.quests, (_ret) => {
			return _ret.difficulty == "EXTRA";
		});

		/* クエスト設定 */
		InitButton(NormalButton, MenuEnums.QUEST_DIFFICULTY.NORMAL);
		// All three Find calls run before any InitButton call because a difficulty's open check
		// can read NormalQuest or HardQuest.
		InitButton(HardButton, MenuEnums.QUEST_DIFFICULTY.HARD);
		InitButton(ExtraButton, MenuEnums.QUEST_DIFFICULTY.EXTRA);

		List<CommonButton>	list	= new List<CommonButton>();
		list.Add(NormalButton);
		list.Add(HardButton);
		list.Add(ExtraButton);
		// Centres the row on x = 0. With three buttons and Space 200, the start is -200, giving
		// positions -200, 0 and 200. Hidden buttons still take their slot.
		Vector2	pos	= new Vector2(-1 * (list.Count - 1) * 0.5f * Space, 0);
		
		foreach( CommonButton button in list) {
			RectTransform	trans	= button.GetComponent<RectTransform>();
			trans.anchoredPosition	= pos;
			pos.x	+= Space;
		}

		// _IsOpen is still false on this first load, so the toggle opens the entry.
		IsOpen = !IsOpen;

		UpdateSort();
	}

	/// <summary>
	/// ボタン設定
	/// </summary>
	/// <param name="_button"></param>
	/// <param name="_difficult"></param>
	/// <returns></returns>
	private bool InitButton(CommonButton _button, MenuEnums.QUEST_DIFFICULTY _difficult) {
		// Returns whether the button's GameObject is active. A difficulty with no server quest, or
		// with no local master entry, is hidden and returns false.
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

		// The open rules come from the popup table entry whose ID, as a string, equals the local
		// quest's play_conditions_mode.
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

		// Without an open rule for this difficulty, the button's IsActive and colour are left as
		// they were.
		if (openInfo != null) {
			bool	enableOpen	= false;
			// None opens on the Coop flag alone, while Normal and Hard also require that
			// difficulty's quest to be cleared. Any other state leaves the difficulty closed.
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

			// Records availability for DiselectQuests and greys out closed difficulties.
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
			// A closed button becomes non-interactive, but its GameObject stays active.
			_button.IsActive	= ( enableOpen && openInfo.Coop );
		}
		return _button.gameObject.activeSelf;
	}

	/// <summary>
	/// ソートのために更新しておく
	/// </summary>
	public void	UpdateSort() {
		CoopRoomChangeQuestPopup.SortEventQuest();
	}

	/// <summary>
	/// 選択状態を解除する。
	/// </summary>
	public void	DiselectQuests() {
		// Only available difficulties become tappable again, while all three sprites return to
		// Off.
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
	/// イベントをタップ
	/// </summary>
	public void	OnTapEvent() {
		// The first tap loads the list and opens the entry; later taps toggle it and re-sort.
		if (QuestList == null) {
			CreateQuests();
		} else {
			IsOpen = !IsOpen;
			UpdateSort();
		}
	}

	public void	OnTapSelectNormal() {
		// Passes 0 as the third SetQuest argument, whereas the map entry passes its user_map_id
		// there.
		if(CoopRoomChangeQuestPopup.SetQuest(NormalQuest.id, NormalQuest, 0) != false)
		{
			// The popup clears the selection before this button is marked, so the selected state
			// is the last write: the button is disabled and shows its On sprite.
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
