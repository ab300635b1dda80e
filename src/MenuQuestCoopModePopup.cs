/*
 * Popup with two choices for a co-op quest. Each tap records on QuestReadyManager.IsCoopCreate
 * whether the player creates (true) or joins (false), opens the co-op quest-ready screen through
 * MainMenu, and closes the dialog.
 */
using UnityEngine;
using System.Collections;

public class MenuQuestCoopModePopup : PopUpBase
{
    bool isInitialized = false;

    IEnumerator Start()
    {
        isInitialized = false;
        isInitialized = true;
        yield break;
    }

    void Update()
    {
        if (!isInitialized)
            return;
    }

    public void Show()
    {
        DispGenericDialog_Close(true, ShowStyle.Scale, null);
    }

    // タップ_作成
    public void OnTapCreate()
    {
        QuestReadyManager.IsCoopCreate = true;
        MainMenu.AccessCoopQuestReady();
        OnTapGenericDialogCloseButton();
    }

    // タップ_参加
    public void OnTapJoin()
    {
        QuestReadyManager.IsCoopCreate = false;
        MainMenu.AccessCoopQuestReady();
        OnTapGenericDialogCloseButton();
    }

}
