/*
 * World map screen. Init shows the loading animation and runs InitCR, which loads the quest map if
 * needed, fetches the open areas, corrects the saved area, sets up the map and the item boost
 * display, then moves to FADE. Fade ends the loading animation and starts the area tutorial. Exec
 * clears the one-shot area-opening values before MenuClose, while Update keeps the boost timer
 * running once Start has finished.
 */
using System.Collections;
using UnityEngine;
using FFOAPI;

/// <summary>
/// メインメニュー：ワールド選択（開いているエリアのマップ。エリアを選ぶとそのクエスト選択へ）
/// </summary>
public class MenuWorldSelect : MainSubMenuBase
{
	[SerializeField]
	AreaMapManager AreaMap;

	[SerializeField]
	MenuWorldMenu WorldMenu;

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

		// アイテム効果の残り時間
		WorldMenu.LestTimeCalculation();
	}

	protected override void Init()
	{
		LoadingAnimetion.Start(string.Empty, false);
		StartCoroutine(InitCR());
	}

	IEnumerator InitCR()
	{
		// The quest map is kept on MainMenu, so later visits skip the asset bundle load.
		if (MainMenu.QuestLocalData == null)
		{
			yield return AssetBundleManager.LoadQuestMap((_ret) => { MainMenu.QuestLocalData = _ret; });
		}

		QuestAreaReturn areas = null;
		yield return HttpLitJsonRequest.AreaList(0, (_ret) => { areas = _ret; });

		// When the saved area is not among the open ones, the last entry of the returned array is
		// used instead.
		if (!System.Array.Exists(areas.areas, _r => _r.area_id == UserData.QuestData.AreaId))
		{
			UserData.QuestData.AreaId = areas.areas[areas.areas.Length - 1].area_id;
		}

		// クエストの結果で新しいエリアが開いていれば、開く演出を見せてからそのエリアへ
		MainMenu.IsAreaAnime = MainMenu.NextAreaId != 0 && System.Array.Exists(areas.areas, _r => _r.area_id == MainMenu.NextAreaId);
		AreaMap.Init(areas, null);

		if (MainMenu.Header.item_boost != null && MainMenu.Header.item_boost.sec > 0)
		{
			WorldMenu.SetEffect(MainMenu.Header.item_boost);
		}

		_Status = MENUSTATUS.FADE;
	}

	protected override void Fade()
	{
		LoadingAnimetion.End();
		OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.Area);
		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		// エリアを開く演出は一度だけ
		MainMenu.IsAreaAnime = false;
		MainMenu.NextAreaId = 0;
		MenuClose();
	}
}
