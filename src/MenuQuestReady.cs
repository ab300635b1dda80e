/*
 * Spawns a quest-ready manager under this menu, gives it the shared party list, and keeps the menu
 * in INIT until the manager reports back. The menu then passes straight through Fade to Exec,
 * which closes it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メインメニュー：クエスト出撃準備（ひとりで。パーティを選んで出撃）
/// </summary>
public class MenuQuestReady : MainSubMenuBase
{
	/// <summary>
	/// Questマネージャープレハブ
	/// </summary>
	[SerializeField] GameObject QuestReadyManager_Prefab;

	/// <summary>
	/// Questマネージャー
	/// </summary>
	QuestReadyManager QuestReadyManager;

	void Awake()
	{
		Initialized();
	}

	IEnumerator Start()
	{
		isInitialized = false;

		Debug.Log("メインメニュー初期化");
		// パーティを並べ終えるまで INIT のまま
		_Status = MENUSTATUS.INIT;

		CreateQuestManager();

		isInitialized = true;
		yield break;
	}

	void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// Questマネージャー作成
	/// </summary>
	void CreateQuestManager()
	{
		var quest_manager_obj = FFO.Instantiate<GameObject>(QuestReadyManager_Prefab);
		quest_manager_obj.transform.SetParent(transform, false);
		QuestReadyManager = quest_manager_obj.GetComponent<QuestReadyManager>();
		// This callback is the only thing that moves the status out of INIT. If it never fires,
		// Fade is never reached. The false argument is passed as is.
		QuestReadyManager.SetPartyItem(MainMenu.Partys, false, () => { _Status = MENUSTATUS.FADE; });
	}

	protected override void Init() { }

	protected override void Fade()
	{
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		MenuClose();
	}
}
