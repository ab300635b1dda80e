/*
 * Result panel that lists the quest's missions and animates the ones cleared in this run. Init
 * builds one row per mission from ResultMenu.QuestResultReturn, except missions of type ALL, which
 * drive the fixed completion row. Rows cleared in this run get staggered show times that
 * UpdateView counts down through ResultMenu.DeltaTime before marking each row newly cleared, while
 * UpdateSkip marks them all at once. The panel is shown only when this run cleared at least one
 * mission id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FFOAPI;
using NORVIRIX;

public class ResultMissionListView : ResultBaseView
{
    /// <summary>
    /// ClearFlg is true for missions whose id appears in clear_mission_ids, and MissionNo is the
    /// row's index among the missions that are not of type ALL.
    /// </summary>
    private class MissionData
    {
        public MenuQuestMissionItem Mission;
        public int MissionNo { get; set; }
        public float ShowTime;
        public bool ClearFlg;
    }

    [SerializeField]
    private MenuQuestMissionItem CompleteClearMission;

    [SerializeField]
    private ScrollRect ScrollRect;
    [SerializeField]
    private SortList SortList;
    [SerializeField]
    private GameObject BaseMission;
    [SerializeField]
    private GameObject[] ClearIcons;
	[SerializeField]
	private GameObject[] NewClearIcons;
	[SerializeField]
	private GameObject[] BackIcons;

    [SerializeField]
    private float OffsetShowTime;
    [SerializeField]
    private float SpaceShowTime;

    private bool ShowView = false;
    private List<MissionData> MissionList = new List<MissionData>();
    private bool IsComplete;

    public override void Init()
    {
		foreach( GameObject icon in ClearIcons )
        {
			icon.SetActive( false );
        }
        foreach (GameObject icon in NewClearIcons)
        {
            icon.SetActive(false);
        }
        foreach (GameObject icon in BackIcons)
        {
            icon.SetActive(false);
        }

        // An empty clear_mission_ids hides the whole panel through IsViewShow.
        ShowView = ResultMenu.QuestResultReturn.clear_mission_ids.Length > 0;

		IsComplete = true;

        int viewNo = 0;
        foreach (FFOAPI.QuestMission mission in ResultMenu.QuestResultReturn.missions)
        {
            var SaveMission = mission;
            // Each mission is newly cleared (its id is listed), previously cleared (is_cleared but
            // not listed) or uncleared; any uncleared mission, including an ALL mission, makes
            // IsComplete false.
            bool mSaveCheck = System.Array.Exists(ResultMenu.QuestResultReturn.clear_mission_ids, _ret => _ret == SaveMission.id);
            bool IsClearMission = SaveMission.is_cleared == true && mSaveCheck == false;
            if (mSaveCheck == false && IsClearMission == false)
            {
                IsComplete = false;
            }

            if ( mission.type == "ALL" )
            {
                CompleteClearMission.Init(mission);
                CompleteClearMission.IsClear = IsClearMission;
            }
            else
            {
                // Rows beyond the icon arrays still get a list entry, but no clear or back icon.
                if (viewNo < ClearIcons.Length)
                {
                    ClearIcons[viewNo].SetActive(IsClearMission);
                }
				if( viewNo < BackIcons.Length )
				{
					BackIcons[viewNo].SetActive(true);
				}
                GameObject Data = FFO.Instantiate(BaseMission) as GameObject;
                Transform tran = Data.transform;
                tran.SetParent(ScrollRect.content, false);
                tran.localPosition = Vector3.zero;
                tran.localRotation = Quaternion.identity;
                tran.localScale = Vector3.one;
                MissionData addData = new MissionData();
                addData.Mission = Data.GetComponent<MenuQuestMissionItem>();
                addData.Mission.Init(mission);
                // Newly cleared rows start unticked so that UpdateView or UpdateSkip can reveal
                // them later.
                if (mSaveCheck == true)
                {
                    addData.Mission.IsClear = false;
                }
                addData.MissionNo = viewNo;
                // Example: OffsetShowTime 0.5 and SpaceShowTime 0.2 give rows 0, 1 and 2 delays of
                // 0.5, 0.7 and 0.9.
                addData.ShowTime = OffsetShowTime + (SpaceShowTime * (float)viewNo);
                addData.ClearFlg = mSaveCheck;
                MissionList.Add(addData);

                viewNo++;
            }
        }
        SortList.UpdateScrollSize();
        SortList.Reposition();
    }

    public override void UpdateView()
    {
        foreach (MissionData data in MissionList)
        {
            if (data.ClearFlg == true)
            {
                // A row counts down only while ShowTime is positive, so it reveals once; a row
                // created with ShowTime of zero or less is revealed only by UpdateSkip.
                if (data.ShowTime > 0.0f)
                {
                    data.ShowTime -= ResultMenu.DeltaTime;
                    if (data.ShowTime <= 0.0f)
                    {
                        data.Mission.IsNewClear = true;
                        // MissionNo indexes NewClearIcons directly; rows beyond the icon count
                        // get no icon.
                        if (data.MissionNo < NewClearIcons.Length)
                        {
                            NewClearIcons[data.MissionNo].SetActive(true);
                        }

                        // IsSkip turns false on the last reveal, so the completion row and its
                        // sound update then, with the sound only when every mission is cleared.
                        if (IsSkip() == false)
                        {
                            CompleteClearMission.IsClear = IsComplete;
                            if (IsComplete == true)
                            {
                                AudioController.Play("Result_MissionComplete");
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Reveals every pending row at once and sets the completion row without playing the completion
    /// sound.
    /// </summary>
    public override void UpdateSkip()
    {
        foreach (MissionData data in MissionList)
        {
            if (data.ClearFlg == true)
            {
                data.Mission.IsNewClear = true;
                if (data.MissionNo < NewClearIcons.Length)
                {
                    NewClearIcons[data.MissionNo].SetActive(true);
                }
            }
        }
        CompleteClearMission.IsClear = IsComplete;
    }

    /// <summary>
    /// For a row with ClearFlg true and Mission.IsClear false, the checks reduce to IsNewClear
    /// being false, so this reports whether any newly cleared row is still unrevealed.
    /// </summary>
    public override bool IsSkip()
    {
        foreach (MissionData data in MissionList)
        {
            if (data.Mission.IsClear == false)
            {
                if (data.Mission.IsClear != data.ClearFlg)
                {
                    if (data.Mission.IsNewClear != data.ClearFlg)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public override bool IsViewShow()
    {
        return ShowView;
    }
}
