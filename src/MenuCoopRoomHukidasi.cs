/*
 * Drives a speech bubble tied to a unit. Activate makes it visible and grows it from ActivateFrom
 * to ActivateTO along a curve. Update starts hiding it once MenuCoopRoomRadioChat.HukidasiDispTime
 * seconds have passed since LastModifiedTime. Hiding runs in two steps: Deactivate plays the
 * TweenScale, and DeactivateScaleAnimeEnd then deactivates the object. LastModifiedTime,
 * TargetTrans and the target ID have public setters for callers; the bubble itself only resets the
 * time in Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 協力プレイ吹き出しクラス
/// </summary>
public class MenuCoopRoomHukidasi : MonoBehaviour
{
    /// <summary>Transform</summary>
    private RectTransform __Trans;
    /// <summary>GameObject</summary>
    private GameObject __GObj;

    /// <summary>吹き出し補正値</summary>
    [SerializeField]
    private float _AddPosY;

    /// <summary>
    /// 吹き出し表示時のサイズ（始点）
    /// </summary>
    [SerializeField]
    private Vector3 ActivateFrom;

    /// <summary>
    /// 吹き出し表示時のサイズ（終点）
    /// </summary>
    [SerializeField]
    private Vector3 ActivateTO;

    /// <summary>
    /// サイズの補間アニメーションカーブ
    /// </summary>
    [SerializeField]
    private AnimationCurve ActivateAnimeCurve;
    /// <summary>
    /// アニメーション時間
    /// </summary>
    [SerializeField]
    private float ActivateAnimeTime;

    /// <summary>
    /// 吹き出し非表示時に利用するアニメーション
    /// </summary>
    [SerializeField]
    private TweenScale DeactivateAnime;

    /// <summary>
    /// 対象ユニットのTransform
    /// </summary>
    [SerializeField]
    private Transform _TargetTrans;

    /// <summary>
    /// チャットアイコン画像
    /// </summary>
    [SerializeField]
    private Image _ChatIcon;

    /// <summary>
    /// チャットアイコン画像のRectTransform
    /// </summary>
    [SerializeField]
    private RectTransform _ChatFramTrans;

    /// <summary>
    /// Transform
    /// </summary>
    public RectTransform Trans
    {
        get
        {

            // Cached on first access, so GetComponent runs only while the cache is null.
            if (__Trans == null)
            {
                __Trans = GetComponent<RectTransform>();
            }
            return __Trans;
        }
    }
    /// <summary>
    /// GameObject
    /// </summary>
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
    /// 吹き出し補正値
    /// </summary>
    public float AddPosY
    {
        get { return _AddPosY; }
        set { _AddPosY = value; }
    }
    /// <summary>
    /// 前に表示処理が呼ばれた時間
    /// </summary>
    public float LastModifiedTime
    {
        get;
        set;
    }
    /// <summary>
    /// 吹き出し情報を表示するユニットのTransform
    /// </summary>
    public Transform TargetTrans
    {
        get { return _TargetTrans; }
        set { _TargetTrans = value; }
    }
    /// <summary>
    /// フキダシが属するユニットのPhotonID
    /// </summary>
    public int TargetID
    {
        get;
        private set;
    }

    /// <summary>
    /// チャットアイコン画像
    /// </summary>
    public Image ChatIcon
    {
        get { return _ChatIcon; }
        set { _ChatIcon = value; }
    }

    /// <summary>
    /// チャットアイコン画像のRectTransform
    /// </summary>
    public RectTransform ChatFramTrans
    {
        get
        {
            // If no frame transform is assigned in the inspector, falls back to the chat icon's
            // own RectTransform.
            if (_ChatFramTrans == null)
            {
                _ChatFramTrans = _ChatIcon.GetComponent<RectTransform>();
            }
            return _ChatFramTrans;
        }
    }

    /// <summary>
    /// 初期化済みフラグ
    /// </summary>
    bool isInitialized;
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
	IEnumerator Start ()
    {
        // Starts hidden with time 0, so the bubble stays off until Activate is called.
        isInitialized = false;
        LastModifiedTime = 0f;
        GObj.SetActive(false);
        isInitialized = true;
        yield break;
	}
    /// <summary>
    /// 更新処理
    /// </summary>
	void Update ()
    {
        if (!isInitialized)
        {
            return;
        }
        // Only a visible bubble counts down.
        if (!GObj.activeSelf)
        {
            return;
        }
        // Example: with LastModifiedTime 10 and a display time of 3, hiding starts on the first
        // frame where Time.time exceeds 13, unless the time was refreshed before then.
        if (Time.time > LastModifiedTime + MenuCoopRoomRadioChat.HukidasiDispTime)
        {
            // An enabled tween means a hide is already playing, so it is not restarted every
            // frame.
            if (!DeactivateAnime.enabled)
            {
                Deactivate();
            }
        }
	}

    /// <summary>
    /// 吹き出しの表示処理
    /// </summary>
    public void Activate()
    {
        GObj.SetActive(true);
        // Stops a hide tween that is playing; this also makes Update's check see no hide in
        // progress.
        if (DeactivateAnime.enabled)
        {
            DeactivateAnime.enabled = false;
        }
        
        StartCoroutine(ActivateCR());
    }
    /// <summary>
    /// 表示アニメーション
    /// </summary>
    /// <returns></returns>
    private IEnumerator ActivateCR()
    {
        // Scale is From + (To - From) * curve(f); for example, From (0,0,0), To (1,1,1) and a
        // curve value of 0.5 give a scale of 0.5 on each axis.
        Vector3 sizeDiff = ActivateTO - ActivateFrom;

        transform.localScale = ActivateFrom;
        yield return StartCoroutine(NORVIRIX.Fade.FloatFade((f) => {
            float rate = ActivateAnimeCurve.Evaluate(f);
            transform.localScale = ActivateFrom + sizeDiff * rate;
        }, ActivateAnimeTime, true));
        // Snaps to the exact end scale in case the last interpolated value fell short of it.
        transform.localScale = ActivateTO;
    }

    /// <summary>
    /// 非表示処理
    /// </summary>
    private void Deactivate()
    {
        // Rewinds before playing, so every hide starts from the tween's starting scale.
        DeactivateAnime.ResetToBeginning();
        DeactivateAnime.Play();
    }

    /// <summary>
    /// 吹き出しが属するユニットのPhotonIDを設定する
    /// </summary>
    /// <param name="_id">PhotonID</param>
    public void SetTargetID(int _id)
    {
        TargetID = _id;
    }

    /// <summary>
    /// 非表示アニメーション終了時のcallBack
    /// </summary>
    public void DeactivateScaleAnimeEnd()
    {
        // Completes the hide; until this runs, the object stays active even after the tween has
        // played.
        GObj.SetActive(false);
    }
}
