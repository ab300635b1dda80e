/*
 * Fills one row of a quest's mission list from a mission. Init looks up the mission type in
 * MainMenuConst.Mission. A known type gets its reward name from TextManager. If that type
 * accumulates progress, the row also shows user_count/param. An unknown type shows its raw type
 * string. Init always sets the gem count and the clear icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuQuestMissionItem : MonoBehaviour
{
	[SerializeField] private GameObject  NewClearIcon;   //!< New クリア
	[SerializeField] private GameObject	    ClearIcon;	//!< クリア

    [SerializeField] private GameObject AchievementObj; //!< ミッションの達成状況オブジェ
    [SerializeField] private Text AchievementRate;       //!< ミッションの達成状況
	[SerializeField] private RectTransform RewardTrans; //!< 報酬のトランスフォーム
    [SerializeField] private Vector2 ShowRewardPos;     //!< ミッションの達成状況表示の位置
    [SerializeField] private Vector2 HideRewardPos;     //!< ミッションの達成状況非表示の位置
    [SerializeField] private Text       RewardText;	//!< ミッション報酬名テキスト
	[SerializeField] private Text      RewardCount;	//!< ミッション報酬数テキスト
	[SerializeField] private Image	   RewardIcon;

	bool isInitialized;

	public bool   IsClear { set{ClearIcon.SetActive(value);} get{return ClearIcon.activeSelf;} }
	/// <summary>
	/// Both flags live in their icons' active state; Init sets IsClear but never IsNewClear, which
	/// is left to the caller.
	/// </summary>
	public bool IsNewClear { set{NewClearIcon.SetActive(value);} get{return NewClearIcon.activeSelf;} }

	// Use this for initialization
	IEnumerator Start ()
	{
		this.isInitialized = false;
		this.isInitialized = true;
		yield break;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( !this.isInitialized ) { return; }

	}

	public void Init( FFOAPI.QuestMission _mission )
	{
        // ミッション情報
        MainMenuConst.MissionInfo missionInfo;
        // Only a registered type gets the name lookup, progress display and reward positioning.
        if (MainMenuConst.Mission.TryGetValue(_mission.type, out missionInfo))
        {
            // 報酬の文字列
            RewardText.text = TextManager.GetMissionName(_mission);
            // AchievementObj is optional; without it no progress text is written.
            if (AchievementObj != null)
            {
                // 達成表示
                AchievementObj.SetActive(missionInfo.IsAccumulation);
                if (missionInfo.IsAccumulation)
                {
                    // For example, user_count 3 and param 10 show "3/10".
                    AchievementRate.text = string.Format("{0}/{1}", _mission.user_count, _mission.param);
                }
            }

            if (RewardTrans != null)
            {
                // The reward moves to ShowRewardPos only when progress is actually visible, so a
                // missing AchievementObj also keeps it at HideRewardPos.
                if (missionInfo.IsAccumulation && AchievementObj != null)
                {
                    RewardTrans.anchoredPosition = ShowRewardPos;
                }
                else
                {
                    RewardTrans.anchoredPosition = HideRewardPos;
                }
            }
        }
        else
        {
            // 未定義のミッションは種別をそのまま表示する
            RewardText.text = _mission.type;
        }

        // 報酬数
        RewardCount.text = string.Format("×{0}", _mission.gem);
		// クリアかどうか
		IsClear = _mission.is_cleared;
	}
}
