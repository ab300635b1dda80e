/*
 * Builds the quest map for one area. It fetches the open areas and that area's quest list, places
 * a point for each playable quest at positions taken from the local map data, links points that
 * share a road, and highlights one point. InitCR runs under the loading animation and moves the
 * status to FADE once the map is built. Fade starts the point animation, delayed by the
 * road-drawing time that CreateMap returned. Changing area reruns CreateMap behind a screen fade.
 * The static previous area and playable list last across menu openings, so quests that became
 * playable can get a drawn road.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// メインメニュー：クエスト選択（エリアのクエストマップ、エリアの一覧、クエスト詳細）
/// </summary>
public class MenuQuestSelect : MainSubMenuBase
{
	[SerializeField]
	AreaListView AreaList;

	[SerializeField]
	QuestDetail QuestDetail;

	[SerializeField]
	Text AreaName;

	[SerializeField]
	Text QuestName;

	/// <summary>ポイントを出してから印が落ちてくるまでの秒</summary>
	[SerializeField]
	float ShowPointTime = 0.5f;

	/// <summary>前に見せたエリアと、そこで遊べたクエスト（新しく遊べるクエストへの道を描くため）</summary>
	static int PrevAreaId;
	/// <summary>
	/// Static, so the value survives closing and reopening this menu. CreateMap compares against it
	/// to decide whether to animate the roads.
	/// </summary>
	static QuestListReturn.QuestArchetypes[] PrevQuestArchetypes;

	MenuQuestMap QuestMap;
	MenuQuestMapController Controller;
	MenuQuestMapPoint SelectPoint;
	/// <summary>
	/// Seconds of road drawing returned by CreateMap. It is added to ShowPointTime when the map
	/// starts.
	/// </summary>
	float LineAnimeTime;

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
		LoadingAnimetion.Start(string.Empty, false);
		StartCoroutine(InitCR());
	}

	IEnumerator InitCR()
	{
		// クエストマップはメニュー共通（クエスト選択の間だけ出す）
		QuestMap = MainMenuCommonManager.QuestMap;
		Controller = MainMenuCommonManager.QuestMapController;
		QuestMap.IsActive = true;

		// The local map layout is loaded once and kept on MainMenu, and later openings reuse it.
		if (MainMenu.QuestLocalData == null)
		{
			yield return AssetBundleManager.LoadQuestMap((_ret) => { MainMenu.QuestLocalData = _ret; });
		}

		QuestAreaReturn areas = null;
		yield return HttpLitJsonRequest.AreaList(0, (_ret) => { areas = _ret; });

		// 前のエリアが開いていなければ、最後に開いたエリア
		if (!Array.Exists(areas.areas, _r => _r.area_id == UserData.QuestData.AreaId))
		{
			// Falls back to the last entry of the area list. For example, with open areas 1, 2 and
			// 3 and a saved id of 5, the map opens on area 3 and that id is saved.
			UserData.QuestData.AreaId = areas.areas[areas.areas.Length - 1].area_id;
		}

		AreaList.SetAreaList(areas, OnSelectArea);

		yield return StartCoroutine(CreateMap(UserData.QuestData.AreaId));

		_Status = MENUSTATUS.FADE;
	}

	/// <summary>
	/// エリアのクエストを取り、遊べるクエストをマップに置く
	/// </summary>
	IEnumerator CreateMap(int _areaId)
	{
		QuestListReturn list = null;
		yield return HttpLitJsonRequest.QuestList(_areaId, (_ret) => { list = _ret; });

		MainMenu.QuestArchetypes = list.quest_archetypes;
		MainMenu.Partys = list.parties;
		MainMenu.Rentals = list.rentals;
		MainMenu.PassPhrase = list.pass_phrase;
		MainMenuCommonManager.AceessHeader(list.header);

		// A quest group counts as playable when at least one of its difficulties is playable.
		// Groups with none get no point on the map.
		QuestListReturn.QuestArchetypes[] playable = Array.FindAll(list.quest_archetypes,
			_r => Array.Exists(_r.quests, _q => _q.is_playable));

		AreaName.text = LocalMasterDataManager.GetAreas(_areaId).name;
		MainMenuCommonManager.SetHeaderMenuName = AreaName.text;

		QuestMap.Clear();
		yield return QuestMap.LoadBackImage(_areaId);

		MenuQuestMapLocalMaster.AreaData master = MainMenu.QuestLocalData.AreaList.Find(_r => _r.AreaID == _areaId);
		foreach (MenuQuestMapLocalMaster.PointData data in master.QuestList)
		{
			QuestListReturn.QuestArchetypes archetype = Array.Find(playable, _r => _r.quest_archetype_id == data.QuestID);
			// The local layout can list quests that the server does not report as playable. Those
			// positions stay empty.
			if (archetype == null)
			{
				continue;
			}
			MenuQuestMapPoint point = QuestMap.CreatePoint(data.Position);
			point.ID = data.QuestID;
			point.SetQuest(archetype);
			point.Callback = OnTapPoint;
		}

		// 道でつながるクエスト同士を隣にする
		foreach (MenuQuestMapLocalMaster.PointData data in master.QuestList)
		{
			MenuQuestMapPoint point = QuestMap.PointList.Find(_r => _r.ID == data.QuestID);
			foreach (int next in data.NextIDList)
			{
				MenuQuestMapPoint nextPoint = QuestMap.PointList.Find(_r => _r.ID == next);
				// Links are made in both directions and only when both ends have a point, so a
				// road to a quest that is not playable is dropped.
				if (point != null && nextPoint != null)
				{
					point.SetAdjacent(nextPoint);
					nextPoint.SetAdjacent(point);
				}
			}
		}

		// 同じエリアで遊べるクエストが増えていれば、増えたクエストへの道を描いて見せる
		MainMenu.IsQuestAnime = PrevAreaId == _areaId && PrevQuestArchetypes != null && PrevQuestArchetypes.Length < playable.Length;
		LineAnimeTime = QuestMap.CreateLine(MainMenu.IsQuestAnime ? PrevQuestArchetypes : null);
		if (PrevAreaId != _areaId)
		{
			QuestMap.IsAnime = false;
		}
		PrevAreaId = _areaId;
		PrevQuestArchetypes = playable;

		// 最後に選んだクエスト（なければ一番先のクエスト）に印を置く
		MenuQuestMapPoint select = QuestMap.PointList.Find(_r => IsQuestPoint(_r, UserData.QuestData.QuestId));
		// With no point matching the saved quest, the last point in creation order is used, and
		// that order follows the local layout list.
		if (select == null && QuestMap.PointList.Count > 0)
		{
			select = QuestMap.PointList[QuestMap.PointList.Count - 1];
		}
		if (select != null)
		{
			Controller.SetPosition(select);
			SetSelectPoint(select);
		}
	}

	static bool IsQuestPoint(MenuQuestMapPoint _point, int _questId)
	{
		return (_point.Normal != null && _point.Normal.id == _questId)
			|| (_point.Hard != null && _point.Hard.id == _questId)
			|| (_point.Extra != null && _point.Extra.id == _questId);
	}

	/// <summary>
	/// 選んでいる難易度のクエスト（ないときは null）
	/// </summary>
	Quest SelectQuest
	{
		get
		{
			if (SelectPoint == null)
			{
				return null;
			}
			// The default branch covers NORMAL and any other value.
			switch (MainMenu.QuestData.Defficulty)
			{
			case MenuEnums.QUEST_DIFFICULTY.HARD:	return SelectPoint.Hard;
			case MenuEnums.QUEST_DIFFICULTY.EXTRA:	return SelectPoint.Extra;
			default:								return SelectPoint.Normal;
			}
		}
	}

	void SetSelectPoint(MenuQuestMapPoint _point)
	{
		SelectPoint = _point;
		Quest quest = SelectQuest;

		// この難易度のクエストがなければ詳細は出さない
		QuestDetail.gameObject.SetActive(quest != null);
		if (quest == null)
		{
			QuestName.text = string.Empty;
			return;
		}
		QuestName.text = LocalMasterDataManager.GetQuest(quest.id).name;
		QuestDetail.SetQuestDetail(quest, _point.Normal, _point.Hard, _point.Extra);
	}

	protected override void Fade()
	{
		LoadingAnimetion.End();

		// Points drop after ShowPointTime plus the road time, so the marks fall once the roads are
		// drawn.
		QuestMap.StartMap(ShowPointTime + LineAnimeTime, null);

		OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.Difficulty);

		_Status = MENUSTATUS.EXEC;
	}

	protected override void Exec()
	{
		QuestMap.IsActive = false;

		MenuClose();
	}

	#region EVENT MESSAGES

	void OnTapPoint(MenuQuestMapPoint _point)
	{
		Controller.OnTapMove(_point.gameObject);
		SetSelectPoint(_point);
	}

	/// <summary>
	/// エリアの一覧で選ばれた：そのエリアのクエストマップに替える
	/// </summary>
	void OnSelectArea(int _areaId)
	{
		// Picking the area already shown does nothing, so no refetch and no fade take place.
		if (_areaId == UserData.QuestData.AreaId)
		{
			return;
		}
		UserData.QuestData.AreaId = _areaId;
		StartCoroutine(ChangeAreaCR(_areaId));
	}

	IEnumerator ChangeAreaCR(int _areaId)
	{
		yield return GlobalFade.FadeOut(0.2f);
		LoadingAnimetion.Start(string.Empty, false);
		yield return StartCoroutine(CreateMap(_areaId));
		LoadingAnimetion.End();
		// 印が落ちてくる演出は明けるときに
		QuestMap.StartMap(ShowPointTime + LineAnimeTime, null);
		GlobalFade.FadeIn(0.2f);
	}

	/// <summary>
	/// 難易度の切り替え（0:NORMAL 1:HARD 2:EXTRA）
	/// </summary>
	public void OnTapDifficulty(int _difficulty)
	{
		MainMenu.QuestData.Defficulty = (MenuEnums.QUEST_DIFFICULTY)_difficulty;
		QuestMap.ChangeDifficult(MainMenu.QuestData.Defficulty);
		// SetSelectPoint is rerun so that the detail and name follow the new difficulty. They are
		// hidden when the point has no quest at that difficulty.
		if (SelectPoint != null)
		{
			SetSelectPoint(SelectPoint);
		}
	}

	/// <summary>
	/// エリアマップ（ワールド選択）へ
	/// </summary>
	public void OnTapAreaMap()
	{
		MainMenu.AccessWorldSelect();
	}

	/// <summary>
	/// ひとりで出撃：パートナー選択へ
	/// </summary>
	public void OnTapSingle()
	{
		if (SetQuestData(SelectQuest, QuestDetail))
		{
			MainMenu.AccessPartnersSelect();
		}
	}

	/// <summary>
	/// みんなで出撃：協力プレイの出撃準備へ
	/// </summary>
	public void OnTapCoop()
	{
		if (SetQuestData(SelectQuest, QuestDetail))
		{
			MainMenu.AccessCoopQuestReady();
		}
	}

	/// <summary>
	/// 出撃するクエストを決める（なし・ロック中なら false）。キャンペーンのクエスト詳細も使う
	/// </summary>
	public static bool SetQuestData(Quest _quest, QuestDetail _detail)
	{
		// The lock flag is read from the detail passed in, so that detail must already show this
		// quest. On success, UserMapId is reset to 0 and the quest id is saved, so the next map
		// build highlights this point.
		if (_quest == null || _detail.IsRock)
		{
			return false;
		}
		MainMenu.QuestData.Quest = _quest;
		MainMenu.QuestData.UserMapId = 0;
		UserData.QuestData.QuestId = _quest.id;
		return true;
	}

	#endregion
}
