/*
 * Shows one map quest in the coop room's quest-change popup, filling in its name, remaining time
 * and monster icon from the MapQuest passed to Init. Tapping the entry selects the map's first
 * quest through the popup and passes along the map's user_map_id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;

public class MenuCoopRoomChangeQuestMap : MonoBehaviour
{
	[ SerializeField ]
	private MenuCoopRoomChangeQuestPopup CoopRoomChangeQuestPopup;
	private MapQuest MapQuest;

	/// <summary>
	/// 名前
	/// </summary>
	[ SerializeField ]
	private Text Name;

	/// <summary>
	/// 制限時間
	/// </summary>
	[ SerializeField ]
	private Text Limit;

	/// <summary>
	/// 怪獣アイコン
	/// </summary>
	[ SerializeField ]
	private RawImage Icon;

	public	void	Init(MapQuest _mapData) {
		MapQuest = _mapData;
		FFO_LocalMaster.mapsMap	map	= LocalMasterDataManager.GetMap(_mapData.id);

		/* 名前設定 */
		if (map != null) {
			Name.text = map.name;
		}

		/* 残り時間設定 */
		TimeSpan	timespan;
		if (ServerSyncTimeUtil.UseServerSyncTime) {
			// The server-sync path receives close_ts multiplied by 1000, while the other path
			// receives the raw value.
			timespan	= ServerSyncTimeUtil.PreviousTimeForDataTime(_mapData.close_ts * 1000ul);
		} else {
			timespan	= MainMenuUtility.PreviousTimeForDataTime(_mapData.close_ts);
		}
		// Picks the largest non-zero unit: 2 days 5 hours shows 2 days, 3 hours 20 minutes shows 3
		// hours, and 45 minutes shows 45 minutes.
		if (timespan.Days > 0) {
			TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestValueTimeDay", timespan.Days.ToString());
		} else if (timespan.Hours > 0) {
			TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestValueTimeHours", timespan.Hours.ToString());
		} else {
			TextManager.InsertValueOutLabel(Limit, "txt_p_MapQuestValueTimeMinutes", timespan.Minutes.ToString());
		}
		// If the localized label left the text empty, the same count is written with a built-in
		// format.
		if (string.IsNullOrEmpty(Limit.text)) {
			if (timespan.Days > 0) {
				Limit.text		= string.Format("残り{0}日", timespan.Days);
			} else if (timespan.Hours > 0) {
				Limit.text		= string.Format("残り{0}時間", timespan.Hours);
			} else {
				Limit.text		= string.Format("残り{0}分", timespan.Minutes);
			}
		}

		/* アイコン設定 */
		if(map != null) {
			Action	action				=	delegate
			{
				AssetBundleManager.LoadMapQuestIcon(map.image_name,
						(_ret) =>
						{
							Icon.texture = _ret;
							Icon.gameObject.SetActive(_ret != null);
						}
				);
			};
			action();
		}
	}
	
	/// <summary>
	/// タップ
	/// </summary>
	public void OnTapSelect() {
		// Uses only the first entry of quest_ids, and relies on Init having stored MapQuest.
		if( CoopRoomChangeQuestPopup.SetQuest( MapQuest.quest_ids[0], null, MapQuest.user_map_id ) != false ) {
			CoopRoomChangeQuestPopup.DiselectQuests();
		}
	}
}
