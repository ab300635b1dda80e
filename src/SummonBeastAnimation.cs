/*
 * Runs a summon cutscene driven by an Animator and by static state shared through
 * ActorSkillManager and FFOPhotonClient. Awake resolves references, moves root particle systems to
 * unscaled time and reads the player's points. OnEnable starts the CheckedAnim watchdog, and Start
 * sets the single or online parameters, online waiting for the summon to be marked awake. Update
 * then flags the cutscene as playing once the Animator is ready, counts taps that spend points,
 * and after the support phase writes each player's count and the play flag. The watchdog ends the
 * cutscene when the end object is shown or after 20 unscaled seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SummonBeastAnimation : MonoBehaviour
{
    /// <summary>
    /// Points spent per counted tap; taps stop once fewer remain. Example: 70 points allow three
    /// taps, leaving 10.
    /// </summary>
    const int SUPPORT_COST = 20;

    const string Base_Layer = "Base Layer";

    const string Key_Single = "Single";
    const string Key_Client = "client";
    const string Key_Play   = "play";
    const string Key_MemberCount = "member_count";
    const string Key_CalPow01    = "cal_01_pow";
    const string Key_CalPow02    = "cal_02_pow";
    const string Key_CalPow03    = "cal_03_pow";
    const string Key_Kasei       = "kasei";
    const string Key_MaxPowCount = "Max_pow_count";
    const string Key_Awake       = "awake";

    public Animator ControlAnimator;
    public GameObject EndFlagObject;
    public List<Image> CharaIcons = new List<Image>();
    /// <summary>
    /// Upper bound on counted taps in one cutscene.
    /// </summary>
    public int TapMaxCount = 5;

    public SummonAudioData EffectSe;
    public SummonAudioData TapSe;

    /// <summary>
    /// Filled by SetUnscaledEffect with every child ParticleSystem, inactive ones included.
    /// </summary>
    private List<ParticleSystem> _ps = new List<ParticleSystem>();
    /// <summary> パーティクルの管理(UnscaledTime対応用) </summary>
    public List<ParticleSystem> MyParticles { get { return _ps; } set { _ps = value; } }


    private bool playFlag;
    /// <summary> アニメーション再生フラグ </summary>
    public bool IsPlay { get { return playFlag; } set { playFlag = value; } }

    private bool tapEventFlag;
    /// <summary> タップイベント再生フラグ </summary>
    public bool IsTapEvent
    {
        get
        {
            // Offline this always reads false, so TapEvent ignores input; the stored flag is still
            // written.
            if (FFOPhotonClient.IsOnlinePlaying)
            {
                return tapEventFlag;
            }
            return false;
        }
        set { tapEventFlag = value; }
    }

    private ActionEventDelegate _actionEventDelegate;
    public ActionEventDelegate actionEventDelegate { get { return _actionEventDelegate; } set { _actionEventDelegate = value; } }

    #region private Field

    /// <summary> キャッシュ用 </summary>
    private int _BaseLayerIndex = -1; 
    /// <summary>
    /// -1 marks a parameter not yet hashed; each property below fills its field on first read with
    /// Animator.StringToHash of its key.
    /// </summary>
    private int _SinhleID    = -1;
    private int _CluebtID    = -1;
    private int _PlayID      = -1;
    private int _MemberCountID = -1;
    private int _CalPow01ID    = -1;
    private int _CalPow02ID    = -1;
    private int _CalPow03ID    = -1;
    private int _TapEffectID   = -1;
    private int _MaxPowCountID = -1;
    private int _AwakeID       = -1;
    /// <summary> プレイヤーの持つサポートポイント </summary>
    private int localSummonPoint;
    /// <summary>
    /// Unscaled seconds that CheckedAnim counts toward its 20 s limit; reset in Awake, OnEnable and
    /// InitializationTapEvent.
    /// </summary>
    private float deltaTime;
    /// <summary> タップ回数 </summary>
    private int tapCount;
    /// <summary>
    /// Set on press and required on release, so a release with no press seen while tapping was open
    /// counts nothing.
    /// </summary>
    private bool isTouch;
    /// <summary> animator.update停止対策 召喚獣登場フラグ </summary>
    private bool isAwake;
    #endregion

    #region property

    /// <summary> Animatorのレイヤー(Base Layer)キャッシュ用 </summary>
    private int BaseLayerIndex
    {
        get
        {
            // Stays -1 while ControlAnimator is null, and the lookup is retried on the next read.
            if (_BaseLayerIndex == -1)
            {
                if (ControlAnimator != null)
                {
                    _BaseLayerIndex = ControlAnimator.GetLayerIndex(Base_Layer);
                }
            }
            return _BaseLayerIndex;
        }
    }

    private string IdleStateName
    {
        get
        {
            // Online, IsReadyAnim waits until the base layer is in this state.
            return "prd_SB_coop_play_idle";
        }
    }

    /// <summary> Animatorのパラメータ(single)キャッシュ用 </summary>
    private int SinhleID
    {
        get
        {
            if (_SinhleID == -1)
            {
                _SinhleID = Animator.StringToHash(Key_Single);
            }
            return _SinhleID;
        }
    }

    /// <summary> Animatorのパラメータ(client)キャッシュ用 </summary>
    private int CluebtID
    {
        get
        {
            if (_CluebtID == -1)
            {
                _CluebtID = Animator.StringToHash(Key_Client);
            }
            return _CluebtID;
        }
    }

    /// <summary> Animatorのパラメータ(play)キャッシュ用 </summary>
    private int PlayID
    {
        get
        {
            if (_PlayID == -1)
            {
                _PlayID = Animator.StringToHash(Key_Play);
            }
            return _PlayID;
        }
    }

    /// <summary> Animatorのパラメータ(member_count)キャッシュ用 </summary>
    private int MemberCountID
    {
        get
        {
            if (_MemberCountID == -1)
            {
                _MemberCountID = Animator.StringToHash(Key_MemberCount);
            }
            return _MemberCountID;
        }
    }

    /// <summary> Animatorのパラメータ(cal_01_pow)キャッシュ用 </summary>
    private int CalPow01ID
    {
        get
        {
            if (_CalPow01ID == -1)
            {
                _CalPow01ID = Animator.StringToHash(Key_CalPow01);
            }
            return _CalPow01ID;
        }
    }

    /// <summary> Animatorのパラメータ(cal_02_pow)キャッシュ用 </summary>
    private int CalPow02ID
    {
        get
        {
            if (_CalPow02ID == -1)
            {
                _CalPow02ID = Animator.StringToHash(Key_CalPow02);
            }
            return _CalPow02ID;
        }
    }

    /// <summary> Animatorのパラメータ(cal_03_pow)キャッシュ用 </summary>
    private int CalPow03ID
    {
        get
        {
            if (_CalPow03ID == -1)
            {
                _CalPow03ID = Animator.StringToHash(Key_CalPow03);
            }
            return _CalPow03ID;
        }
    }

    /// <summary> Animatorのパラメータ(kasei)キャッシュ用 </summary>
    private int TapEffectID
    {
        get
        {
            if (_TapEffectID == -1)
            {
                _TapEffectID = Animator.StringToHash(Key_Kasei);
            }
            return _TapEffectID;
        }
    }

    /// <summary> Animatorのパラメータ(Max_pow_count)キャッシュ用 </summary>
    private int MaxPowCountID
    {
        get
        {
            if (_MaxPowCountID == -1)
            {
                _MaxPowCountID = Animator.StringToHash(Key_MaxPowCount);
            }
            return _MaxPowCountID;
        }
    }

    /// <summary> Animatorのパラメータ(awake)キャッシュ用 </summary>
    private int AwakeID
    {
        get
        {
            if (_AwakeID == -1)
            {
                _AwakeID = Animator.StringToHash(Key_Awake);
            }
            return _AwakeID;
        }
    }

    #endregion

    #region MonoBehaviour Message

    void Awake()
    {
        if (EndFlagObject == null)
        {
            // Without an end object the component disables itself, so neither OnEnable nor the
            // CheckedAnim coroutine it starts, both of which read it, will run.
            Transform end = transform.FindChild("end");
            if (end)
            {
                EndFlagObject = end.gameObject;
            }
            else
            {
                enabled = false;
            }
        }

        if (ControlAnimator == null)
        {
            ControlAnimator = gameObject.GetComponent<Animator>();
        }

        if (CharaIcons.Count == 0)
        {
            // Looks up friend_01 to friend_04 and skips missing ones, so the list can hold fewer
            // than four; Start assumes it has at least as many icons as player textures.
            for (int i = 1; i < 5; i++)
            {
                Transform target = transform.Find("UI/Canvas/client/friend_" + i.ToString("00"));
                if (target != null)
                {
                    Image icon = target.GetComponent<Image>();
                    CharaIcons.Add(icon);
                }
            }
        }

        SetUnscaledEffect();
        InitializationTapEvent();
        deltaTime = 0;
    }

    void OnEnable()
    {
        // Each enable restarts the cutscene state: the watchdog clock is zeroed, the end object is
        // hidden so the watchdog does not stop at once, and isAwake is cleared so Update stays
        // idle until it is set again.
        StopCoroutine(CheckedAnim());
        deltaTime = 0;
        IsPlay = true;
        isAwake = false;
        EndFlagObject.SetActive(false);
        StartCoroutine(CheckedAnim());
    }

    IEnumerator Start()
    {
         // Offline there is nobody to wait for, so the single and awake parameters are set and the
         // effect sound starts immediately.
         if(FFOPhotonClient.IsOnlinePlaying)
         {
             ControlAnimator.SetBool(SinhleID, false);
         }
         else
         { 
            // シングル
            ControlAnimator.SetBool(SinhleID, true);
            ControlAnimator.SetBool(AwakeID, true);
            isAwake = true;
            PlaySeSummon(EffectSe.AudioName, EffectSe.DelayTime);
            yield break;
         }
        


        // Counts the other players: 4 connected gives 3; anything below 0 clamps to 0.
        int playerCount = (FFOPhotonClient.ConnectedPlayerNum - 1);

        if (playerCount < 0)
        {
            playerCount = 0;
        }

        ControlAnimator.SetInteger(MemberCountID, playerCount);

        // どのプレイヤーを使って召喚を行ったか確認する
        if (ActorSkillManager.isCallSummonMySelf())
        {
            // Only the summoning client fills the icons, building each Sprite from the whole
            // texture with a centred pivot, then announces through SyncSummonAnimAwake that the
            // animation may start.
            ControlAnimator.SetBool(CluebtID, true);
            Texture2D[] texture = ActorManager.GetActivePlayerCharaIcons();
            for (int i = 0; i < texture.Length; i++)
            {
                Sprite texture_sprite = Sprite.Create(texture[i], new Rect(0, 0, texture[i].width, texture[i].height), new Vector2(0.5f, 0.5f));
                CharaIcons[i].sprite = texture_sprite;
                CharaIcons[i].preserveAspect = true;
            }
            ActorSkillManager.SyncSummonAnimAwake(true);
        }
        else
        {
            ControlAnimator.SetBool(CluebtID, false);
        }

        // 送れてくる召喚animontionをawakeさせるために、Systemを見る
        float deltaTime = 0;
        // Other clients wait here for that announcement for up to 3 unscaled seconds; on timeout
        // the flag is set locally so the cutscene proceeds anyway. This local deltaTime hides the
        // field that CheckedAnim uses.
        while (ActorSkillManager.isSummonAnimAwake == false)
        {
            deltaTime += Time.unscaledDeltaTime;
            if (deltaTime >= 3f)
            {
                ActorSkillManager.isSummonAnimAwake = true;
                break;
            }
            yield return null;
        }

        ControlAnimator.SetBool(AwakeID, true);
        PlaySeSummon(EffectSe.AudioName, EffectSe.DelayTime);
        isAwake = true;
        yield break;
    }

    void Update()
    {
        // Set before the early returns, so shaders reading _UnscaledTime keep advancing even when
        // the cutscene is not playing.
        Shader.SetGlobalFloat("_UnscaledTime", Time.realtimeSinceStartup);
        if (IsPlay == false) { return; }
        if (isAwake == false) { return; }

        // Marks the cutscene as playing the first time the Animator is ready; TapEvent does
        // nothing until this flag is set.
        if (IsReadyAnim())
        {
            ActorSkillManager.isPlayingSummonAnim = true;
        }

        TapEvent();

        // 現状、MAX表示に切り替わった時点で自分を含めた全プレイヤーが入力済みである状態になっていることが前提なので、
        // 一人が入力したタイミングで次のアニメーションに移行しても問題ない
        NextAnimationStatus();
    }

    #endregion

    #region Method

    /// <summary>
    /// 描画モードをUnscaledTimeに設定
    /// </summary>
    private void SetUnscaledEffect()
    {
        // Only root systems, whose parent has no ParticleSystem, get UnscaledEffectSystem, so each
        // particle hierarchy receives one.
        transform.GetComponentsInChildren<ParticleSystem>(true, _ps);
        for (int i = 0; i < _ps.Count; i++)
        {
            Transform parent = _ps[i].transform.parent;
            if (parent != null)
            {
                ParticleSystem ps = parent.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    continue;
                }
            }

            _ps[i].gameObject.AddComponent<UnscaledEffectSystem>();
        }
    }

    /// <summary>
    /// 金枠の状態を初期化
    /// </summary>
    private void InitializationTapEvent()
    {
        IsTapEvent = true;
        deltaTime = 0;
        tapCount = 0;
        PlayerController myPlayer = ActorManager.MyPlayerController;
        // A snapshot of the player's points; with no player it is 0, which is below SUPPORT_COST,
        // so no taps count.
        localSummonPoint = myPlayer != null ? myPlayer.SummonPoint : 0;//SPは別のもの、回数を制限
    }

    /// <summary>
    /// Animatorの遷移に渡すパラメータを設定
    /// </summary>
    private void SetAnimationParam()
    {
         // Sets the same parameters as Start, but without waiting for the summoner's announcement
         // or filling the icons.
         if(FFOPhotonClient.IsOnlinePlaying)
         {
             ControlAnimator.SetBool(SinhleID, false);
         }
         else
         { 
             // シングル
             ControlAnimator.SetBool(SinhleID, true);
             ControlAnimator.SetBool(AwakeID, true);
             isAwake = true;
             return;
         }

        // どのプレイヤーを使って召喚を行ったか確認する
        if (ActorSkillManager.isCallSummonMySelf())
        {
            ControlAnimator.SetBool(CluebtID, true);
        }
        else
        {
            ControlAnimator.SetBool(CluebtID, false);
        }

        int playerCount = FFOPhotonClient.ConnectedPlayerNum - 1;
        if (playerCount < 0)
        {
            playerCount = 0;
        }
        ControlAnimator.SetInteger(MemberCountID, playerCount);

        // 体力の所で待ち状態にさせるために、召喚結果通知に送りflagは必ず送る。
        ControlAnimator.SetBool(AwakeID, true);
        isAwake = true;
    }

    /// <summary>
    /// 召喚獣の既定の登場アニメーションを真っ当し終える前に、
    /// UIで終了が通知された場合は、盤面に不具合が起きるのを回避するため、
    /// UIからの通知を元に、召喚獣の登場アニメーションを終了させる
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckedAnim()
    {
        while (IsPlay)
        {
            // Both exits run the same teardown: stop the loop, clear the shared playing flag, stop
            // the effect sound and notify actionEventDelegate once.
            if (EndFlagObject.activeSelf)
            {
                IsPlay = false;
                ActorSkillManager.isPlayingSummonAnim = false;
                SotpSeSummon(EffectSe.AudioName);
                if (actionEventDelegate != null)
                {
                    actionEventDelegate();
                }
                break;
            }

            deltaTime += Time.unscaledDeltaTime;
            // Fallback end after 20 unscaled seconds, so the cutscene finishes even if the end
            // object never appears.
            if (deltaTime >= 20)
            {
                IsPlay = false;
                ActorSkillManager.isPlayingSummonAnim = false;
                SotpSeSummon(EffectSe.AudioName);
                if (actionEventDelegate != null)
                {
                    actionEventDelegate();
                }
                break;
            }

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// 金枠タップ
    /// </summary>
    private void TapEvent()
    {
        if (ActorSkillManager.isPlayingSummonAnim == false) { return; }

        // Once TapMaxCount taps are counted or points fall below SUPPORT_COST, IsTapEvent is
        // closed and stays closed until InitializationTapEvent reopens it.
        if (IsTapEvent == false) { return; }
        // 召喚獣登場アニメーション
        if (tapCount >= TapMaxCount || localSummonPoint < SUPPORT_COST)
        {
            // 最大まで入力された時
            IsTapEvent = false;
            return;
        }

        // マウス入力
        if (Input.GetMouseButtonDown(0))
        {
            isTouch = true;
            // Returning on press skips touch handling for that frame.
            return;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (isTouch)
            {
                // A tap counts on release: it adds one, fires the tap trigger and sound, reports
                // the count capped at TapMaxCount and spends SUPPORT_COST points.
                tapCount++;
                PlayTapEffect();
                PlaySeSummon(TapSe.AudioName, TapSe.DelayTime);
                ActorSkillManager.SetResultSummonState(tapCount > TapMaxCount ? TapMaxCount : tapCount);
                UpdateSummonGuge(SUPPORT_COST);
            }
            isTouch = false;
        }

        // タッチ入力
        if (Input.touchCount == 1)
        {
            // Only a single touch is handled; with two or more fingers down nothing counts.
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                isTouch = true;
            }

            if (touch.phase == TouchPhase.Ended && isTouch)
            {
                tapCount++;
                PlayTapEffect();
                PlaySeSummon(TapSe.AudioName, TapSe.DelayTime);
                ActorSkillManager.SetResultSummonState(tapCount > TapMaxCount ? TapMaxCount : tapCount);
                UpdateSummonGuge(SUPPORT_COST);
                isTouch = false;
            }
        }
    }

    private void UpdateSummonGuge(int _cost)
    {
        // Points are spent only when enough remain, so the value never goes below zero.
        if (localSummonPoint >= _cost)
        {
            localSummonPoint -= _cost;
        }
    }

    /// <summary>
    /// 炎エフェクトの再生
    /// </summary>
    private void PlayTapEffect()
    {
        if (ControlAnimator == null)
        {
            return;
        }

        ControlAnimator.SetTrigger(TapEffectID);
    }

    /// <summary>
    /// 召喚獣登場演出再生可能
    /// </summary>
    /// <returns></returns>
    private bool IsReadyAnim()
    {
        // Online the Animator must also be in the idle state before the cutscene counts as
        // playing; offline it is ready as soon as the flag is clear.
        if (FFOPhotonClient.IsOnlinePlaying)
        {
            if (ActorSkillManager.isPlayingSummonAnim == true) { return false; }
            if (ControlAnimator.GetCurrentAnimatorStateInfo(BaseLayerIndex).IsName(IdleStateName) == false) { return false; }
        }
        else
        {
            if (ActorSkillManager.isPlayingSummonAnim == true) { return false; }
        }
        return true;
    }

    /// <summary>
    /// 強制的にアニメーションを初期化
    /// </summary>
    private void ReloadAnimation()
    {
        // Rebind resets the Animator's bindings and state before the tap and watchdog state are
        // reset the same way OnEnable does.
        ControlAnimator.Rebind();
        SetUnscaledEffect();
        InitializationTapEvent();

        StopCoroutine(CheckedAnim());
        IsPlay = true;
        isAwake = false;
        EndFlagObject.SetActive(false);
        StartCoroutine(CheckedAnim());
    }

    private void NextAnimationStatus()
    {
        // Runs only after the support phase ends; online the play bool set at the end stops it
        // repeating, while offline it runs every frame.
        if (ActorSkillManager.isSuportEnd == false) { return; }
        if (ControlAnimator.GetBool(PlayID)) { return; }
        int max = -1;
        // Example: counts 2, 5, 1 set cal_01_pow 2, cal_02_pow 5, cal_03_pow 1 and Max_pow_count
        // 5; entries past the third only affect the maximum, and an empty list leaves
        // Max_pow_count unset.
        for (int i = 0; i < ActorSkillManager.SupportUserCount.Count; i++)
        {
            int count = ActorSkillManager.SupportUserCount[i].SupportCount;
            Debug.Log("<color=yellow>サポート回数" + count + "</color>");
            SetAnimParamByCalPow(i + 1, count);
            if (max < count)
            {
                max = count;
            }
        }
        SetAnimParamByMaxPowCount(max);

        SetAnimParamByPlay();
    }

    private void SetAnimParamByCalPow(int _player, int _count)
    {
        switch (_player)
        {
            case 1:
                ControlAnimator.SetInteger(CalPow01ID, _count);
                break;
            case 2:
                ControlAnimator.SetInteger(CalPow02ID, _count);
                break;
            case 3:
                ControlAnimator.SetInteger(CalPow03ID, _count);
                break;
        }
    }

    private void SetAnimParamByMaxPowCount(int _count)
    {
        if (_count < 0)
        {
            return;
        }
        ControlAnimator.SetInteger(MaxPowCountID, _count);
    }

    private void SetAnimParamByPlay()
    {
        if (FFOPhotonClient.IsOnlinePlaying)
        {
            ControlAnimator.SetBool(PlayID, true);
        }
    }

    /// <summary>
    /// アニメーションに紐づいたサウンドを再生
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="_delay"></param>
    public void PlaySeSummon(string _name, float _delay)
    {
        if (string.IsNullOrEmpty(_name))
        {
            return;
        }

        // Plays at the global volume after _delay; empty names were skipped above.
        AudioObject audioObject = AudioController.Play(_name, AudioController.GetGlobalVolume(), _delay, 0f);
    }

    /// <summary>
    /// アニメーションに紐づいたサウンドを止める
    /// </summary>
    /// <param name="_name"></param>
    public void SotpSeSummon(string _name)
    {
        AudioController.Stop(_name);
    }

    [System.Serializable]
    public class SummonAudioData
    {
        /// <summary>
        /// ミリセカンド
        /// </summary>
        public float DelayTime;
        /// <summary>
        /// Left empty, PlaySeSummon skips the sound.
        /// </summary>
        public string AudioName = string.Empty;
    }

    #endregion

    /// <summary>
    /// Signature of the callback CheckedAnim invokes once when the cutscene ends.
    /// </summary>
    public delegate void ActionEventDelegate();
}
