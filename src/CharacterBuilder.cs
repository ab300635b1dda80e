/*
 * Builds a character GameObject from a unit record and then drives how it looks on screen.
 * BuildCharacter starts a coroutine that creates the object and this component, then waits for
 * LoadCharacterCR to instantiate the armor model from an asset bundle. SetCharComponents then adds
 * the Animator and, for the two in-game modes, the physics, collision, networking and navigation
 * components. LoadWeapon and LoadSkill are separate calls: they fetch definitions and prefabs,
 * attach weapon models to hand bones, and register skills and their effects with ActorSkillManager
 * and ActorEffectManager. Once loading has finished, Update blinks the face and, in the victory
 * cut mode, raises a happy animation flag from time to time. BuildMode is fixed at build time and
 * decides the layers, the animator controllers and which components are added.
 */
using NORVIRIX;

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ModelName = System.String;
using BundleName = System.String;
using SkillID = System.Int32;


public class CharacterBuilder : MonoBehaviour
{
    /// <summary>
    /// Only IngamePlayer and IngameAlly receive gameplay components such as the Rigidbody,
    /// colliders, PhotonView, NavMeshAgent and weapon hit colliders. The other three modes stop
    /// after the Animator and layer are set, and get their controller from InitAnimation.
    /// </summary>
    public enum CharacterBuildModes
    {
        IngamePlayer,
        IngameAlly,
        Outgame,
        VictoryCut,
        Gacha,
    }

    /// <summary>
    /// Picks which hand bone a weapon model is parented to. GetWeaponRootPath maps any other value
    /// to the right hand.
    /// </summary>
    public enum WeaponRoots
    {
        RightHand,
        LeftHand,
    }

    /// <summary>
    /// The delay between victory cut happy motions is MotionIntervalMin plus up to
    /// MotionIntervalRandomRange seconds, so it falls between 6 and 10 seconds.
    /// </summary>
    const float MotionIntervalMin = 6.0f;
    const float MotionIntervalRandomRange = 4.0f;

    /// <summary>
    /// A blink starts 0.2 + 3.8 × Random.value seconds after the eyes reopen, which gives 0.2 to
    /// 4.0 seconds; for example, a Random.value of 0.5 gives 2.1 seconds.
    /// </summary>
    const float BlinkIntervalMin = 0.2f;
    const float BlinkIntervalRandomRange = 3.8f;
    /// <summary>
    /// How long the eyes stay closed before UpdateBlink reopens them.
    /// </summary>
    const float EyeClosedTime = 0.15f;

    // 顔アニメーション関連
    readonly Vector2 EyeOffsetOpen = new Vector2(0, 0);
    /// <summary>
    /// Closing the eyes moves the face material's main texture down by half its height; opening
    /// them returns it to no offset.
    /// </summary>
    readonly Vector2 EyeOffsetClose = new Vector2(0, 0.5f);
    /// <summary>
    /// Index into MainRenderer.materials of the face material, or -1 while it is unknown.
    /// LoadCharacterCR resets it so the next blink searches the new model.
    /// </summary>
    int FaceMaterialIndex = -1;


    // ガチャ関連用。 
    static readonly int DecisivePoseHash = Animator.StringToHash("kime");
    static readonly int JoyHash = Animator.StringToHash("set_joy2");
    static readonly int HappyHash = Animator.StringToHash("happy");

    static readonly int SetIdleHash = Animator.StringToHash("set_idle");

    /// <summary>
    /// Animator parameter hashes are computed once so that each SetBool call avoids hashing a
    /// string. These names must match the parameters in the loaded controllers.
    /// </summary>
    static readonly int OutGame_Home = Animator.StringToHash("home");
    static readonly int OutGame_In = Animator.StringToHash("set_in");
    static readonly int OutGame_Out = Animator.StringToHash("out");
    static readonly int OutGame_Attack = Animator.StringToHash("set_pounce");

    /// <summary>
    /// Set from IsMale in the out-game modes; the in-game path in InitAnimation always sets it to
    /// true.
    /// </summary>
    static readonly int IsMaleHash = Animator.StringToHash("IsMale");

    /// <summary>
    /// Integer parameter that the in-game controller reads to select the weapon category's
    /// animations.
    /// </summary>
    static readonly int WeaponIDHash = Animator.StringToHash("WeaponID");

    // キャラ用。全体を取る。
    Transform __Trans;
    /// <summary>
    /// Caches the transform so repeated access does not go through the engine property each time.
    /// </summary>
    public Transform Trans {
        get {
            if (__Trans == null)
            {
                __Trans = transform;
            }

            return __Trans;
        }
    }

    GameObject __GObj;
    public GameObject GObj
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

    Animator __Anim;
    /// <summary>
    /// A null result is not cached, so the lookup is retried until SetCharComponents has added the
    /// Animator.
    /// </summary>
    public Animator Anim
    {
        get
        {
            if (__Anim == null)
            {
                __Anim = GetComponent<Animator>();
            }

            return __Anim;
        }
    }

    /// <summary>
    /// Fetches the Animator again and rebinds it so it rebuilds its bindings against the newly
    /// parented model hierarchy.
    /// </summary>
    void RebindAnim()
    {
        __Anim = GetComponent<Animator>();
        __Anim.Rebind();
    }

    /// <summary>
    /// Filled directly by SetCharComponents when it adds the component; in out-game modes it stays
    /// null.
    /// </summary>
    ActorPlayer __ActPlayer;
    public ActorPlayer ActPlayer
    {
        get
        {
            if (__ActPlayer == null)
            {
                __ActPlayer = GetComponent<ActorPlayer>();
            }

            return __ActPlayer;
        }
    }

    /// <summary>
    /// Stays false until LoadCharacterCR completes; this keeps Update from blinking or timing
    /// motions against a missing or outdated renderer.
    /// </summary>
    bool isInitialized;

    /// <summary>
    /// Root of the instantiated armor model under this object. It is destroyed and replaced each
    /// time LoadCharacterCR runs again, and weapon bone paths are searched beneath it.
    /// </summary>
    Transform ArmorTopTrans;
    /// <summary>
    /// Skinned mesh of the "Armor" child. It holds the face material for blinking and the materials
    /// that receive emission.
    /// </summary>
    SkinnedMeshRenderer MainRenderer;

    /// <summary>
    /// Countdown in seconds until the next happy motion. InitAnimation sets it to 2 for the victory
    /// cut.
    /// </summary>
    float NextMotionTime;

    /// <summary>
    /// Blink state. UpdateBlink alternates it, and each change swaps the next countdown between the
    /// closed duration and a random open interval.
    /// </summary>
    bool IsEyeClosed;
    float NextBlinkTime;

    // モデルロード系
    static Dictionary<string, int> bap;

    /// <summary>
    /// Blinking runs in every mode once the model is initialized; UpdateIdle2Flag itself limits its
    /// effect to the victory cut.
    /// </summary>
    void Update()
    {
        if(!isInitialized)
        {
            return;
        }

        UpdateBlink();
        UpdateIdle2Flag();
    }

    /// <summary>
    /// Runs BuildCharacterCR on CoroutineManager so the build does not depend on any existing
    /// component. The callback receives the finished builder.
    /// </summary>
    public static Coroutine BuildCharacter(FFO_LocalMaster.unitsUnit _unit, CharacterBuildModes _buildMode, Action<CharacterBuilder> _callBack = null)
    {
        return CoroutineManager.StartCR(BuildCharacterCR(_unit, _buildMode, _callBack));
    }

    /// <summary>
    /// The object is created at the world origin; the child touch collider added later relies on
    /// this position when it is parented.
    /// </summary>
    public static IEnumerator BuildCharacterCR(FFO_LocalMaster.unitsUnit _unit, CharacterBuildModes _buildMode, Action<CharacterBuilder> _callBack)
    {
        GameObject obj = new GameObject("Character");
        obj.transform.position = Vector3.zero;

        CharacterBuilder builder = obj.AddComponent<CharacterBuilder>();
        builder.UnitModelName = _unit.armor_model_id;
        // Only the exact string "M" counts as male; any other gender value, including null, gives
        // false.
        builder.IsMale = _unit.gender == "M";
        builder.BuildMode = _buildMode;

        // LoadCharacter runs on the new builder's own coroutine runner. Because no Animator exists
        // yet, the rebind step inside LoadCharacterCR is skipped on this first load.
        yield return builder.LoadCharacter();

        // Components are added only after the model is in place, so GetComponentsInChildren can
        // find the model's Cloth components.
        SetCharComponents(obj, builder, _unit);

        if (_callBack != null)
        {
            _callBack(builder);
        }
    }

    /// <summary>
    /// Adds the Animator with an avatar chosen by body type, then sets the layer. For in-game modes
    /// it also adds and configures ActorPlayer, the Rigidbody, body and touch colliders, PhotonView
    /// and NavMeshAgent. It expects the model to be loaded already.
    /// </summary>
    public static void SetCharComponents(GameObject _obj, CharacterBuilder _builder, FFO_LocalMaster.unitsUnit _unit)
    {
        string layerName;
        string controllerName = "PlayerController";

        //-- アニメーター。体型によってアバターを変える。
        Animator anim = _obj.AddComponent<Animator>();
        // Any body type other than MUSCLE, SHORT or TALL, including null, uses the normal avatar.
        switch (_unit.body_type)
        {
            case "MUSCLE":
                anim.avatar = Resources.Load<Avatar>("Player_Avatar_Muscle");
                break;

            case "SHORT":
                anim.avatar = Resources.Load<Avatar>("Player_Avatar_Short");
                break;

            case "TALL":
                anim.avatar = Resources.Load<Avatar>("Player_Avatar_Tall");
                break;

            case "NORMAL":
            default:
                anim.avatar = Resources.Load<Avatar>("Player_Avatar_Normal");
                break;
        }

        // Only the in-game modes get the shared player controller here; the other modes get a
        // per-weapon controller later from InitAnimation.
        switch (_builder.BuildMode)
        {
            case CharacterBuildModes.IngamePlayer:
                layerName = "Player";
                anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(controllerName);
                break;

            case CharacterBuildModes.IngameAlly:
                layerName = "Ally";
                anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>(controllerName);
                break;

            case CharacterBuildModes.Outgame:
            case CharacterBuildModes.VictoryCut:
            case CharacterBuildModes.Gacha:
            default:
                layerName = "Player";
                break;
        }

        // This sets the layer only on the root; LoadCharacterCR has already set the whole model
        // hierarchy to its own layer choice.
        _obj.layer = LayerMask.NameToLayer(layerName);

        // インゲーム以外は、ここまで。
        if (_builder.BuildMode == CharacterBuildModes.Outgame ||
            _builder.BuildMode == CharacterBuildModes.VictoryCut ||
            _builder.BuildMode == CharacterBuildModes.Gacha)
        {
            return;
        }

        // Cloth simulation on the model follows a global in-game setting; out-game modes never
        // reach this point, so their cloth is left as it is.
        Cloth[] cloths = _obj.GetComponentsInChildren<Cloth>();
        if (cloths != null && cloths.Length > 0)
        {
            foreach (Cloth cloth in cloths)
            {
                cloth.enabled = FFO.InGameClothSimulationIsEnabled;
            }
        }

        // The ActorPlayer is wired back to this builder and shares the same Animator, so both
        // sides drive one animation state.
        ActorPlayer actPlayer = _obj.AddComponent<ActorPlayer>();
        _builder.__ActPlayer = actPlayer;
        actPlayer.CharcterBuilderSave = _builder;
        actPlayer.Anim = anim;

        // The very high drag and angular drag stop almost all motion from physics contacts.
        // Movement comes from the NavMeshAgent, and Y position and rotation are frozen, so the
        // body never falls or tips.
        Rigidbody rigid = _obj.AddComponent<Rigidbody>();
        rigid.mass = 100;
        rigid.drag = 10000;
        rigid.angularDrag = 10000;
        rigid.useGravity = false;
        rigid.isKinematic = false;
        rigid.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

        // The capsule's center is 0.75 and its height 1.5, so it spans from the feet at local y 0
        // to 1.5.
        CapsuleCollider bodyCol = _obj.AddComponent<CapsuleCollider>();
        Vector3 bodyCenter = Vector3.zero;
        bodyCenter.y = 0.75f;
        bodyCol.center = bodyCenter;
        bodyCol.radius = 0.4f;
        bodyCol.height = 1.5f;
        bodyCol.isTrigger = false;

        //-- タッチ判定用。
        GameObject touchObj = new GameObject("TouchCol");
        // The local position is set before parenting, and assigning parent keeps the world
        // position, so the touch object ends at the root's origin only because BuildCharacterCR
        // puts the root at world zero.
        touchObj.transform.localPosition = Vector3.zero;
        touchObj.transform.parent = _obj.transform;
        touchObj.layer = LayerMask.NameToLayer("TouchCharacter");

        // A large trigger sphere on its own layer, used to detect touches on the character
        // separately from the body capsule.
        SphereCollider touchCol = touchObj.AddComponent<SphereCollider>();
        Vector3 touchCenter = Vector3.zero;
        touchCenter.y = 0.75f;
        touchCol.center = touchCenter;
        touchCol.radius = 1.5f;
        touchCol.isTrigger = true;

        // The network view observes ActorPlayer and sends updates unreliably, only when the
        // observed data changes.
        PhotonView photonView = _obj.AddComponent<PhotonView>();
        photonView.observed = actPlayer;
        photonView.synchronization = ViewSynchronization.UnreliableOnChange;

        // Obstacle avoidance is off and auto braking is disabled, so the agent keeps full speed up
        // to its destination; very high acceleration and angular speed make it start and turn
        // almost at once.
        NavMeshAgent agent = _obj.AddComponent<NavMeshAgent>();
        agent.radius = 0.6f;
        agent.speed = 6.5f;
        agent.acceleration = 100;
        agent.angularSpeed = 600;
        agent.height = 1.82f;
        agent.autoBraking = false;
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        actPlayer.NmAgent = agent;

        // Knockback settings as time and distance pairs: small 0.5 s over 0.3, normal 1 s over
        // 0.3, and big 0.5 s over 5 units.
        actPlayer.DamageSmallMoveState.Time = 0.5f;
        actPlayer.DamageSmallMoveState.Distance = 0.3f;
        actPlayer.DamageMoveState.Time = 1;
        actPlayer.DamageMoveState.Distance = 0.3f;
        actPlayer.DamageBigMoveState.Time = 0.5f;
        actPlayer.DamageBigMoveState.Distance = 5;

        // Allies are marked as such and play automatically, searching for battle targets up to 200
        // units away.
        if (_builder.BuildMode == CharacterBuildModes.IngameAlly)
        {
            actPlayer.ThisAlly = true;
            actPlayer.PlayerAutoMode = true;
            actPlayer.AutoButtleSearchDist = 200;
        }
    }

    //-- プロパティ
    public string UnitModelName { get; private set; }
    public CharacterBuildModes BuildMode { get; private set; }


    /// <summary>
    /// Runs on this component, so the load stops if this object is destroyed or deactivated. The
    /// optional callback runs just before isInitialized is set.
    /// </summary>
    public Coroutine LoadCharacter(Action _callBack = null)
    {
        return StartCoroutine(LoadCharacterCR(_callBack));
    }

    public IEnumerator LoadCharacterCR(Action _callBack)
    {
        // Cleared first so that Update stops blinking while the model is being replaced.
        isInitialized = false;

        //-- どっちにしろ、ロードする。
        GameObject unitModel = null;
        // Bundle loads report their result through a callback; unitModel stays null if the named
        // prefab cannot be loaded.
        yield return AssetBundleManager.LoadCharacterPrefab(UnitModelName, (_m) =>
        {
            unitModel = _m;
        });

        //-- ロードできてないなら。
        if (unitModel == null)
        {
            // A missing model is replaced by a fixed fallback model instead of ending the build.
            Debug.LogError("キャラモデル " + UnitModelName + " が存在しません。代わりにArm_Bushi_MN_0032をロードします。");
            yield return AssetBundleManager.LoadCharacterPrefab("Arm_Bushi_MN_0032", (_m) =>
            {
                unitModel = _m;
            });
        }


        // キャラデータ更新に伴って、破棄する。
        if(ArmorTopTrans != null)
        {
            // The old model is detached before Destroy because Destroy takes effect only later in
            // the frame; otherwise the new FindChild and GetComponentsInChildren calls could still
            // find the old hierarchy.
            ArmorTopTrans.SetParent(null);
            Destroy(ArmorTopTrans.gameObject);
        }


        //-- プレハブから、インスタンス作る。
        GameObject Character = FFO.Instantiate(unitModel);
        // An early exit here or below leaves isInitialized false, so Update never blinks this
        // character.
        if (Character == null)
        {
            //絶対Null入らないと思いますが一応
            yield break;
        }

        // Parenting with worldPositionStays set to false places the model at the builder's local
        // origin, keeping the prefab's local pose.
        ArmorTopTrans = Character.transform;
        ArmorTopTrans.SetParent(Trans, false);
        // The Animator exists only on reloads after SetCharComponents; rebinding is then needed so
        // it animates the new bones.
        if (GetComponent<Animator>() != null)
        {
            RebindAnim();
        }

        // モデル取得。次とれる。 モデルて。名称がおかしいと思います。
        // さいこのオブジェクトの所に、 Modelって言うオブジェクトがあります。
        // 顔のアニメーション用に、取得します。
        Transform modelParent = ArmorTopTrans.FindChild("Model");
        // Without the Model child there is no renderer for blinking or emission, so the build
        // stops uninitialized.
        if (modelParent == null)
        {
            Debug.LogError("メッシュデータにアクセスできません。キャラ生成処理を中断します");
            yield break;
        }
        MainRenderer = modelParent.FindChild("Armor").GetComponent<SkinnedMeshRenderer>();
        // Forces GetFaceMaterial to search the new renderer's materials.
        FaceMaterialIndex = -1;

        //-- 影つける。
        GameObject blobPre = Resources.Load<GameObject>("Prefabs/InGame/BlobShadow");        //-- 影を持ってくる。
        // The blob shadow is added to the root, not the model, so it survives later model reloads
        // alongside the old shadow objects.
        GameObject blob = FFO.Instantiate(blobPre);                                  //-- 影を取得する。
        blob.transform.SetParent(Trans);
        blob.transform.localPosition = Vector3.zero;

        // The layer is applied to the whole hierarchy, including the shadow. VictoryCut, Outgame
        // and Gacha all end on the default layer.
        switch (BuildMode)
        {
            case CharacterBuildModes.IngamePlayer:
                Trans.SetLayerRecursive(FFO.Layer_Player);
                break;

            case CharacterBuildModes.IngameAlly:
                Trans.SetLayerRecursive(FFO.Layer_Ally);
                break;

            case CharacterBuildModes.VictoryCut:
                Trans.SetLayerRecursive(FFO.Layer_Default);
                break;

            case CharacterBuildModes.Outgame:
            case CharacterBuildModes.Gacha:
                Trans.SetLayerRecursive(FFO.Layer_Default);
                break;
        }

        // Emission must be applied after MainRenderer is assigned, since SetEmissions reads its
        // materials.
        SetEmissions();

        // 次のモーションの時間。
        UpdateNextMotionTime();

        // コールバックは、この地点で呼びます。
        // ほぼ全部でコールバックを呼んでいます。
        if (_callBack != null)
        {
            _callBack();
        }

        // Set last so that per-frame updates start only after the callback has had a chance to
        // finish setting up the character.
        isInitialized = true;
    }

    /// <summary>
    /// Both of these write a bool that the out-game controllers read; InitAnimation sets the
    /// starting values for VictoryCut and Gacha.
    /// </summary>
    public void SetIdle(bool _enable)
    {
        Anim.SetBool(SetIdleHash, _enable);
    }

    public void SetHome(bool _enable)
    {
        Anim.SetBool(OutGame_Home, _enable);
    }

    /// <summary>
    /// Gives every armor material the current scene's character emission color. With _emit false,
    /// nothing is changed.
    /// </summary>
    void SetEmissions(bool _emit = true)
    {
        if (!_emit)
        {
            return;
        }

        Material mat;
        for (int i = 0; i < MainRenderer.materials.Length; i++)
        {
            mat = MainRenderer.materials[i];
            mat.SetColor("_EmissionColor", SceneSettings.CurrentInstance.CharacterEmissionColor);
            MainRenderer.materials[i] = mat;
        }
    }

    public void DoDecisivePose()
    {
        Anim.SetBool(DecisivePoseHash, true);
    }

    /// <summary>
    /// Only the victory cut uses this timer, and only while the object is active. When the
    /// countdown runs out it raises the happy flag and starts a new random 6 to 10 second
    /// countdown.
    /// </summary>
    void UpdateIdle2Flag()
    {
        if (!GObj.activeSelf)
        {
            return;
        }

        if (BuildMode != CharacterBuildModes.VictoryCut)
        {
            return;
        }

        NextMotionTime -= Time.deltaTime;
        if (NextMotionTime > 0)
        {
            return;
        }

        Anim.SetBool(HappyHash, true);
        UpdateNextMotionTime();
    }

    void UpdateNextMotionTime()
    {
        // Random.value lies in 0 to 1, so a value of 0.25 gives 6 + 4 × 0.25 = 7 seconds.
        NextMotionTime = MotionIntervalMin + MotionIntervalRandomRange * UnityEngine.Random.value;
    }

    public void PlayHappyMotion()
    {
    }


    /// <summary>
    /// These out-game triggers only set their bool to true; this class never resets them.
    /// </summary>
    public void PlayIn()
    {
        Anim.SetBool(OutGame_In, true);
    }

    public void PlayOut()
    {
        Anim.SetBool(OutGame_Out, true);
    }

    public void PlayGachaAtack()
    {
        Anim.SetBool(OutGame_Attack, true);
    }

    /// <summary>
    /// The gacha happy motion uses the joy parameter, not the happy parameter that the victory cut
    /// timer sets.
    /// </summary>
    public void PlayGachaHappyMotion()
    {
        Anim.SetBool(JoyHash, true);
    }

    /// <summary>
    /// Alternates two phases on one countdown. When it expires with the eyes open, the eyes close
    /// for 0.15 s; when it expires with them closed, they reopen and a 0.2 to 4.0 s wait begins.
    /// </summary>
    void UpdateBlink()
    {
        NextBlinkTime -= Time.deltaTime;
        if (NextBlinkTime > 0)
        {
            return;
        }

        if (IsEyeClosed)
        {
            SetEye(true);
            IsEyeClosed = false;
            NextBlinkTime = GetNextBlinkTime();
        }
        else
        {
            SetEye(false);
            IsEyeClosed = true;
            NextBlinkTime = EyeClosedTime;
        }
    }

    float GetNextBlinkTime()
    {
        return BlinkIntervalMin + BlinkIntervalRandomRange * UnityEngine.Random.value;
    }

    bool GetFaceMaterial()
    {
        // The face index is cached after the first success and reset on each model load. A failed
        // search is not cached, so it runs again on each blink attempt.
        if (FaceMaterialIndex != -1)
        {
            return true;
        }

        if (MainRenderer == null)
        {
            return false;
        }

        // A renderer with fewer than two materials is taken to have no separate face material, so
        // blinking is skipped for it.
        if (MainRenderer.materials.Length < 2)
        {
            return false;
        }

        for (int i = 0; i < MainRenderer.materials.Length; i++)
        {
            if (MainRenderer.materials[i].name.Contains("_Face"))
            {
                FaceMaterialIndex = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing when no face material is found, but UpdateBlink still flips IsEyeClosed, so the
    /// blink timing continues either way.
    /// </summary>
    void SetEye(bool _isOpen)
    {
        if (!GetFaceMaterial())
        {
            return;
        }

        Material mat = MainRenderer.materials[FaceMaterialIndex];
        // The eye is drawn by moving the face texture's offset, not through a blend shape or an
        // animation.
        mat.SetTextureOffset("_MainTex", _isOpen ? EyeOffsetOpen : EyeOffsetClose);
        MainRenderer.materials[FaceMaterialIndex] = mat;
    }

    /// <summary>
    /// Set only by SetWeaponID, from a weapon definition or directly by a caller.
    /// </summary>
    public int WeaponCategoryID
    {
        get;
        private set;
    }

    public bool IsMale
    {
        get;
        private set;
    }

    //--アニメーション初期化。
    public void InitAnimation()
    {
        // The out-game modes load a per-weapon controller named from the category; for example, a
        // category of 3 gives "Wea_3_outgame". Each then starts in "root_idle" and stops here.
        if (BuildMode == CharacterBuildModes.Outgame)
        {
            Anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Wea_" + WeaponCategoryID + "_outgame");
            Anim.Play("root_idle");

            Anim.SetBool(IsMaleHash, IsMale);
            return;
        }
        else if (BuildMode == CharacterBuildModes.VictoryCut)
        {
            Anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Wea_" + WeaponCategoryID + "_outgame");
            Anim.Play("root_idle");

            Anim.SetBool(SetIdleHash, true);
            Anim.SetBool(OutGame_Home, false);
            Anim.SetBool(IsMaleHash, IsMale);

            // Sets a short first wait of 2 seconds before the first happy motion; later waits use
            // the 6 to 10 second range.
            NextMotionTime = 2;
            return;
        }
        else if (BuildMode == CharacterBuildModes.Gacha)
        {
            Anim.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Wea_" + WeaponCategoryID + "_outgame");
            Anim.Play("root_idle");

            Anim.SetBool(SetIdleHash, false);
            Anim.SetBool(OutGame_Home, true);
            Anim.SetBool(IsMaleHash, IsMale);

            return;
        }

        //--
        // 内部。
        //--
        Anim.SetInteger(WeaponIDHash, WeaponCategoryID);
        // In-game, the controller added by SetCharComponents gets the weapon category and is
        // restarted from its "Init" state.
        Anim.Play("Init");

        // -- 武器次第で変化へんか *現在常に男判定。
        Anim.SetBool(IsMaleHash, true);
    }

    // この処理終了時、キャラクターによる装備可能な武器カテゴリをセットします。
    public void SetWeaponID(int _weaponID)
    {
        // In-game modes apply the category at once through InitAnimation. Nothing in this class
        // calls InitAnimation for the other modes, so there the stored ID takes effect only when
        // InitAnimation is called.
        WeaponCategoryID = _weaponID;

        // インゲーム用
        if (BuildMode != CharacterBuildModes.Outgame &&
            BuildMode != CharacterBuildModes.VictoryCut &&
            BuildMode != CharacterBuildModes.Gacha)
        {
            InitAnimation();
        }
    }

    /// <summary>
    /// Bone path below ArmorTopTrans for the weapon mount; any value that is not LeftHand gets the
    /// right-hand path.
    /// </summary>
    private string GetWeaponRootPath(WeaponRoots _root)
    {
        switch (_root)
        {
            case WeaponRoots.LeftHand:
                return "Hips/Spine/Chest/Left_Shoulder/Left_upper_Arm/Left_lower_Arm/Left_Hand/Left_Weapon";

            case WeaponRoots.RightHand:
            default:
                return "Hips/Spine/Chest/Right_Shoulder/Right_upper_Arm/Right_lower_Arm/Right_Hand/Right_Weapon";
        }
    }

    /// <summary>
    /// Loads a weapon definition, applies its category and attaches its model to one or both hands,
    /// then runs the callback.
    /// </summary>
    public Coroutine LoadWeapon(string _weaponID, Action _callBack = null)
    {
        return StartCoroutine(LoadWeaponCR(_weaponID, _callBack));
    }

    private IEnumerator LoadWeaponCR(string _weaponID, Action _callBack)
    {
        //-- 武器マスタの取得。
        WeaponBundle _wep = null;
        // A missing definition is replaced by a fixed fallback weapon before giving up.
        yield return AssetBundleManager.LoadWeaponDefine(_weaponID, (_b) =>
        {
            _wep = _b;
        });

        //-- それが無いなら。
        if (_wep == null)
        {
            Debug.LogError("Weaponが見つかりません:" + _weaponID);
            Dbg.Log("Weaponが見つかりません:" + _weaponID);
            Debug.LogError("とりあえず「Wea_SW_General_003_A」をロードします。");
            Dbg.Log("とりあえず「Wea_SW_General_003_A」をロードします。");
            yield return AssetBundleManager.LoadWeaponDefine("Wea_SW_General_003_A", (_b) =>
            {
                _wep = _b;
            });
        }

        // ここでもあるじゃない？
        if (_wep == null)
        {
            // If even the fallback definition is missing, the callback still runs, so callers
            // waiting on it are not left hanging.
            if (_callBack != null)
            {
                _callBack();
            }

            yield break;
        }

        // The category is applied before the models load, so the in-game animator already has its
        // weapon ID while models are attached.
        SetWeaponID(_wep.WeaponCategoryID);

        // <color=red>全種の武器モデルをTransformやミラーリングといった処理はで以下の処理で行います。</color>

        //--右手の処理、
        if (_wep.EquipPosition == WeaponBundle.EquipPositions.BothHands || _wep.EquipPosition == WeaponBundle.EquipPositions.RightHand)
        {
            // For BothHands, the same prefab is loaded twice, once for each hand, and the right
            // hand is always loaded first.
            yield return StartCoroutine(LoadWeaponOneHandCR(_wep.WeaponPrefabName, WeaponRoots.RightHand));
        }

        //--左手の処理、
        if (_wep.EquipPosition == WeaponBundle.EquipPositions.BothHands || _wep.EquipPosition == WeaponBundle.EquipPositions.LeftHand)
        {
            yield return StartCoroutine(LoadWeaponOneHandCR(_wep.WeaponPrefabName, WeaponRoots.LeftHand));
        }

        // ここで呼びます。
        // ここもまんべんなく呼ばれていますが
        // canvasに限り、ユニットデータから武器IDをもとに逆引きした矢つがモデル名から
        // 具体的に武器モデルを当てに行くため、文字列置換えられた場合

        // 内部 
        if (_callBack != null)
        {
            _callBack();
        }
    }

    /// <summary>
    /// Instantiates one weapon model under the chosen hand bone and, in-game, registers it with
    /// ActorPlayer as a hit collider. It needs ArmorTopTrans from a finished LoadCharacterCR.
    /// </summary>
    private IEnumerator LoadWeaponOneHandCR(string _weaponModelID, WeaponRoots _weaponRoot, Action _callBack = null)
    {
        // <color=red>- 武器に関連する処理。</color>
        // ここでは、モデルをロードし、ロードしたモデルを、正しい位置に持っていきます。
        // Hips/Spine/Chest/Right_Shoulder/Right_upper_Arm/Right_lower_Arm/Right_Hand/Right_Weapon


        Transform weaponParent = ArmorTopTrans.FindChild(GetWeaponRootPath(_weaponRoot));

        // This is null in out-game modes, but it is only used inside the in-game branch, where
        // SetCharComponents has added ActorPlayer.
        ActorPlayer _actPlayer = GetComponent<ActorPlayer>();

        // まず読み込む１
        GameObject _wep = null;
        yield return AssetBundleManager.LoadWeaponModel(_weaponModelID, (_g) =>
        {
            _wep = _g;
        });

        //-- 読み込めなかった時点、
        if (_wep == null)
        {
            Debug.LogError("読み込めません:" + _weaponModelID);

            // コールバックは呼びません。武器インスタンス作る前に抜けました。
            yield break;
        }


        //-- ここに来ている時点、存在する。
        GameObject wep = FFO.Instantiate(_wep);
        Transform wepTrans = wep.transform;

        wepTrans.SetParent(weaponParent);
        wepTrans.localPosition = Vector3.zero;
        wepTrans.localRotation = Quaternion.identity;
        // The left-hand copy is scaled by -1 on Y, which mirrors the right-hand model instead of
        // needing a separate left-hand asset.
        wepTrans.localScale = _weaponRoot == WeaponRoots.LeftHand ? new Vector3(1, -1, 1) : Vector3.one;

        // This sets the weapon to the same layer as the body; for in-game weapons, the root is
        // moved again to the attack layer below.
        switch (BuildMode)
        {
            case CharacterBuildModes.IngamePlayer:
                wepTrans.SetLayerRecursive(FFO.Layer_Player);
                break;

            case CharacterBuildModes.IngameAlly:
                wepTrans.SetLayerRecursive(FFO.Layer_Ally);
                break;

            case CharacterBuildModes.Outgame:
            case CharacterBuildModes.VictoryCut:
            case CharacterBuildModes.Gacha:
                wepTrans.SetLayerRecursive(FFO.Layer_Default);
                break;
        }

        if (BuildMode != CharacterBuildModes.Outgame &&
            BuildMode != CharacterBuildModes.VictoryCut &&
            BuildMode != CharacterBuildModes.Gacha)
        {
            // ここで、コライダーとかを持たせます。
            int playerAttackLayer = LayerMask.NameToLayer("PlayerAttack");
            // Only the weapon's root object goes on the attack layer, which is where its collider
            // is expected to be; children keep the layer set above.
            wep.layer = playerAttackLayer;

            wep.gameObject.AddComponent<SendMessageWeapon>();

            // ちゃんと武器にコライダーを持たせる
            Collider col = wep.GetComponent<Collider>();
            // Only a collider on the weapon root is found; colliders on child objects are not
            // searched.
            if (col != null)
            {
                // コライダーが見つかっていたら、配列の後ろの方へ。。
                _actPlayer.WeaponCollider.Add(col);
            }
            else
            {
                // 最後までコライダーが見つからなかった時
                Debug.LogError("コライダー読み込んでくれないんじゃぁ＾～");
                // 見つからないから、とりあえず持たせる。
                CapsuleCollider coll = wep.AddComponent<CapsuleCollider>();
                // The fallback is a small trigger capsule with direction 2, so it lies along the
                // weapon's local Z axis.
                coll.isTrigger = true;
                coll.center = Vector3.zero;
                coll.radius = 0.3f;
                coll.height = 0.2f;
                coll.direction = 2;
                _actPlayer.WeaponCollider.Add(coll);
            }

            // The message component points back at this character so hits can be reported to it;
            // ActorPlayer keeps these message components in step with its collider list.
            SendMessageWeapon _wepMess = wep.GetComponent<SendMessageWeapon>();
            _wepMess.ParentCharctor = gameObject;

            _actPlayer.WeaponColMessages.Add(_wepMess);

        }


        if (_callBack != null)
        {
            _callBack();
        }
    }

    /// <summary>
    /// Loads a skill or a normal attack prefab by label, together with its effects and child
    /// skills. _id, when positive, overrides the skill ID used for registration.
    /// </summary>
    public Coroutine LoadSkill(bool _skillFlag, string _skillName, Action _callBack = null, bool _playMenuIdleMotion = false, int _id = -1)
    {
        return StartCoroutine(LoadSkillCR(_skillFlag, _skillName, _callBack, _playMenuIdleMotion, _id));
    }

    public Coroutine LoadSkill(bool _skillFlag, SkillID _skillID, Action _callBack = null, bool _playMenuIdleMotion = false, int _id = -1)
    {
        // A numeric ID is turned into its label first, so both overloads follow the same path from
        // the label.
        string _skillName = SingletonMonoBehaviourFast<DataSocket>.Instance.GetSkillLabelByID(_skillID);
        return StartCoroutine(LoadSkillCR(_skillFlag, _skillName, _callBack, _playMenuIdleMotion, _id));
    }

    // ここで使用するのが、基礎攻撃とスキル。ここから外れるから、キャラ構成用にしたい側だけ、使いたい処理を分ける。
    private IEnumerator LoadSkillCR(bool _skillFlag, string _skillName, Action _callBack, bool _playMenuIdleMotion, int _id)
    {
        //-- 存在しちゃったら後はやんない。

        // ここでは、マスクの所で値が空だよって時。
        // 値がからの時に通らないようにしてください。
        if (string.IsNullOrEmpty(_skillName))
        {
            // An empty label ends the load without running the callback, unlike a failed prefab
            // load.
            yield break;
        }

        //-- 敵や。なんやの適用ということで。ここでスキルID決めてればいらいない構文たち。
        //-- リソースのロード。プレハブをやく。取ってくる。
        GameObject skill = null;
        // _skillFlag selects between the skill bundle and the normal attack bundle, and the same
        // choice later selects the effect bundle.
        if (_skillFlag)
        {
            // スキル
            yield return AssetBundleManager.LoadSkillModel(_skillName, (_b) =>
            {
                skill = _b;
            });
        }
        else
        {
            // 通常攻撃
            yield return AssetBundleManager.LoadSkillModelNormalAttacks(_skillName, (_b) =>
            {
                skill = _b;
            });
        }

        //-- 取得できず。
        if (skill == null)
        {
            // A prefab that fails to load still runs the callback, so callers can continue.
            if (_callBack != null)
            {
                _callBack();
            }
            yield break;
        }


        // ここから、エフェクトのロードのために、statuseesの攻撃の部分をみている。
        // 攻撃も純粋に攻撃だけじゃなくて、ブロック、スキルも追加する。
        yield return LoadEffect(_skillFlag, _skillName, skill);



        // ボタンに設定された、スキルIDを元に、スキルのプレハブを呼び出す。
        //-- スキルに登録。
        int skillID = SingletonMonoBehaviourFast<DataSocket>.Instance.GetSkillIDByLabel(_skillName);
        // By default the ID comes from a reverse lookup of the label; a positive _id replaces it.
        if (_id > 0)
        {
            skillID = _id;
        }

        // Playerが使用するスキルをセットする為の情報をここで入れる
        string[] skillChildName = ActorSkillManager.SetUsedSkill(skillID, skill);

        // Child IDs are built by joining the parent ID and a running count as text. For example, a
        // parent ID of 1203 gives 12030 for the first child and 12031 for the second. If the
        // joined text is too large for an int, int.Parse throws.
        string childID = string.Empty;
        // n counts only children that are actually loaded, so empty names leave no gaps in the
        // numbering.
        int n = 0;

        // nullだったー
        // スキルのナンバリング呼ばれている。処理的には。
        // ここで、中の数分分。スキルを読み込んでいる。
        if (skillChildName != null)
        {
            for (int i = 0; i < skillChildName.Length; i++)
            {
                //配列が空じゃないか判定
                // nullで返されるのが絶対気に食わない人がいると思いますし
                // たまに存在しないスキル名を読み込もうとして落ちるとかあるので
                if (!string.IsNullOrEmpty(skillChildName[i]))
                {
                    childID = skillID + string.Empty + n;
                    // <color=red>スキルを読み込んでいる。スキルの中のスキルを読んでいる。</color>
                    // スキル自身の攻撃。仕様が特殊だから真似しようとするとほんと大変だと思います。
                    GameObject _skillChild = null;
                    // Children are looked up in the skill bundle first and, if missing there, in
                    // the normal attack bundle.
                    yield return AssetBundleManager.LoadSkillModel(skillChildName[i], (_b) =>
                    {
                        _skillChild = _b;
                    });

                    //==信じられない事にスキルのやつ見つからなくてLoadSkillModelNormalAttacksへ逃げるやつとかあるからなー
                    if (_skillChild == null)
                    {
                        yield return AssetBundleManager.LoadSkillModelNormalAttacks(skillChildName[i], (_b) =>
                        {
                            _skillChild = _b;
                        });
                    }
                    //==

                    if (_skillChild == null)
                    {
                        // A child that is missing from both bundles ends the whole load after the
                        // callback, so any remaining children are not registered.
                        if (_callBack != null)
                        {
                            _callBack();
                        }

                        yield break;
                    }

                    ActorSkillManager.SetUsedSkillChild(skillChildName[i], _skillChild, int.Parse(childID));

                    // Child effects are loaded with the parent's label, so passive effects are
                    // looked up under the parent skill's name.
                    yield return LoadEffect(_skillFlag, _skillName, _skillChild);

                    n++;
                }
            }
        }

        //-- スキルをセットしたよ~
        if (_callBack != null)
        {
            _callBack();
        }
    }

    /// <summary>
    /// Loads the hit effects and passive effects named by a skill prefab's ActorSkill definitions
    /// and registers each one with ActorEffectManager.
    /// </summary>
    public Coroutine LoadEffect(bool _skillFlag, string _name, GameObject _skill, Action _callBack = null)
    {
        return StartCoroutine(LoadEffectCR(_skillFlag, _name, _skill, _callBack));
    }

    private IEnumerator LoadEffectCR(bool _skillFlag, string _name, GameObject _skill, Action _callBack)
    {
        // A null prefab, or one without ActorSkill, ends without running the callback; the later
        // null checks do run it.
        if (_skill == null)
        {
            yield break;
        }

        // エフェクト読み込み処理
        ActorSkill actSkill = _skill.GetComponent<ActorSkill>();

        // コンポーネントを残したまま本体を取り外す事もあるようですので
        // 念の為に判定入れておきます。
        if (actSkill == null)
        {
            yield break;
        }

        //-- 万一、ヌルヌルが返ってきてもここですいませんということに。
        if (actSkill.PlaySkillDef == null)
        {
            if (_callBack != null)
            {
                _callBack();
            }
            yield break;
        }

        if (actSkill.PlaySkillDef.PlayerSkillData == null)
        {
            if (_callBack != null)
            {
                _callBack();
            }
            yield break;
        }

        // Names from the player skill data come first, and the definition's own names are appended
        // to that same list.
        List<string> effectName = actSkill.PlaySkillDef.PlayerSkillData.GetSkillEffectName();  // 少しごちゃついているのでメソッドにしました
        if (effectName == null)
        {
            if (_callBack != null)
            {
                _callBack();
            }

            yield break;
        }

        foreach (string eff in actSkill.PlaySkillDef.GetSkillEffectName())
        {
            effectName.Add(eff);
        }

        //-- 名前からエフェクトのロード。数分。
        GameObject effectObj = null;
        // Names equal to the None effect, or empty names, are skipped without any load.
        for (int i = 0; i < effectName.Count; i++)
        {
            // 防止策
            if (effectName[i] == GetHitEffect.EffectName.None.ToString() || string.IsNullOrEmpty(effectName[i]))
            {
                continue;
            }

            effectObj = null;

            // Skills take their effects from the common effect bundle, and normal attacks from the
            // weapon effect bundle.
            if (_skillFlag)
            {
                // skill common
                yield return AssetBundleManager.LoadEffectModel(effectName[i], (_b) =>
                {
                    effectObj = _b;
                });
            }
            else
            {
                // skill weapon
                yield return AssetBundleManager.LoadEffectModelInWeapons(effectName[i], (_b) =>
                {
                    effectObj = _b;
                });
            }

            //-- 取得できず。
            if (effectObj == null)
            {
                // 防止策
                // ここは、No Effectだったり、空の配列を読んだりってのは、ただ読んでいるのが無ければ、ただ読んで無かっただけだから、
                // 考えられるパターンが2つあってな。
                // データの取得の不足によって、 If文に、値が入っていない。
                // 値が設定されていない。 **キャラリストの取得周りで持ってくる。
                // スキル周りの取得ないかな。

                if (effectName[i] != GetHitEffect.EffectName.None.ToString() && !string.IsNullOrEmpty(effectName[i]))
                {
                    Debug.Log("<color=yellow>本格的に Effect : " + effectName[i] + " が見つかりません。 </color>");
                }

                // The callback can run many times: once for each effect that fails to load, and
                // once more at the end.
                if (_callBack != null)
                {
                    _callBack();
                }
            }
            else
            {
                //-- どうにか取得できました。
                ActorEffectManager.SetUsedEffect(effectName[i], effectObj);
            }
        }





        //------------------ ここまで戦闘用

        // ● パッシブスキル読み込み処理
        // コピペされないように、パラメータも名前も明示的ではあります。
        List<string> passiveEffectName = actSkill.PlaySkillDef.PlayerSkillData.GetPassiveEffectName(_name);
        // Passive effects are found by the skill label and are always loaded from the passive
        // effect bundle, whatever _skillFlag is.
        if (passiveEffectName != null)
        {
            GameObject paEffObj = null;

            //-- 名前からエフェクトのロード。数分。
            for (int i = 0; i < passiveEffectName.Count; i++)
            {
                // 防止策
                if (passiveEffectName[i] == GetHitEffect.EffectName.None.ToString() || string.IsNullOrEmpty(passiveEffectName[i]))
                {
                    continue;
                }

                // Cleared for each name so a failed load is not mistaken for the previous effect.
                paEffObj = null;

                // 普遍的にInPassiveにしていますが、if分こりましょう
                yield return AssetBundleManager.LoadEffectModelInPassive(passiveEffectName[i], (_b) =>
                {
                    paEffObj = _b;
                });

                //-- 取得できず。
                if (paEffObj == null)
                {
                    // 防止策
                    // ここは、No Effectだったり、空の配列を読んだりってのは、ただ読んでいるのが無ければ、ただ読んで無かっただけだから、
                    // 考えられるパターンが2つあってな。
                    // データの取得の不足によって、 If文に、値が入っていない。
                    // 値が設定されていない。 **キャラリストの取得周りで持ってくる。
                    // スキル周りの取得ないかな。

                    if (passiveEffectName[i] != GetHitEffect.EffectName.None.ToString() && !string.IsNullOrEmpty(passiveEffectName[i]))
                    {
                        Debug.Log("<color=yellow> Effect : " + passiveEffectName[i] + " が見つかりません。 </color>");
                    }

                    if (_callBack != null)
                    {
                        _callBack();
                    }
                }
                else
                {
                    //-- どうにか取得できました。
                    ActorEffectManager.SetUsedEffect(passiveEffectName[i], paEffObj);
                }
            }

        }
        //-----------------------

        if (_callBack != null)
        {
            // The final callback runs even when some effects failed, so callers may already have
            // been called once for each of those failures.
            _callBack();
        }
    }
}
