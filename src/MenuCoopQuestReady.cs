/*
 * A sub-menu that, on Start, instantiates the quest ready manager prefab under itself and hands it
 * the menu's parties. The manager's callback moves the status to FADE. Fade then starts the coop
 * lobby tutorial screen, choosing the map variant when the current quest has map ids, and moves to
 * EXEC, where the menu closes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// メインメニュー：メインメニュー画面
/// </summary>
public class MenuCoopQuestReady : MainSubMenuBase
{
	/// <summary>
	/// Questマネージャープレハブ
	/// </summary>
	[SerializeField] GameObject QuestReadyManager_Prefab;

	/// <summary>
	/// Questマネージャー
	/// </summary>
	QuestReadyManager QuestReadyManager;

	// Use this for initialization
	void Awake()
	{
        Initialized();
    }
	IEnumerator Start()
	{
		isInitialized = false;
		
		Debug.Log("メインメニュー初期化");
		// The status starts at INIT here. Only the manager's callback moves it on to FADE.
		_Status = MENUSTATUS.INIT;
		
		CreateQuestManager ();
		
		isInitialized = true;
		yield break;
    }	

	// Update is called once per frame
	void Update()
	{
		if (!isInitialized)
			return;
	}

	#region CreateQuestManager
	/// <summary>
	/// Questマネージャー作成
	/// </summary>
	void CreateQuestManager()
	{
		var quest_manager_obj = GameObject.Instantiate (QuestReadyManager_Prefab);
		quest_manager_obj.transform.SetParent(transform,false);
		QuestReadyManager = quest_manager_obj.GetComponent<QuestReadyManager>();
		QuestReadyManager.SetPartyItem(MainMenu.Partys,true,()=>{_Status = MENUSTATUS.FADE;});
	}
	#endregion



    protected override void Init() { }
	protected override void Fade()
	{
		// An empty map_ids array selects the plain coop lobby screen.
		if(MainMenu.QuestData.Quest.map_ids.Length != 0)	// マップのクエストの時
			OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.MapCoopLobby);
		else
			OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.CoopLobby);

		_Status = MENUSTATUS.EXEC;
	}
	protected override void Exec()
	{
		// 終了
		MenuClose();
	}
}
