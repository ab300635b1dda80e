/*
 * Submenu that shows the selected map quest and starts it solo or co-op. Start reads the quest
 * that MenuMapQuestItem.OnTapQuest stored in MainMenu.QuestData and fills the name and detail
 * view. The base status machine moves Init to FADE, Fade to EXEC and Exec closes the menu. Both
 * start handlers warn first when the mail vault is near full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FFOAPI;
using UnityEngine.UI;
using FFO_LocalMaster;

public class MenuMapQuestDetail : MainSubMenuBase
{
    const int WarehouseMaxCount = 200;
    /// <summary>
    /// The warning threshold is 200 - 10 = 190, so a vault count of 190 or more shows the popup
    /// first.
    /// </summary>
    const int CautionWarehouseMaxCount = 10;

    [SerializeField]
    private QuestDetail QuestDetail;

    [SerializeField]
    private Text QuestName;

    [SerializeField]
    private WareHouseOverVergePopup OverVergePopup;

    //--------

    void Awake()
    {
        //- MenuBaseのオーバーライド用 
        Initialized();
    }

    /// <summary>
    /// Start時処理
    /// </summary>
    private IEnumerator Start()
    {
        isInitialized = false;

        //- ステータス初期化

        Debug.Log("メインメニュー初期化");
        _Status = MENUSTATUS.INIT;

        var data = LocalMasterDataManager.GetQuest(MainMenu.QuestData.Quest.id);
        QuestName.text = data.name;

        QuestDetail.SetQuestDetail(MainMenu.QuestData.Quest, MainMenu.QuestData.Quest, null, null);

        isInitialized = true;

        yield return null;
    }


    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        if (!isInitialized)
        {
            return;
        }

    }

    protected override void Init()
    {
        _Status = MENUSTATUS.FADE;
    }

    /// <summary>
    /// Starts the map-detail tutorial, then switches to EXEC.
    /// </summary>
    protected override void Fade()
    {
        //- フェード完了時のステータス変更処置
        OutgameTutorialManager.StartScreen(OutgameTutorialManager.ScreenView.MapDetail);

        _Status = MENUSTATUS.EXEC;
    }

    protected override void Exec()
    {
        MenuClose();
    }

    public void OnTapSingle() {

        // In the warning case the navigation is handed to the popup as a callback, so it runs only
        // when the popup invokes it.
        if (OverVergePopup != null && MainMenu.Header.mailbox_vault_count >= WarehouseMaxCount - CautionWarehouseMaxCount)
        {// 警告数量
            OverVergePopup.Show(() => {
                MainMenu.AccessPartnersSelect();
            });
        }
        else
        {
            MainMenu.AccessPartnersSelect();
        }

    }

    public void OnTapCoop() {

        // Same vault check as OnTapSingle, leading to the co-op ready screen.
        if (OverVergePopup != null && MainMenu.Header.mailbox_vault_count >= WarehouseMaxCount - CautionWarehouseMaxCount)
        {// 警告数量
            OverVergePopup.Show(() => {
                MainMenu.AccessCoopQuestReady();
            });
        }
        else
        {
            MainMenu.AccessCoopQuestReady();
        }
    }

    //--------


}
