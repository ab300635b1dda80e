/*
 * Shows a yes/no confirmation dialog for one friend and builds a preview item of that friend under
 * FriendPos. Show must run before either tap handler because both handlers read FriendData. The
 * Yes path passes the friend's uid to the stored callback, and the No path calls its callback with
 * no arguments. Both paths then destroy the preview item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// フレンド削除確認ポップアップ
/// </summary>
public class FriendConfirmationPopup : PopUpBase
{

    #region SerializeField
    [SerializeField]
    private Transform FriendPos;
    #endregion

    #region PrivateVariable
    private FriendScrollItem FriendData;            //情報
    /// <summary>
    /// Either callback may be null, so each tap handler checks before calling it.
    /// </summary>
    private Action<int> YesCallBack;        //ポップアップ消えた後のコールバック
    private Action NoCallBack;        //ポップアップ消えた後のコールバック
    private bool isInitialized;
    #endregion


    IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;

        yield break;
    }

    void Update()
    {
        if (isInitialized == false)
            return;

    }

    /// <summary>
    /// ポップアップを表示
    /// </summary>
    public void Show(FFOAPI.Friend _friend, Action<int> _yesCbk, Action _noCbk)
    {
        DispGenericDialog_YesNo(true, ShowStyle.Scale, OnTapYes, OnTapNo);
        YesCallBack = _yesCbk;
        NoCallBack = _noCbk;


        FriendData = FriendScrollItem.Create();
        FriendData.InitByDefault(FriendPos,_friend, true);
    }

    private void OnTapYes()
    {
        if(YesCallBack != null)
            YesCallBack(FriendData.GetFriendData.uid);

        // Destroy is reached only after the callback returns.
        Destroy(FriendData.gameObject);
    }

    private void OnTapNo()
    {
        if (NoCallBack != null)
            NoCallBack();

        Destroy(FriendData.gameObject);
    }
}
