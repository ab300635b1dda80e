/*
 * Plays a colour tween on a flash image when damage is taken and ignores further requests until
 * the end callback clears the playing flag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HUDDamageFlash : MonoBehaviour
{
    [SerializeField]
    private GameObject FlashImageObj = null;

    [SerializeField]
    private TweenColor FlashTweenColor = null;

    /// <summary>
    /// 演出再生中フラグ.
    /// </summary>
    private Boolean IsFlash;

    /// <summary>
    /// 初期化完了判定
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    IEnumerator Start()
    {
        isInitialized = false;

        isInitialized = true;
        yield break;
    }

    /// <summary>
    /// Update は毎フレーム呼びだされます。
    /// </summary>
    void Update()
    {
        if (!isInitialized) return;
    }

    #region "外部から呼ばれる系".
    /// <summary>
    /// ダメージフラッシュ有効化.
    /// </summary>
    public void DamegeFlashActivate()
    {
        // 演出再生中なら処理しない.
        if (IsFlash)
        {
            return;
        }

        FlashImageObj.SetActive(true);
        // Rewinding before Play restarts the tween from its first colour, even if an earlier run
        // left it somewhere else.
        FlashTweenColor.ResetToBeginning();
        FlashTweenColor.Play();

        // Stays set until DamageFlashEnd runs; until then every later activation returns early.
        IsFlash = true;
    }

    /// <summary>
    /// ダメージフラッシュ 演出再生終了コールバック.
    /// </summary>
    public void DamageFlashEnd()
    {
        // Hides the image and lets the next activation play.
        FlashImageObj.SetActive(false);

        IsFlash = false;
    }
    #endregion


}
