/*
 * Shows a popup with an ability's details, filled either from an ability ID alone or from a unit
 * ability together with its unit. Both Show overloads open the dialog with OnTapClose as its close
 * handler, turn off the player preview camera and store a close callback. OnTapClose runs that
 * callback, destroys Icon and turns the camera back on, so the camera stays off for exactly as
 * long as the popup is open.
 */
using UnityEngine;
using System.Collections;
using System;
using FFO_LocalMaster;
using UnityEngine.UI;

public class AbilityDetailPopup : PopUpBase {

    [SerializeField]
    private AbilityTopAbilityDetailView Detail;

    private GameObject Icon;

    private Action CloseCallBack;

    readonly Vector2 ACTIVE_FRAME_SIZE = new Vector2(836, 782);
    readonly Vector2 PASSIVE_FRAME_SIZE = new Vector2(836, 680);
    #region Mono methods
    private bool isInitialized;

    IEnumerator Start()
    {
        // 一度falseにする
        isInitialized = false;

        // isInitializedをtrueにする
        isInitialized = true;

        yield break;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        if (!isInitialized)
            return;
    }
    #endregion
    /// <summary>
    /// ポップウィンドウを表示
    /// </summary>
    public void Show(int _abilityID, Action _closeCallBack = null)
    {
        DispGenericDialog_Close(true, ShowStyle.Scale, OnTapClose);
        PlayerPreviewDisp.PreviewCamera.enabled = false;

        // Each Show call replaces any callback stored by an earlier call, so only the last one
        // runs on close.
        CloseCallBack = _closeCallBack;

        // 設定もついでに
        Detail.SetAbility(_abilityID, null);
    }

    public void Show(FFO_LocalMaster.unit_abilitiesUnit_ability _unitAbility, FFOAPI.Unit _unit, Action _closeCallBack = null)
    {
        DispGenericDialog_Close(true, ShowStyle.Scale, OnTapClose);
        PlayerPreviewDisp.PreviewCamera.enabled = false;

        CloseCallBack = _closeCallBack;

        // 設定もついでに
        Detail.SetAbility(_unitAbility, _unit);
    }

    void OnTapClose()
    {
        if (CloseCallBack != null)
        {
            CloseCallBack();
        }
        // The callback is cleared after it runs, so a second close calls nothing.
        CloseCallBack = null;

        Destroy(Icon);
        PlayerPreviewDisp.PreviewCamera.enabled = true;
    }


}
