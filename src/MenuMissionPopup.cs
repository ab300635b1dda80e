/*
 * Runs a paged mission list popup with three tabs. Show sets the tab badges from the header
 * counts, picks a tab, and starts CreateItems. That coroutine requests one page for the selected
 * tab, waits for the reply, rebuilds the rows, works out the page count and the paging buttons,
 * and then runs the caller's callback. Receiving single or all cleared missions posts their ids
 * and then reloads the same page. SelectTab decides the API type for every request, and PageNo is
 * taken from each server reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FFOAPI;

/// <summary>
/// ミッションポップアップ
/// </summary>
public class MenuMissionPopup : PopUpBase
{
	/// <summary>
	/// タブ
	/// </summary>
	public enum MissionType
	{
		/// <summary>
		/// GetMissionType maps each value to the string sent to the API.
		/// </summary>
		NORMAL,
		DAILY,
		EVENT,
	}

	/// <summary>
	/// タブ
	/// </summary>
	[System.Serializable]
	public class TabView
	{
		[SerializeField]
		private MissionType _Type;

		[SerializeField]
		private GameObject BadgeObj;

		[SerializeField]
		private Text BadgeText;

		[SerializeField]
		private GameObject ShowTab;

		[SerializeField]
		private GameObject HideTab;

		/// <summary>
		/// タブ
		/// </summary>
		public MissionType Type { 
			get
			{
				return _Type;
			}
		}

		/// <summary>
		/// タブ選択状態
		/// </summary>
		public bool IsShow
		{
			set
			{
				// Exactly one of the two tab visuals is active at a time.
				ShowTab.SetActive(value);
				HideTab.SetActive(!value);
			}
		}

		/// <summary>
		/// 未報酬カウント
		/// </summary>
		public int Count
		{
			set
			{
				// The badge is hidden for zero or negative counts, but the text is still updated.
				BadgeObj.SetActive(value > 0);
				BadgeText.text = value.ToString();
			}
		}
	}

	[SerializeField]
	private ScrollRect ScrollRect;

	[SerializeField]
	private SortList SortList;

	[SerializeField]
	private GameObject BaseMissionItem;

	[SerializeField]
	private GameObject IconiOS;

	[SerializeField]
	private GameObject IconAndroid;

	[SerializeField]
	private MenuPresentReceivePopup ReceivePopup;

	[SerializeField]
	private MenuPresentReceivePopup FailedPopup;

	[SerializeField]
	private Text Page;

	[SerializeField]
	private CommonButton AllOpenButton;

	[SerializeField]
	private TabView NormalTab;

	[SerializeField]
	private TabView DailyTab;

	[SerializeField]
	private TabView CampaignTab;

	private TabView SelectTab;

	private int PageNo;

	/// <summary>
	/// Page count used in Show and again in CreateItems when ItemMax is not positive.
	/// </summary>
	[SerializeField]
	private int PAGE_MAX;

	private int PageMax;

	[SerializeField]
	private CommonButton RightButton;

	[SerializeField]
	private CommonButton LeftButton;

    /// <summary>
    /// Rows per page, used only to compute the page count from the server's total_count.
    /// </summary>
    [SerializeField]
	private int ItemMax = 10;

	private List<MenuMissionItem> ItemList = new List<MenuMissionItem>();

	private System.Action CallBack;

	/// <summary>
	/// ポップアップ表示完了時
	/// </summary>
	protected override void DialogShow()
	{
		// Scrolling stays disabled from Show until the popup has finished appearing.
		ScrollRect.enabled = true;
	}

	/// <summary>
	/// スタート時
	/// </summary>
	private void Start () 
	{
		// The Android icon is always shown and the iOS one always hidden; no platform check is
		// made here.
		IconiOS.SetActive (false);
		IconAndroid.SetActive (true);
	}

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="_type">表示するタグ</param>
	/// <param name="_autoSelect">自動選択をする</param>
	/// <param name="_callBack">表示完了コールバック</param>
	public void Show(MissionType _type, bool _autoSelect, System.Action _callBack)
	{
		PageMax = PAGE_MAX;
		CallBack = _callBack;
		LoadingAnimetion.Start(string.Empty, false);
		// 初期化
		NormalTab.IsShow = false;
		DailyTab.IsShow = false;
		CampaignTab.IsShow = false;

		// 数の更新
		UpdateCount();

		// 初期選択
		switch (_type)
		{
			case MissionType.DAILY:
				SelectTab = DailyTab;
				break;

			case MissionType.EVENT:
				SelectTab = CampaignTab;
				break;

			default:
				SelectTab = NormalTab;
				break;
		}

		// 自動選択
		if (_autoSelect
			&& MainMenu.Header.inside_mission_counts != null)
		{
			if (MainMenu.Header.inside_mission_counts.normal > 0)
			{
				SelectTab = NormalTab;
			}
			else if (MainMenu.Header.inside_mission_counts.daily > 0)
			{
				SelectTab = DailyTab;
			}
			else if (MainMenu.Header.inside_mission_counts.campaign > 0)
			{
				SelectTab = CampaignTab;
			}
		}

		// 選択
		SelectTab.IsShow = true;

		// アイテム作成
		CreateItems(1, () =>
		{
			LoadingAnimetion.End();
			ScrollRect.enabled = false;
			DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, OnTapClose);
		});
	}

	/// <summary>
	/// ミッション一覧作成
	/// </summary>
	/// <param name="_page">ページ数</param>
	/// <param name="_callBack">作成完了コールバック</param>
	private void CreateItems(int _page, System.Action _callBack)
	{
		StartCoroutine(CreateItemsCR(_page, _callBack));
	}

	/// <summary>
	/// ミッション一覧作成コルーチン
	/// </summary>
	/// <param name="_page">ページ数</param>
	/// <param name="_callBack">作成完了コールバック</param>
	private IEnumerator CreateItemsCR(int _page, System.Action _callBack)
	{
		InsideMissionListReturn ret = null;

		// APIリクエスト送信
		HttpLitJsonRequest.InsideMissionsList(GetMissionType(), _page, (_ret) =>
		{
			ret = _ret;
		});

		// APIリクエストの完了を待機
		while (ret == null)
		{
			yield return null;
		}

		// 子オブジェクトの削除
		foreach (MenuMissionItem item in ItemList)
		{
			Destroy(item.gameObject);
		}
		ItemList.Clear();

		// ページ数
		if (ItemMax > 0)
		{
			// Ceiling division. With ItemMax 10, a total of 25 gives 25/10+1 = 3 and a remainder
			// of 5, so 3 pages. A total of 30 gives 4 minus 1 = 3, and a total of 0 gives 0.
			PageMax = ret.total_count / ItemMax + 1;
			if (ret.total_count % (ItemMax) == 0)
			{
				PageMax -= 1;
			}
		}
		else
		{
			PageMax = PAGE_MAX;
		}

		// ページ番号
		PageNo = ret.page;
		Page.text = string.Format("{0}/{1}", PageNo, PageMax);

		// ページボタン
		RightButton.gameObject.SetActive(PageNo < PageMax);
		LeftButton.gameObject.SetActive(PageNo > 1);

		// 一括受取可能か
		bool isOpenButton = false;
		int receiveCnt = 0;

		// アイテム作成
		foreach (InsideMissionListReturn.InsideMission mission in ret.missions)
		{
			if (mission.is_cleared
				&& mission.is_received == false)
			{
				isOpenButton = true;
				receiveCnt++;
			}
			GameObject obj = Instantiate(BaseMissionItem);
			Transform trans = obj.transform;
			trans.SetParent(ScrollRect.content, false);
			MenuMissionItem item = obj.GetComponent<MenuMissionItem>();
			item.Init(mission);
			ItemList.Add(item);
		}

		// The receive-all button is enabled when at least one row on this page is cleared but not
		// yet received.
		AllOpenButton.IsActive = isOpenButton;
		// Waits one frame after instantiating the rows, then has SortList resize and reposition
		// the content before the callback runs.
		yield return null;

		// セット後の整列
		this.SortList.UpdateScrollSize();
		this.SortList.Reposition();

		if (_callBack != null)
		{
			_callBack();
		}
	}

	/// <summary>
	/// APIに渡すタブのタイプ
	/// </summary>
	/// <returns></returns>
	private string GetMissionType()
	{
		switch (SelectTab.Type)
		{
			case MissionType.NORMAL:
				return "normal";
			case MissionType.DAILY:
				return "daily";
			case MissionType.EVENT:
				return "event";
		}
		// Fallback for values outside the three tabs.
		return string.Empty;
	}

	/// <summary>
	/// 閉じた時
	/// </summary>
	private void OnTapClose()
	{
		if (CallBack != null)
		{
			CallBack();
		}
		// Cleared so the Show callback runs at most once per Show.
		CallBack = null;
	}

	/// <summary>
	/// NormalミッションのUIの更新
	/// </summary>
	private void UpdateCount()
	{
		// When the header carries no counts, the badges keep their previous values.
		if (MainMenu.Header.inside_mission_counts != null)
		{
			NormalTab.Count = MainMenu.Header.inside_mission_counts.normal;
			DailyTab.Count = MainMenu.Header.inside_mission_counts.daily;
			CampaignTab.Count = MainMenu.Header.inside_mission_counts.campaign;
		}
	}

	/// <summary>
	/// 一括受取ボタンを押した時
	/// </summary>
	public void OnTapAllOpen()
	{
		// Only rows on the current page are collected; cleared missions on other pages are not
		// included.
		List<int> ids = new List<int>();
		foreach (MenuMissionItem item in ItemList)
		{
			if (item.MissionData.is_cleared
				&& item.MissionData.is_received == false)
			{
				ids.Add(item.MissionData.mission_id);
			}
		}
		if (ids.Count <= 0)
		{
			return;
		}

		OpenMission(ids.ToArray());
	}

	/// <summary>
	/// 受取ボタンを押した時
	/// </summary>
	/// <param name="_obj">押した行の情報</param>
	public void OnTapOpen(GameObject _obj)
	{
		// Expects the pressed row's GameObject to carry a MenuMissionItem.
		MenuMissionItem item = _obj.GetComponent<MenuMissionItem>();
		int[] ids = {item.MissionData.mission_id};
		OpenMission(ids);
	}

	/// <summary>
	/// ミッションを受け取る
	/// </summary>
	/// <param name="_ids">受け取るミッションID</param>
	private void OpenMission(int[] _ids)
	{
        LoadingAnimetion.Start(string.Empty, false);
		HttpLitJsonRequest.InsideMissionsReceive(GetMissionType(), _ids, (_ret) =>
		{
			// The returned header is handed to AceessHeader before UpdateCount reads
			// MainMenu.Header for the badges.
			MainMenuCommonManager.AceessHeader(_ret.header);
			UpdateCount();

			if (_ret.is_success)
			{
				// On success the same page is reloaded so the received flags refresh, and the
				// receive popup appears after the rows are rebuilt.
				CreateItems(PageNo, () => 
				{
					ReceivePopup.Show();
					LoadingAnimetion.End();
				});
			}
			else
			{
				if (FailedPopup != null)
				{
					FailedPopup.Show();
				}
				LoadingAnimetion.End();
			}
		});
	}

	/// <summary>
	/// 実績ボタンを押した時
	/// </summary>
	public void OnTapAchievement()
	{
		AchievementManager.ShowAchievement();
	}

	/// <summary>
	/// 右ボタンボタンを押した時
	/// </summary>
	public void OnTapRight()
	{
		// PageNo moves before the request. The right and left buttons are hidden at the last and
		// first page, which keeps the request within range.
		PageNo ++;
		LoadingAnimetion.Start(string.Empty, false);
		CreateItems(PageNo, () => 
		{
			LoadingAnimetion.End();
		});
	}

	/// <summary>
	/// 左ボタンボタンを押した時
	/// </summary>
	public void OnTapLeft()
	{
		PageNo --;
		LoadingAnimetion.Start(string.Empty, false);
		CreateItems(PageNo, () => 
		{
			LoadingAnimetion.End();
		});
	}

	/// <summary>
	/// イベントのタブを押した時
	/// </summary>
	public void OnTapEventTag()
	{
		OnTapChangeTab(CampaignTab);
	}

	/// <summary>
	/// デイリーのタブを押した時
	/// </summary>
	public void OnTapDayTag()
	{
		OnTapChangeTab(DailyTab);
	}

	/// <summary>
	/// ノーマルのタブを押した時
	/// </summary>
	public void OnTapNormalTag()
	{
		OnTapChangeTab(NormalTab);
	}

	/// <summary>
	/// タブの切り替え
	/// </summary>
	/// <param name="_tab">切り替えるタブ</param>
	private void OnTapChangeTab(TabView _tab)
	{
		// SelectTab must change before CreateItems, because GetMissionType reads it. Switching
		// tabs always restarts at page 1.
		SelectTab.IsShow = false;
		SelectTab = _tab;
		SelectTab.IsShow = true;

		LoadingAnimetion.Start(string.Empty, false);
		CreateItems(1, () => 
		{
			LoadingAnimetion.End();
		});
	}
}
