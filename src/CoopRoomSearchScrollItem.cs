/*
 * Shows one found co-op room as a row in a scroll list and joins it on tap. Init copies the host's
 * name, rank and unit level from the FFORoomInfo and looks up the room's quest in the local master
 * for its name and area. It takes the member count from the Photon RoomInfo and adds a small unit
 * icon when the host's unit ID is found in the master. The list's sort and filter code then calls
 * GetSort, GetSubSort, IsFilter, SetFilter and GetFilter, and filtering works by deactivating the
 * row's GameObject.
 */
using FFO_LocalMaster;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 協力ルーム検索の一行：部屋主と部屋のクエスト。タップで入室
/// </summary>
public class CoopRoomSearchScrollItem : MonoBehaviour, IMenuSortEntryBase
{
	#region Inspector

	[SerializeField]
	private Text UserName;

	[SerializeField]
	private Text Rank;

	[SerializeField]
	private Text QuestName;

	[SerializeField]
	private Text AreaName;

	[SerializeField]
	private Text Level;

	[SerializeField]
	private Text MemberCount;

	[SerializeField]
	private GameObject FriendIcon;

	[SerializeField]
	private Transform UnitPosition;

	#endregion

	/// <summary>
	/// 部屋の情報
	/// </summary>
	public FFOPhotonClient.FFORoomInfo RoomInfo;

	/// <summary>
	/// フレンド限定の部屋にも入れるか
	/// </summary>
	public bool IsCloseJoin;

	private questsQuest Quest;
	private Action<CoopRoomSearchScrollItem> JoinCallBack;

	/// <summary>
	/// _friend は部屋主がフレンドのとき（でなければ null）
	/// </summary>
	public void Init(FFOPhotonClient.FFORoomInfo _room, RoomInfo _photonRoom, FFOAPI.Friend _friend, bool _isCloseJoin, Action<CoopRoomSearchScrollItem> _joinCallBack)
	{
		RoomInfo = _room;
		IsCloseJoin = _isCloseJoin;
		JoinCallBack = _joinCallBack;
		Quest = LocalMasterDataManager.GetQuest(_room.QuestID);

		UserName.text = _room.HostPlayerName;
		Rank.text = _room.HostPlayerRank.ToString();
		QuestName.text = Quest.name;
		AreaName.text = Quest.area_name;
		Level.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + _room.HostPlayerUnitLevel;
		// Shown as current over maximum; two players in a four-player room give "2/4".
		MemberCount.text = _photonRoom.playerCount + "/" + _photonRoom.maxPlayers;
		FriendIcon.SetActive(_friend != null);

		unitsUnit unit = LocalMasterDataManager.GetUnit(_room.HostPlayerUnitID);
		if (unit != null)
		{
			CommonMenuUnit icon = CommonMenuUnit.Create(UnitPosition, unit, CommonMenuBase.IconSize.Small);
			// The sort result is switched off on the host's unit icon.
			icon.ShowSortResult = false;
		}
	}

	/// <summary>
	/// 入室
	/// </summary>
	public void OnTapJoin()
	{
		if (JoinCallBack != null)
		{
			// The row passes itself, so the callback can read RoomInfo and IsCloseJoin.
			JoinCallBack(this);
		}
	}

	#region IMenuSortEntryBase member

	public long MainSortResult { get; set; }

	public int SubSortResult { get; set; }

	public int GetSubSort()
	{
		return RoomInfo.QuestID;
	}

	public long GetSort(MenuSortPopup.SortName _sortNo)
	{
		switch (_sortNo)
		{
			case MenuSortPopup.SortName.Rank:
				return RoomInfo.HostPlayerRank;
			case MenuSortPopup.SortName.Level:
				return RoomInfo.HostPlayerUnitLevel;
			// Every sort other than Rank and Level falls back to the room timestamp.
			default:
				// 新しい部屋ほど大きい
				return RoomInfo.TimeStamp;
		}
	}

	/// <summary>
	/// 難易度とクエストの種類で絞り込む（マップのクエストに難易度は無い）
	/// </summary>
	public bool IsFilter(MenuSortPopup.FilterType _filterType, MenuSortPopup.FilterName _filterName)
	{
		// Difficulty filters leave out map quests even when the difficulty string matches.
		// Quest-type filters compare only the kind, and any other filter name returns false.
		MenuEnums.QuestType kind = MainMenuUtility.GetQuestType(Quest);
		switch (_filterName)
		{
			case MenuSortPopup.FilterName.DifficultNormal:
				return kind != MenuEnums.QuestType.Map && Quest.difficulty == "NORMAL";
			case MenuSortPopup.FilterName.DifficultHard:
				return kind != MenuEnums.QuestType.Map && Quest.difficulty == "HARD";
			case MenuSortPopup.FilterName.DifficultExtra:
				return kind != MenuEnums.QuestType.Map && Quest.difficulty == "EXTRA";
			case MenuSortPopup.FilterName.QuestTpyeNormal:
				return kind == MenuEnums.QuestType.Normal;
			case MenuSortPopup.FilterName.QuestTpyeMap:
				return kind == MenuEnums.QuestType.Map;
			case MenuSortPopup.FilterName.QuestTpyeEvent:
				return kind == MenuEnums.QuestType.Event;
		}
		return false;
	}

	/// <summary>
	/// 絞り込まれた部屋は隠す
	/// </summary>
	public void SetFilter(bool _enable)
	{
		// True means filtered out. GetFilter returns the inverse of activeSelf, so the two stay in
		// step.
		gameObject.SetActive(!_enable);
	}

	public bool GetFilter()
	{
		return !gameObject.activeSelf;
	}

	#endregion
}
