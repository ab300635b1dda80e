/*
 * Turns an indicator toward the HUD position of the automatic destination and fades it in or out
 * through a CanvasGroup. Setting IsActive starts a fade coroutine. Each fade takes a new serial
 * number, and a fade that a newer one overtakes stops writing alpha and skips its final steps.
 * Update leaves the rotation alone while a fade is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using NORVIRIX;

public class HUDDirectionIndicator : MonoBehaviour
{

    [SerializeField]
    private CanvasGroup DirectionCanvasGroup = null;

    /// <summary>
    /// 演出再生中フラグ.
    /// </summary>
    private bool IsFade;

    /// <summary>
    /// Number of the most recently started fade.
    /// </summary>
    private int fadeSerial;

    GameObject __GObj;
    private GameObject GObj
    {
        get
        {
            if (__GObj == null)
            {
                __GObj = gameObject;
            }
            return __GObj;
        }
    }

    /// <summary>
    /// 初期化完了判定
    /// </summary>
    private bool isInitialized;

    public bool IsActive
    {
        get
        {
            return GObj.activeSelf;
        }
        set
        {
            // The getter reads activeSelf, so it turns true as soon as a fade-in starts and false
            // only after a fade-out completes.
            NORVIRIX.CoroutineManager.StartCR(ActivateCR(value));
        }
    }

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

        // Rotation is frozen while a fade is running.
        if (IsFade)
        {
            return;
        }

        if(ActorManager.GetAutoDestination() == null)
        {
            return;
        }
        // ターゲットへのベクターをスクリーン座標系に射影して単位化したものから回転角度を算出.
        Vector3 vec3 = InGameHUD.WorldToHUDTransPoint(ActorManager.GetAutoDestination().position);
        vec3 = vec3.normalized;
        // Turns the indicator so that its up axis points along the direction from the HUD origin
        // to the destination's projected point.
        this.transform.rotation = Quaternion.FromToRotation(Vector3.up, vec3);
    }

    IEnumerator ActivateCR(bool _isActive)
    {
        float start = 0.0f;
        float end = 0.0f;
        float current = 0.0f;
        // Claims a new serial, so any older fade sees a mismatch and stops.
        int serial = ++fadeSerial;

        IsFade = true;

        if (_isActive)
        {
            start = 0f;
            end = 1f;
            GObj.SetActive(true);
        }
        else
        {
            start = 1f;
            end = 0f;
        }

        yield return NORVIRIX.CoroutineManager.StartCR(
            Fade.FloatFade(
                (float _f) =>
                {
                    // A superseded fade leaves the alpha to the newer one.
                    if (serial != fadeSerial) return;
                    current = Fade.Lerp(start, end, _f, Easing.Linear);
                    DirectionCanvasGroup.alpha = current;
                },
                0.15f,
                true));

        // Without this check, an overtaken fade-out could deactivate the object or clear IsFade
        // during a newer fade. Example: a fade-out takes serial 1, then a fade-in takes serial 2;
        // when serial 1's wait ends it exits here, and the object stays visible.
        if (serial != fadeSerial) yield break;

        if (!_isActive)
        {
            GObj.SetActive(false);
        }

        IsFade = false;
    }

    #region "外部から呼ばれる系".
    /// <summary>
    /// 方向表示インジゲーター有効化.
    /// </summary>
    public void Activate()
    {
        // Shows the object with no fade, so the CanvasGroup keeps whatever alpha the last fade
        // left.
        gameObject.SetActive(true);
    }
    #endregion
}
