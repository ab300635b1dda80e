/*
 * Shows the details of one selected quest in the menu: its lock conditions, missions, enemy races,
 * boss, drop items, description text and drama buttons. SetQuestDetail is the entry point. It
 * stores the quest, marks every section as stale, works out the drama lock and the unlock
 * conditions, then calls ShowChangeDetail. ShowChangeDetail activates only the section chosen by
 * _ViewList[ViewNo] and fills each section the first time it is shown for that quest.
 * OnTapChangeDetail cycles ViewNo, and the tap handlers read SelectQuest and the drop slots that
 * the last refresh filled.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using FFOAPI;

public class QuestDetail : MonoBehaviour
{
    /// <summary>
    /// Rows are matched to a quest by comparing each row's ID, as a string, with the quest's
    /// play_conditions_mode; each row holds separate open settings for NORMAL, HARD and EXTRA.
    /// </summary>
    [SerializeField]
    private MenuQuestOpenScritable QuestOpenScritable;

    /// <summary>
    /// 開放前表示のオブジェクト
    /// </summary>
    [SerializeField]
    GameObject UnRock;

    /// <summary>
    /// 開放条件
    /// </summary>
    [SerializeField]
    RockView Rock;

    /// <summary>
    /// Holds a fixed set of condition slots that are filled in call order; ConditionNo is the index
    /// of the next free slot.
    /// </summary>
    [Serializable]
    public class
        RockView
    {
        /// <summary>
        /// 開放条件テキスト
        /// </summary>
        [SerializeField]
        RockCondition[] ConditionsTextList;

        /// <summary>
        /// 有効オブジェクト
        /// </summary>
        [SerializeField]
        GameObject ParentObj;

        /// <summary>
        /// 現在見てる条件
        /// </summary>
        int ConditionNo = 0;


        /// <summary>
        /// 表示フラグ
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Reads false when ParentObj is unassigned, so in that case IsRock stays false and
                // the lock block in SetQuestDetail never disables the buttons.
                return ParentObj != null ? ParentObj.activeSelf : false;
            }
            set
            {
                if (ParentObj != null)
                {
                    ParentObj.SetActive(value);
                }
            }
        }

        /// <summary>
        /// クリア
        /// </summary>
        public void Clear()
        {
            // Must run before a quest's Set calls. Otherwise ConditionNo keeps counting from the
            // previous quest, and the slots run out.
            foreach (RockCondition e in ConditionsTextList)
            {
                e.IsActive = false;
            }
            ConditionNo = 0;
            // Starts hidden so that only an unmet condition of the current quest can show the
            // panel again.
            IsActive = false;
        }

        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_isClear"></param>
        public void Set(string _text, bool _isClear)
        {
            // A condition past the last slot is ignored entirely, so it neither shows text nor
            // turns the panel on.
            if (ConditionNo >= ConditionsTextList.Length)
            {
                return;
            }
            RockCondition Condition = ConditionsTextList[ConditionNo];
            Condition.Text.text = _text;
            Condition.IsRock = !_isClear;
            Condition.IsActive = true;

            // A met condition still takes a slot and is shown with its check mark, but only an
            // unmet one turns the panel on. For example, with NORMAL cleared and rank unmet, slot
            // 0 shows a check, slot 1 shows the lock, and the panel is active.
            ConditionNo++;
            if (!_isClear)
            {
                IsActive = true;
            }
        }


        [Serializable]
        public class RockCondition
        {

            /// <summary>
            /// テキスト
            /// </summary>
            public UnityEngine.UI.Text Text;

            /// <summary>
            /// チェックオブジェクト
            /// </summary>
            [SerializeField]
            GameObject Check;

            /// <summary>
            /// 未解放オブジェクト
            /// </summary>
            [SerializeField]
            GameObject Rock;

            [SerializeField]
            GameObject Parent;


            /// <summary>
            /// 解放フラグ未設定
            /// </summary>
            public bool IsRock
            {
                set
                {
                    // Exactly one of the lock marker and the check marker is visible for a shown
                    // condition.
                    Rock.SetActive(value);
                    Check.SetActive(!value);
                }
            }


            /// <summary>
            /// 活性不活性
            /// </summary>
            public bool IsActive
            {
                set
                {
                    Parent.SetActive(value);
                }
            }
        }
    }


    /// <summary>
    /// ランク開放フラグ
    /// </summary>
    bool _IsRankRock = false;

    /// <summary>
    /// ミッション更新フラグ
    /// </summary>
    bool MissionFlg = false;

    /// <summary>
    /// 敵更新フラグ
    /// </summary>
    bool EnemyFlg = false;

    /// <summary>
    /// ボス更新フラグ
    /// </summary>
    bool BossFlg = false;

    /// <summary>
    /// クエスト詳細更新フラグ
    /// </summary>
    bool DetailFlg = false;

    /// <summary>
    /// ドロップアイテム更新フラグ
    /// </summary>
    bool DropItemFlg = false;

    /// <summary>
    /// 選択クエスト
    /// </summary>
    Quest SelectQuest;

    [Serializable]
	public class
		MissionData
	{
		/// <summary>
		/// One entry in the fixed mission summary row; ClearIcon is shown when that mission is
		/// cleared.
		/// </summary>
		public GameObject		Obj;
		public GameObject		ClearIcon;
	};

	[SerializeField]
	GameObject					MissionView;

	[SerializeField]
	MissionData[]				CompleteMission;

	[SerializeField]
	MenuQuestMissionItem		CompleteMissionItem;

	[SerializeField]
	GameObject					BaseMissin;

	[SerializeField]
	UnityEngine.UI.ScrollRect	MissionScrollRrct;

	[SerializeField]
	SortList					MissionSortList;

	/// <summary>
	/// Rows instantiated from BaseMissin for the current quest; SetMission destroys them before
	/// building the next set. CompleteMissionItem is reused and is never added here.
	/// </summary>
	List<MenuQuestMissionItem> MissionList = new List<MenuQuestMissionItem>();

	[Serializable]
	public class
		EnemyIconData
	{
		public GameObject		Obj;
		public UnityEngine.UI.Image Back;
		public UnityEngine.UI.Image	EnemyIcon;
	};

	/// <summary>
	/// Maps an enemy race string to the key passed to MenuIconManager.GetEnemyRaceIcon; the same
	/// table serves the boss and the enemy list.
	/// </summary>
	private readonly static Dictionary<string, int> EnemyId
		= new Dictionary<string, int>() { { "GHOST",	5 },
										    { "SPIRIT",		2 },
											{ "OGRE",		1 },
											{ "BEAST",		6 },
											{ "DRAGON",		7 },
											{ "MATERIAL",	4 },
											{ "AMORPH",		3 },
											{ "AVATAR",		8 }};
	[SerializeField]
	EnemyIconData[]				EnemyIcon;

	[Serializable]
	public class
		BossInformationView
	{
		[SerializeField]
		UnityEngine.UI.Text BossTypeName;

		[SerializeField]
		UnityEngine.UI.Text Name;

		[SerializeField]
		UnityEngine.UI.Image ElementIcon;

		[SerializeField]
		UnityEngine.UI.Image TrideIcon;


		/// <summary>
		/// Fills the boss panel from the first entry of the boss list only. It returns true only
		/// when that enemy's is_boss is nonzero, and the caller uses that result to show or hide
		/// BossDropItemView.
		/// </summary>
		public bool SetBoss(FFO_LocalMaster.questsQuestQuest_boss[] _enemyId)
		{
			// An empty boss list returns false and leaves the previous boss's texts and icons as
			// they are, inside BossDrop, which the caller then hides.
			if (_enemyId.Length <= 0)
			{
				Debug.Log("ボスが設定されていません");
				return false;
			}

			FFO_LocalMaster.enemiesEnemy LocalEnemy = LocalMasterDataManager.GetEnemy(_enemyId[0].enemy_id);
			FFO_LocalMaster.enemy_archetypesEnemy_archetype EnemyType = LocalMasterDataManager.GetEbemyArchetype(LocalEnemy.enemy_archetype_id);

			if(BossTypeName != null)
			{
				// is_boss 0 gets the "wrd_w_Boss" label; any other value gets "wrd_w_Gods".
				if(LocalEnemy.is_boss == 0)
				{
					BossTypeName.text = TextManager.GetOutGameTextByLabel("wrd_w_Boss");
				}
				else
				{
					BossTypeName.text = TextManager.GetOutGameTextByLabel("wrd_w_Gods");
				}
			}	

			Name.text = EnemyType.name;
	
			ElementIcon.sprite = SkillIconManager.GetElementIcon(LocalEnemy.attribute);

			// 敵種別
			int	key = -1;
			// On a miss, TryGetValue writes 0 into key, so an unmapped race asks the icon manager
			// for key 0. The log lines only report the race.
			if (!EnemyId.TryGetValue(LocalEnemy.race, out key))
			{
				Debug.Log(LocalEnemy.race);
			}
			else
			{
				Debug.Log(LocalEnemy.race + ":" + key);
			}

			TrideIcon.sprite = MenuIconManager.GetEnemyRaceIcon(key);

			return LocalEnemy.is_boss != 0;
		}
	}

	[SerializeField]
	GameObject					EnemyView;

	[SerializeField]
	BossInformationView			BossInfoView;

	[SerializeField]
	GameObject					DropItemView;

	[SerializeField]
	GameObject					BossDropItemView;

	[SerializeField]
	UnityEngine.UI.Text			BossDropItemText;

	[Serializable]
	public class
		DropItemData
	{
		public GameObject		Obj;
		public GameObject		IconView;
		public UnityEngine.UI.Image	Image;
		public UnityEngine.UI.RawImage RawImage;

		/// <summary>
		/// Id and CallBack are read by OnTapItem when the slot's IconView is tapped; menuObject is
		/// the generated equipment icon, destroyed when the slot is refilled.
		/// </summary>
		public int Id { get; set; }

		public CommonMenuBase	menuObject { get; set; }
		public Action<int>		CallBack { get; set; }
	}

	[SerializeField]
	DropItemData[]				DropItemIcon;

	[SerializeField]
	DropItemData[]				DropPartsItemIcon;

	/// <summary>
	/// クエスト詳細
	/// </summary>
	[SerializeField]
	GameObject					DetailView;

	/// <summary>
	/// クエスト詳細文章
	/// </summary>
	[SerializeField]
	UnityEngine.UI.Text			DetailText;

	/// <summary>
	/// プロローグドラマロック表示
	/// </summary>
	[SerializeField]
	GameObject					ProlougeDramaLock;

	/// <summary>
	/// エピローグドラマロック表示
	/// </summary>
	[SerializeField]
	GameObject					EpilogueDramaLock;

	/// <summary>
	/// プロローグドラマ再生ボタン
	/// </summary>
	[SerializeField]
	CommonButton				ProlougeDramaButton;

	/// <summary>
	/// エピローグドラマ再生ボタン
	/// </summary>
	[SerializeField]
	CommonButton				EpilougeDramaButton;

	/// <summary>
	/// ドラマ再生親オブジェクト
	/// </summary>
	[SerializeField]
	GameObject					DramaParentObj;

	/// <summary>
	/// 表示モード
	/// </summary>
	public enum
	DetailMode
	{
		/// <summary>
		/// The order of _ViewList, not of this enum, sets the order in which OnTapChangeDetail
		/// cycles views. SelectView and ShowChangeDetail index it with ViewNo, so it must not be
		/// empty.
		/// </summary>
		Mission,
		DropItem,
		Enemy,
		Detail,
	};

	/// <summary>
	/// 表示可能モードリスト
	/// </summary>
	[SerializeField]
	DetailMode[] _ViewList;

	/// <summary>
	/// 選択モード
	/// </summary>
	public DetailMode SelectView
	{
		get
		{
			return _ViewList[ViewNo];
		}
	}

	/// <summary>
	/// 表示番号
	/// </summary>
	int ViewNo;


	bool _IsRock = false;
	/// <summary>
	/// UnRock and the condition panel are always set to opposite states.
	/// </summary>
	public bool IsRock
	{
		get
		{
			return _IsRock;
		}
		set
		{
			UnRock.SetActive(!value);
			Rock.IsActive = value;
			_IsRock = value;
		}
	}

	[SerializeField]
	CommonButton _SingleButton;

	[SerializeField]
	CommonButton _CoopButton;

	public CommonButton SingleButton
	{
		get
		{
			return _SingleButton;
		}
	}

	public CommonButton CoopButton
	{
		get
		{
			return _CoopButton;
		}
	}

	private bool isInitialized;

	/// <summary>
	/// Sets the localized label of the child path BossRewardName/Text under BossDropItemView once,
	/// then marks the component initialized.
	/// </summary>
	IEnumerator Start ()
	{
		isInitialized = false;
		GameObject tmpObject = BossDropItemView.transform.FindChild("BossRewardName").gameObject;

		if (tmpObject != null)
		{
			GameObject nameObject = tmpObject.transform.FindChild("Text").gameObject;
			if (nameObject != null)
			{
				UnityEngine.UI.Text nameText = nameObject.GetComponent<UnityEngine.UI.Text>();
				if(nameText != null)
				{
					nameText.text = TextManager.GetOutGameTextByLabel("txt_m_GodSlayerReward");
				}
			}
		}

		isInitialized = true;
		yield break;
	}

    // Update is called once per frame
    void Update()
    {
        if(!isInitialized)
        {

            return;
        }
    }

	void OnDestroy()
    {
    }

	/// <summary>
	/// _quest must not be null. _normalQuest is dereferenced when the open state is Normal, and
	/// _hardQuest when it is Hard. The steps run in this order: drama, condition clear, open
	/// conditions, rank condition, lock state, and then the visible section.
	/// </summary>
	public void
    SetQuestDetail(
        Quest _quest,
        Quest _normalQuest,
        Quest _hardQuest,
        Quest _extraQuest
    )
    {
        SelectQuest = _quest;

		FFO_LocalMaster.questsQuest LocalQuest = LocalMasterDataManager.GetQuest(_quest.id);

		// Every section is marked stale here but is built lazily, so only the section currently
		// selected is filled now.
		MissionFlg		= true;
		EnemyFlg		= true;
		BossFlg			= true;
		DetailFlg		= true;
		DropItemFlg		= true;

		// Dramas unlock when any present difficulty of the quest is cleared. A null variant is
		// skipped, and the checks stop once one is cleared. For example, with normal uncleared and
		// hard cleared, isLock becomes false.
		bool isLock = true;
		if (_normalQuest != null
		 && isLock)
		{
			isLock = !_normalQuest.is_cleared;
		}
		if (_hardQuest != null
		 && isLock)
		{
			isLock = !_hardQuest.is_cleared;
		}
		if (_extraQuest != null
		 && isLock)
		{
			isLock = !_extraQuest.is_cleared;
		}

		SetDrama(_quest, LocalQuest, isLock);

		Rock.Clear();
		MenuQuestOpenScritable.OpenInfo Open = null;

        Debug.Log(LocalQuest.play_conditions_mode);
		// If no row matches, or the difficulty is not NORMAL, HARD or EXTRA, Open stays null. Both
		// buttons are then shown at the default spread positions.
		MenuQuestOpenScritable.QuestInfo info = Array.Find(
		QuestOpenScritable.Data,
		_r => _r.ID.ToString() == LocalQuest.play_conditions_mode);
		if (info != null)
		{
			switch (_quest.difficulty)
			{
			case "NORMAL":	Open = info.Normal;		break;
			case "HARD":	Open = info.Hard;		break;
			case "EXTRA":	Open = info.Extra;		break;
			}
		}

		if (SingleButton != null
		 && CoopButton != null)
		{
			if (Open != null)
			{
				Debug.Log(Open.Single + ":" + Open.Coop);
				// Normal and Hard add an unlock condition and enable the buttons only when that
				// difficulty is cleared. Any other state enables both.
				switch (Open.Open)
				{
				case MenuQuestOpenScritable.OpenState.Normal:
					Rock.Set (TextManager.GetOutGameTextByLabel("txt_w_NORMALClear"), _normalQuest.is_cleared);
					SingleButton.IsActive	= _normalQuest.is_cleared;
					CoopButton.IsActive		= _normalQuest.is_cleared;
					break;
				case MenuQuestOpenScritable.OpenState.Hard:
					Rock.Set (TextManager.GetOutGameTextByLabel("txt_w_HARDClear"), _hardQuest.is_cleared);
					SingleButton.IsActive	= _hardQuest.is_cleared;
					CoopButton.IsActive		= _hardQuest.is_cleared;
					break;
				default:
					SingleButton.IsActive	= true;
					CoopButton.IsActive		= true;
					break;
				}

				SingleButton.gameObject.SetActive	(Open.Single);
				CoopButton.gameObject.SetActive		(Open.Coop);

				// When both buttons are visible they sit at x = 194 and -194. When only one is
				// visible, both are moved to x = 0, centering the shown one.
				if (Open.Single && Open.Coop)
				{
					QuestSetButton(194.0f, -194.0f);
				}
				else if(Open.Single || Open.Coop)
				{
					QuestSetButton(0.0f, 0.0f);
				}
				else
				{
					QuestSetButton(194.0f, -194.0f);
				}	
			}
			else
			{
				SingleButton.gameObject.SetActive	(true);
				CoopButton.gameObject.SetActive		(true);
				QuestSetButton(194.0f, -194.0f);
			}

			// A positive rank adds a condition that is met when the required rank is no higher
			// than the header rank. For example, with a required rank of 20 and a player at 15,
			// the condition is unmet and the panel shows.
			if (LocalQuest.rank > 0)
			{
				string text = TextManager.GetOutGameTextByLabel("txt_w_OverRank");
				text = TextManager.InsertValue(text, LocalQuest.rank.ToString());
				Rock.Set(text, LocalQuest.rank <= MainMenu.Header.rank);
			}

			// Read only after every Set call, because any unmet condition activates the panel; a
			// locked quest then disables both buttons whatever the open state set.
			IsRock = Rock.IsActive;
			if (Rock.IsActive)
			{
				SingleButton.IsActive	= false;
				CoopButton.IsActive		= false;
			}
		}

		ShowChangeDetail();

	}

	/// <summary>
	/// Only the x coordinate changes; y and z of each button keep their scene values.
	/// </summary>
	void
	QuestSetButton(float _single, float _coop)
	{
		{
			Vector3 v = SingleButton.transform.localPosition;
			v.x = _single;
			SingleButton.transform.localPosition = v;
		}
		{
			Vector3 v = CoopButton.transform.localPosition;
			v.x = _coop;
			CoopButton.transform.localPosition = v;
		}
	} 

	/// <summary>
	/// 詳細情報の変更
	/// </summary>
	void
	ShowChangeDetail()
	{
		// The boss panel is refreshed once per quest whatever view is selected. Each view object
		// is toggled on every call, but its contents are built only while its flag is set.
		DetailMode			SelectDetail	= _ViewList[ViewNo];
		FFO_LocalMaster.questsQuest	LocalQuest		= LocalMasterDataManager.GetQuest(SelectQuest.id);

		if(BossFlg)
		{
			BossFlg = false;
			BossDropItemView.SetActive(BossInfoView.SetBoss(LocalQuest.quest_bosses)); 
		}

		if (MissionView != null)
		{
			MissionView.SetActive(SelectDetail == DetailMode.Mission);
		}
		if (SelectDetail == DetailMode.Mission
		 && MissionFlg)
		{
			MissionFlg = false;
			SetMission(SelectQuest, LocalQuest);
		}

		if (EnemyView != null)
		{
			EnemyView.SetActive(SelectDetail == DetailMode.Enemy);
		}
		if (SelectDetail == DetailMode.Enemy
		 && EnemyFlg)
		{
			EnemyFlg = false;
			SetEnemy(SelectQuest, LocalQuest);
		}


		if (DropItemView != null)
		{
			DropItemView.SetActive(SelectDetail == DetailMode.DropItem);
		}
		if (SelectDetail == DetailMode.DropItem
		 && DropItemFlg)
		{
			DropItemFlg = false;
			// Regular drops and parts use separate slot arrays and are filled independently.
			SetDropItem		(DropItemIcon,			SelectQuest, LocalQuest.items.drops);
			SetDropItem		(DropPartsItemIcon,		SelectQuest, LocalQuest.items.parts);
			QuestItemAPI();
		}

		if (DetailView != null)
		{
			DetailView.SetActive(SelectDetail == DetailMode.Detail);
		}
		if (SelectDetail == DetailMode.Detail
		 && DetailFlg)
		{
			DetailFlg = false;
			SetDetail(LocalQuest);
		}
	}

	// ミッション関係
	void
	SetMission(Quest _Quest, FFO_LocalMaster.questsQuest _localMaster)
	{
		int ConditionIndex = 0;

		// Each row is deactivated before Destroy so that it disappears at once, since Unity
		// destroys objects at the end of the frame.
		for (int i = 0; i < MissionList.Count; ++i)
		{
			MissionList[i].gameObject.SetActive (false);
			Destroy (MissionList[i].gameObject);
		}

		MissionList.Clear();

		foreach (QuestMission data in _Quest.missions)
		{
			MenuQuestMissionItem	item	= null;
			bool isComplete = false;

			// An "ALL" mission goes to the fixed CompleteMissionItem and takes no summary slot.
			// Every other mission gets a new row under the scroll content and the next summary
			// slot. For example, with missions A, ALL and B, A uses slot 0 and B uses slot 1.
			if (data.type == "ALL")
			{
				isComplete	= true;
				item		= CompleteMissionItem;
			}
			else
			{
				GameObject missiObj = FFO.Instantiate(BaseMissin);
		    	Transform trans = missiObj.transform;
		    	trans.SetParent(MissionScrollRrct.content, false);
			    trans.localPosition = Vector3.zero;
			    trans.localRotation = Quaternion.identity;
			    trans.localScale = Vector3.one;

				item = missiObj.GetComponent<MenuQuestMissionItem>();
			}
			item.Init(data);

			if (isComplete == false)
			{
				MissionList.Add(item);

				if (ConditionIndex < CompleteMission.Length)
				{
					CompleteMission[ConditionIndex].ClearIcon.SetActive(data.is_cleared);
					CompleteMission[ConditionIndex].Obj.SetActive(true);
				}
				ConditionIndex++;
			}
		}
		// The scroll size and layout are updated once, after all rows exist.
		MissionSortList.UpdateScrollSize();
		MissionSortList.Reposition();

		// Hides the summary slots that no mission used.
		for (; ConditionIndex < CompleteMission.Length; ConditionIndex++)
		{
			CompleteMission[ConditionIndex].Obj.SetActive(false);
		}
	}

	void
	SetEnemy(Quest _Quest, FFO_LocalMaster.questsQuest _localMaster)
	{
		int	index = 0;
		// Only non-boss races fill icon slots, in list order. Once the slots run out, the
		// remaining races are logged but skipped, and any unused slots are hidden afterwards.
		foreach(FFO_LocalMaster.race race in _localMaster.races)
		{
			int	key = -1;
			if (!EnemyId.TryGetValue(race.race1, out key))
			{
				Debug.Log(race.race1);
			}
			else
			{
				Debug.Log(race.race1 + ":" + key);
			}

			if(0 == race.is_boss)
			{
				if (EnemyIcon.Length <= index)
				{
					continue;
				}

				EnemyIcon[index].EnemyIcon.sprite = MenuIconManager.GetEnemyRaceIcon(key);
				EnemyIcon[index].Obj.SetActive(true);
				++index;
			}
				
		}
		{
			for(; index < EnemyIcon.Length; index++)
			{
				EnemyIcon[index].Obj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// ドロップアイテム
	/// </summary>
	/// <param name="_dropItems"></param>
	/// <param name="_Quest"></param>
	/// <param name="_Items"></param>
	void
	SetDropItem(DropItemData[] _dropItems, Quest _Quest, FFO_LocalMaster.item[] _Items)
	{
		int DropIndex = 0;
		// Fills one slot per item in order; items past the last slot are dropped by the break.
		foreach (FFO_LocalMaster.item drop in _Items)
		{
			if(_dropItems.Length <= DropIndex)
			{
				break;
			}
			DropItemData dropItem = _dropItems[DropIndex];

			dropItem.Id = (int)drop.item_id;

			if (dropItem.menuObject != null)
			{
				// A reused slot first destroys the icon generated for the previous quest.
				Destroy(dropItem.menuObject.gameObject);
			}
			dropItem.Obj.SetActive(true);
			dropItem.RawImage.gameObject.SetActive(false);
			dropItem.Image.gameObject.SetActive(false);
			dropItem.IconView.gameObject.SetActive(false);

			// The three equipment kinds build an icon under the slot and keep it in menuObject.
			// MAP shows the raw image and tap area and loads the texture asynchronously. Any other
			// kind logs a warning and leaves the slot active but empty.
			switch (drop.kind) {
			case "WEAPON":
					{
						CommonMenuWeapon Weapon = CommonMenuWeapon.CreateByWeaponID (dropItem.Obj.transform, drop.item_id, CommonMenuBase.IconSize.Small);

						Weapon.SetMainMenuDetail (drop.item_id, null);

						dropItem.menuObject = Weapon;
					}
					break;
			case "ARMOR":
					{
						CommonMenuArmor Armor = CommonMenuArmor.CreateByArmorID(dropItem.Obj.transform, drop.item_id, CommonMenuBase.IconSize.Small);

						Armor.SetMainMenuDetail (drop.item_id, null);

						dropItem.menuObject = Armor;
					}
					break;
			case "ACCESSORY":
					{
						CommonMenuAccessory Accessory = CommonMenuAccessory.CreateByAccessoryID(dropItem.Obj.transform, drop.item_id, CommonMenuBase.IconSize.Small);

						Accessory.SetMainMenuDetail (drop.item_id, null);

						dropItem.menuObject = Accessory;
					}
					break;
			case "MAP":
					{
						dropItem.RawImage.gameObject.SetActive(true);
						dropItem.IconView.gameObject.SetActive(true);
						// Only MAP slots get a callback here, which is what OnTapItem invokes.
						dropItem.CallBack = OnTapDetailMap;

						// The image stays disabled until the new texture arrives, so no earlier
						// texture is shown in the meantime.
						dropItem.RawImage.enabled = false;
						FFO_LocalMaster.mapsMap	LocalMap = LocalMasterDataManager.GetMap(drop.item_id);
						if (LocalMap != null)
						{
							AssetBundleManager.LoadMapQuestIcon(LocalMap.image_name,
							(Texture2D _ret) =>
							{
								// The load completes later, so the slot and its image are checked
								// again before use.
								if (dropItem != null && dropItem.RawImage != null)
								{
										dropItem.RawImage.texture = _ret;
										dropItem.RawImage.enabled = true;
								}
							});
						}

					}
					break;
			default:
					{
						Debug.LogWarning(drop.kind + "は無効な装備カテゴリです　WEAPON ARMOR ACCESSORY以外になっています");
					}
					break;
			}




			++DropIndex;
		}

		{
			// Hides the slots that no item used.
			for(; DropIndex < _dropItems.Length; ++DropIndex)
			{
				_dropItems[DropIndex].Obj.				SetActive(false);
				_dropItems[DropIndex].IconView.		SetActive(false);
			}
		}
	}

	/// <summary>
	/// 詳細
	/// </summary>
	/// <param name="_localMaster"></param>
	void
	SetDetail(FFO_LocalMaster.questsQuest _localMaster)
	{
		// The description holds literal backslash-n sequences, which are turned into real line
		// breaks here.
		DetailText.text = _localMaster.description.Replace("\\n", "\n");
	}

	/// <summary>
	/// ドラマ
	/// </summary>
	/// <param name="_quest"></param>
	void
	SetDrama(Quest _quest, FFO_LocalMaster.questsQuest _LocalQuest, bool _isLock)
	{
		// Without a parent object the drama buttons are left exactly as they were.
		if (DramaParentObj == null)
		{
			return;
		}

		bool Pro = false;
		bool Epi = false;

		string file = _LocalQuest.prologue_drama_id;
		// A drama counts as present only when its id is non-empty and not "0". A present drama is
		// shown either interactive or behind its lock overlay, depending on _isLock.
		if (!string.IsNullOrEmpty(file) && file != "0")
		{
			Pro	= true;
		}

		if (Pro)
		{
			ProlougeDramaLock.SetActive(_isLock);
			ProlougeDramaButton.IsActive = !_isLock;
			ProlougeDramaButton.gameObject.SetActive(true);
		}
		else
		{
			ProlougeDramaLock.SetActive(false);
			ProlougeDramaButton.IsActive = false;
			ProlougeDramaButton.gameObject.SetActive(false);
		}

		file = _LocalQuest.epilogue_drama_id;
		if (!string.IsNullOrEmpty(file) && file != "0")
		{
			Epi	= true;
		}

		if (Epi)
		{
			EpilogueDramaLock.SetActive(_isLock);
			EpilougeDramaButton.IsActive = !_isLock;
			EpilougeDramaButton.gameObject.SetActive(true);
		}
		else
		{
			EpilogueDramaLock.SetActive(false);
			EpilougeDramaButton.IsActive = false;
			EpilougeDramaButton.gameObject.SetActive(false);
		}

		Debug.Log(_LocalQuest.prologue_drama_id + ":" + _LocalQuest.epilogue_drama_id);
		// The drama area is shown when at least one drama is present.
		DramaParentObj.SetActive(Pro || Epi);
	}

	void
	SetSprite(UnityEngine.UI.RawImage _icon, string _image_path)
	{
		// Assigns the texture in the load callback, so the image changes only when loading
		// finishes.
		AssetBundleManager.LoadThumbnail(_image_path, delegate(Texture2D t)
		{
			_icon.texture = t;
		});
	}


	/// <summary>
	/// クエスト情報
	/// </summary>
	void
	QuestItemAPI()
	{
		if (IsRock)
		{
			return;
		}
	}
	#region
	public void
	OnTapChangeDetail()
	{
		// Wraps around the list. For example, with three modes, a tap at ViewNo 2 returns to 0.
		ViewNo++;
		if (ViewNo >= _ViewList.Length)
		{
			ViewNo = 0;
		}
		ShowChangeDetail();
	}

	public void
	OnTapDramaPro()
	{
		FFO_LocalMaster.questsQuest LocalQuest = LocalMasterDataManager.GetQuest(SelectQuest.id);
		GotoDrama(LocalQuest.prologue_drama_id);
	}

	public void
	OnTapDramaEpi()
	{
		FFO_LocalMaster.questsQuest LocalQuest = LocalMasterDataManager.GetQuest(SelectQuest.id);
		GotoDrama(LocalQuest.epilogue_drama_id);
	}

	void
	GotoDrama(string _drama)
	{
		// ScreenWayId is saved before the drama plays and restored in its completion callback.
		int prevId = MainMenu.ScreenWayId;

        FFO.QuestDetailDrama(_drama, () => {
            MainMenu.ScreenWayId = prevId;
        });
	}

	public void
	OnTapItem(GameObject _obj)
	{
        DropItemData data = null;

		// Looks for the tapped object among the drop slots first and the parts slots second. Only
		// a slot with a callback, currently a MAP slot, reacts, and it receives the slot's item
		// id.
		data = Array.Find(DropItemIcon, _ret => _ret.IconView == _obj);

		if (data == null)
		{
			data = Array.Find(DropPartsItemIcon, _ret => _ret.IconView == _obj);
		}

        if (!(data == null)
         && data.CallBack != null)
        {
            data.CallBack(data.Id);
        }
    }

    void OnTapDetailMap(int _itemId)
    {
        // Opens the map popup for the item id stored by SetDropItem.
        MenuPopupManager.ShowMapPopup(_itemId, 0);
        return;
    }


	#endregion
}
