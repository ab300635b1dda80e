/*
 * Menu screen for one campaign area that steps through its playable quest archetypes one at a
 * time. Init either reuses MainMenu.QuestArchetypes or first fetches the area's quest list,
 * storing the quests, parties, pass phrase and rentals in MainMenu. ShowQuests then filters the
 * archetypes, picks the start index, requests the banner and draws the page. Next and previous
 * wrap around, the difficulty buttons set MainMenu.QuestData.Defficulty, and both sortie buttons
 * pass the selected quest to MenuQuestSelect.SetQuestData before moving on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// メインメニュー：キャンペーン（イベント）クエストの詳細。イベントのクエストを一つずつ送って選ぶ
/// </summary>
public class MenuCampaignQuestDetail : MainSubMenuBase
{
	/// <summary>
	/// 開くときにクエスト一覧を取り直すか（バナーから来たときは取得済み）
	/// </summary>
	public static bool IsGetQuestListAPI = true;

	[SerializeField]
	private RawImage BannerImage;

	[SerializeField]
	private QuestDetail QuestDetail;

	[SerializeField]
	private Text QuestName;

	[SerializeField]
	private Text PageText;

	private QuestListReturn.QuestArchetypes[] Archetypes;
	private int QuestIndex;

	void Awake()
	{
		Initialized();
	}

	IEnumerator Start()
	{
		isInitialized = false;

		Debug.Log("メインメニュー初期化");
		_Status = MENUSTATUS.INIT;

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized)
			return;
	}

	protected override void Init()
	{
		// When the list is reused, no loading indicator is started, and the End call in Fade then
		// does nothing.
		if (!IsGetQuestListAPI)
		{
			ShowQuests();
			return;
		}
		LoadingAnimetion.Start(string.Empty, false);
		HttpLitJsonRequest.QuestList(MainMenu.CampaignAreaId, (QuestListReturn _ret) =>
		{
			MainMenu.QuestArchetypes = _ret.quest_archetypes;
			MainMenu.Partys = _ret.parties;
			MainMenu.PassPhrase = _ret.pass_phrase;
			MainMenu.Rentals = _ret.rentals;
			MainMenuCommonManager.AceessHeader(_ret.header);
			ShowQuests();
		});
	}

	/// <summary>
	/// 遊べるクエストのうち、前に選んだもの（なければ最初）を出す
	/// </summary>
	void ShowQuests()
	{
		// Only archetypes with at least one playable quest are kept.
		Archetypes = Array.FindAll(MainMenu.QuestArchetypes, _r => Array.Exists(_r.quests, _q => _q.is_playable));
		// FindIndex gives −1 when the last chosen quest is not among them, and Math.Max turns that
		// into 0, the first archetype.
		QuestIndex = Math.Max(Array.FindIndex(Archetypes, _r => Array.Exists(_r.quests, _q => _q.id == UserData.QuestData.QuestId)), 0);

		AssetBundleManager.LoadCampaignQuestBanner(MainMenu.CampaignAreaId, (Texture2D _ret) =>
		{
			BannerImage.texture = _ret;
		});
		SetQuest();

		// FADE is set right after the banner request, without waiting for the texture to arrive.
		_Status = MENUSTATUS.FADE;
	}

	/// <summary>
	/// 選んでいる難易度のクエスト（ないときは null）
	/// </summary>
	Quest FindQuest(QuestListReturn.QuestArchetypes _archetype, MenuEnums.QUEST_DIFFICULTY _difficulty)
	{
		// Compares each quest's difficulty string after converting it with
		// MenuEnums.stringToDiffculty; the first match wins.
		return Array.Find(_archetype.quests, _r => MenuEnums.stringToDiffculty(_r.difficulty) == _difficulty);
	}

	Quest SelectQuest
	{
		get
		{
			// Null both when there are no archetypes and when the current archetype has no quest
			// of the chosen difficulty.
			return Archetypes.Length > 0 ? FindQuest(Archetypes[QuestIndex], MainMenu.QuestData.Defficulty) : null;
		}
	}

	void SetQuest()
	{
		// Shows 0/0 when the list is empty, otherwise a 1-based page; for example, index 2 of 5
		// shows 3/5.
		PageText.text = TextManager.InsertValueOutLabel("txt_p_ValuePerValue", Archetypes.Length > 0 ? QuestIndex + 1 : 0, Archetypes.Length);

		Quest quest = SelectQuest;
		// The detail panel is hidden when no quest matches, and the name is cleared.
		QuestDetail.gameObject.SetActive(quest != null);
		if (quest == null)
		{
			QuestName.text = string.Empty;
			return;
		}
		QuestListReturn.QuestArchetypes archetype = Archetypes[QuestIndex];
		QuestName.text = LocalMasterDataManager.GetQuest(quest.id).name;
		// The NORMAL, HARD and EXTRA quests of the archetype are passed as well; any of them may
		// be null.
		QuestDetail.SetQuestDetail(quest,
			FindQuest(archetype, MenuEnums.QUEST_DIFFICULTY.NORMAL),
			FindQuest(archetype, MenuEnums.QUEST_DIFFICULTY.HARD),
			FindQuest(archetype, MenuEnums.QUEST_DIFFICULTY.EXTRA));
	}

	protected override void Fade()
	{
		LoadingAnimetion.End();
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		// 次に開くときは取り直す
		IsGetQuestListAPI = true;
		MenuClose();
	}

	#region EVENT MESSAGES

	public void OnTapNext()
	{
		if (Archetypes.Length == 0)
		{
			return;
		}
		// Wraps from the last archetype to the first.
		QuestIndex = (QuestIndex + 1) % Archetypes.Length;
		SetQuest();
	}

	public void OnTapPrev()
	{
		if (Archetypes.Length == 0)
		{
			return;
		}
		// Adding Length before the modulo avoids a negative index; from index 0 with 4 archetypes,
		// (0 + 4 − 1) % 4 = 3.
		QuestIndex = (QuestIndex + Archetypes.Length - 1) % Archetypes.Length;
		SetQuest();
	}

	/// <summary>
	/// 難易度の切り替え（0:NORMAL 1:HARD 2:EXTRA）
	/// </summary>
	public void OnTapDifficulty(int _difficulty)
	{
		// The int is cast straight to the enum, without a range check.
		MainMenu.QuestData.Defficulty = (MenuEnums.QUEST_DIFFICULTY)_difficulty;
		SetQuest();
	}

	/// <summary>
	/// ひとりで出撃：パートナー選択へ
	/// </summary>
	public void OnTapSingle()
	{
		// Moves on only when SetQuestData returns true; SelectQuest can be null here.
		if (MenuQuestSelect.SetQuestData(SelectQuest, QuestDetail))
		{
			MainMenu.AccessPartnersSelect();
		}
	}

	/// <summary>
	/// みんなで出撃：協力プレイの出撃準備へ
	/// </summary>
	public void OnTapCoop()
	{
		if (MenuQuestSelect.SetQuestData(SelectQuest, QuestDetail))
		{
			MainMenu.AccessCoopQuestReady();
		}
	}

	#endregion
}
