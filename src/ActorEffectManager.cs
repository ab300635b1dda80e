/*
 * Keeps a registry of effect prefabs keyed by integer effect ID, and spawns, tracks and destroys
 * instances of them, either locally or through Photon RPCs. Prefabs enter EffectPrefabDict from
 * the serialized test list in ReloadEffects, or from asset bundles through LoadEffect, where
 * SetUsedEffect gives each new prefab the dictionary's current count as its ID. Name-based spawn
 * calls resolve the name to that ID with GetEffectIDisName and forward to the ID overloads. Those
 * overloads choose a Photon view ID and run SpawnEffectOnNetwork directly or as a buffered RPC.
 * Each instance is stored in Effects under its view ID, which the destroy methods use to remove
 * it, destroy its object, release the ID a frame later and tell other clients. All of this state
 * is static, so the instance set in Awake must exist before these calls.
 */
using NORVIRIX;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActorEffectManager : Photon.MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake. Static accessors such as TestEffectDataList,
    /// PassiveEffectDataList, Trans and PView read through it and throw a NullReferenceException
    /// while it is null.
    /// </summary>
    private static ActorEffectManager _instance;

	#region cache child
    /// <summary>
    /// These fields are filled lazily from Instance on first access. A destroyed Unity object
    /// compares equal to null, so the cache refills once the old instance is gone.
    /// </summary>
    private static Transform __Trans;
    private static GameObject __GObj;
    private static PhotonView __PView;
	#endregion

    /// <summary>
    /// Holds the spawned effect instances, keyed by the Photon view ID given to each spawn. It is
    /// created on first access through Effects and set to null in OnDestroy.
    /// </summary>
    private static Dictionary<int, ActorEffect> _Effects;

    // ヒットエフェクト 
    public const string HIT_PLAYER_EFFECT_NAME = "eff_player_dmg_1";                // プレイヤーヒット
    public const string HIT_ENEMY_EFFECT_NAME = "ef_hit_atk_01";                     //エネミーヒット
    public const string HIT_ENEMY_EFFECT_NAME2 = "ef_hit_atk_02";                    //エネミーヒット（爆発系）
    public const string HIT_RESIST_EFFECT_NAME = "eff_hit_guard_taisei";            // 耐性ヒット
    public const string HIT_CRITICAL_EFFECT_NAME = "eff_critical_hit_1";            // クリティカルヒット
	public const string HIT_ELEMENT_EFFECT_NAME = "eff_hit_zokusei";				// 弱点属性ヒット
    public const string HIT_RACE_EFFECT_NAME = "eff_hit_shuzoku";					// 弱点種族ヒット
    public const string HIT_DOUBLE_EFFECT_NAME = "eff_hit_zokusei_shuzoku";			// 属性と種族の弱点ヒット

    // 詠唱系エフェクト
    public const string SKILL_START_EFFECT_NAME = "eff_skill_start";	//スキル発動
    public const string CAST_SPEL_EFFECT_LP_NAME_0 = "eff_magic_chant_st";		// 詠唱開始
    public const string CAST_SPEL_EFFECT_ST_NAME_0 = "eff_magic_chant_lp";		// 詠唱中
    public const string CAST_SPEL_EFFECT_LP_NAME_1 = "eff_skill_kuroma_dmg_tame_lp";//多重属性
    public const string CAST_SPEL_EFFECT_ST_NAME_1 = "eff_skill_kuroma_dmg_tame_st";//多重属性

    public const string PLAYER_CHANGE_IN = "eff_char_change_in_1";
    public const string PLAYER_CHANGE_OUT = "eff_char_change_out_1";

    public const string PLAYER_CONT_REVIVAL = "eff_cont_revival";	// コンティニュー復活エフェクト

    /** テストデータ */
    [System.Serializable]
    public struct TestEffectData
    {
        /// <summary>
        /// Becomes the EffectPrefabDict key in ReloadEffects. A later entry whose id has already
        /// been seen is logged and skipped, so the first entry wins.
        /// </summary>
        public int id;
        public ActorEffect eff;
    }

    [SerializeField]
    private List<TestEffectData> _TestEffectDataList;

    [SerializeField]
    private string[] _PassiveEffectDataList;

    #region property
    static ActorEffectManager Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
    /// <summary>
    /// Free-standing effects, the ones not attached to an actor, are parented under this transform
    /// in SpawnEffectOnNetwork.
    /// </summary>
    static Transform Trans
    {
        get
        {

            if (__Trans == null)
            {
                __Trans = Instance.transform;
            }

            return __Trans;
        }
    }
    static GameObject GObj
    {
        get
        {

            if (__GObj == null)
            {
                __GObj = Instance.gameObject;
            }

            return __GObj;
        }
    }
    /// <summary>
    /// The manager's own PhotonView. Its ownership gates enemy and unscaled spawns while online,
    /// and it carries the destroy RPC.
    /// </summary>
    static PhotonView PView
    {
        get
        {

            if (__PView == null)
            {
                __PView = Instance.photonView;
            }

            return __PView;
        }
    }

    /// <summary>
    /// Creates the dictionary on demand. After OnDestroy sets _Effects to null, the next access
    /// starts from an empty map instead of failing.
    /// </summary>
    public static Dictionary<int, ActorEffect> Effects
    {
        get
        {
            if (_Effects == null)
                _Effects = new Dictionary<int, ActorEffect>();
            return ActorEffectManager._Effects;
        }
        private set { ActorEffectManager._Effects = value; }
    }

    public static List<TestEffectData> TestEffectDataList
    {
        get { return Instance._TestEffectDataList; }
        set { Instance._TestEffectDataList = value; }
    }

    public static string[] PassiveEffectDataList
    {
        get { return Instance._PassiveEffectDataList; }
        set { Instance._PassiveEffectDataList = value; }
    }

    public static bool IsInitialized
    {
        get
        {
            // Checks Instance first, so the flag reads as false whenever no manager exists.
            if (Instance == null)
            {
                return false;
            }
            return isInitialized;
        }
    }
    #endregion property

    void Awake()
    {
        // A second instance only logs an error and then replaces the first as Instance. The
        // earlier instance is not destroyed here.
        if (Instance != null)
        {
            Debug.LogError("シングルトンのスクリプト「ActorEffectManager」が複数存在するようです。");
        }
        Instance = this;
        isInitialized = false;
    }

    void OnDestroy()
    {
        // Clearing _Effects only drops the references; the spawned effect GameObjects are not
        // destroyed here.
        if (_Effects != null)
        {
            _Effects.Clear();
            _Effects = null;
        }
        if (_instance == this)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
        // Set to null whether or not this was the registered instance. Spawn and registration
        // calls made afterwards throw on it until ReloadEffects assigns a new map.
        EffectPrefabDict = null;
    }

    /// <summary>
    /// すべてのエフェクトを再読み込みさせる
    /// </summary>
    public static void ReloadEffects()
    {
        // With no test list, the current EffectPrefabDict is left as it is.
        if (TestEffectDataList == null)
        {
            return;
        }

        // The map is built fresh and swapped in at the end, so it replaces the previous one
        // wholesale, including entries added by SetUsedEffect. For entries (3,A), (5,B), (3,C),
        // the result holds 3→A and 5→B, and id 3 is logged once.
        Dictionary<int, ActorEffect> eff_dict = new Dictionary<int, ActorEffect>();

        foreach (TestEffectData t in TestEffectDataList)
        {
            if (eff_dict.ContainsKey(t.id))
            {
                Debug.Log("<color=yellow> エフェクトID:" + t.id + " はすでに登録されています。 </color>");
            }
            else
            {
                eff_dict.Add(t.id, t.eff);
            }
        }

        EffectPrefabDict = eff_dict;
    }


    /// <summary>
    /// すべてのエフェクトを一度生成して消す
    /// </summary>
    public static Coroutine CreateDestroyEffect()
    {
        // The coroutine body has no yield before its end, so the whole loop runs in its first
        // step.
        return CoroutineManager.StartCR(CreateDestroyEffectCR());
    }

    public static IEnumerator CreateDestroyEffectCR()
    {
        // Instantiates each registered prefab and queues the copy for destruction at once. Destroy
        // takes effect at the end of the frame, so every copy exists briefly. Null entries and
        // entries without a GameObject are skipped. A null EffectPrefabDict makes the foreach
        // throw.
        foreach(KeyValuePair<int, ActorEffect> prefab in EffectPrefabDict)
        {
			if(prefab.Value != null && prefab.Value.GObj != null)
			{
				GameObject skillObj = FFO.Instantiate<GameObject>(prefab.Value.GObj);
				Destroy(skillObj);
			}
        }
        yield break;
    }

    public static void SetAllEffect()
    {

    }

    private static bool isInitialized;

    /// <summary>
    /// Maps effect IDs to prefabs. Every spawn path looks IDs up here, and GetEffectIDisName scans
    /// its values by object name. Only ReloadEffects assigns it, so it must be set before
    /// SetUsedEffect or any spawn call.
    /// </summary>
    public static Dictionary<int, ActorEffect> EffectPrefabDict;

    public static void SetUsedEffect(string _name, GameObject _effectObj)
    {
        if (_effectObj == null) return;
        ActorEffect eff = _effectObj.GetComponent<ActorEffect>();
        if (eff == null)
        {
            Debug.LogWarning("effect : " + _name + " にActorEffectがありません。");
            return;
        }

        // A prefab already stored under any ID is not registered again. The check is a linear scan
        // of the values.
        if (EffectPrefabDict.ContainsValue(eff) == true)
            return;
		// The new ID is the current count, which is free only while the keys run from 0 upward
		// without gaps. With keys {0,1,2} the next ID is 3. With keys {0,2}, count 2 is already
		// taken, so EntryUsedEffect logs a warning and drops the prefab. The call goes through
		// _instance, so the manager must exist.
		int regist_idx = EffectPrefabDict.Count;
        _instance.EntryUsedEffect(regist_idx, eff);
    }

    public void EntryUsedEffect(int _effectID, ActorEffect _effect)
    {
		string dbg_log;

		// The skill label is fetched from DataSocket only to go into the duplicate warning below.
		dbg_log = SingletonMonoBehaviourFast<DataSocket>.Instance.GetSkillLabelByID(_effectID);

        if (EffectPrefabDict.ContainsKey(_effectID) == true)
        {
			Debug.LogWarning("<color=red>effectID:" + _effectID + " -> " + dbg_log + " はすでに登録されています。</color>");
            return;
        }

        // Stamps the ID onto the prefab's ActorEffect before the prefab is stored.
        _effect.EffectID = _effectID;

        EffectPrefabDict.Add(_effectID, _effect);
    }

    //エフェクトIDを解決
    public static int GetEffectIDisName(string _effectName)
    {
        // Stays -1 when no prefab matches. The match is an exact, case-sensitive comparison
        // against the Unity object name. If several prefabs share a name, whichever one the
        // dictionary enumerates first wins.
        int getEffectID = -1;
        foreach (KeyValuePair<int, ActorEffect> single in EffectPrefabDict)
        {

            if (single.Value == null) continue;

            if (single.Value.name == _effectName)
            {
                getEffectID = single.Key;
                break;
            }

        }

        return getEffectID;
    }

    /// <summary>
    /// エフェクトのフォトンビューIDを確保する
    /// </summary>
    /// <param name="_effectName"></param>
    /// <returns></returns>
    public static int AllocateSpawnEffectID(string _effectName)
    {
        // Only checks that the name is registered; the Photon view ID returned is not tied to the
        // effect. A null name is not equal to string.Empty, so it reaches the lookup and fails
        // there, returning -1 with a warning.
        if (_effectName == string.Empty)
        {
            return -1;
        }
        int getEffectID = -1;
        getEffectID = GetEffectIDisName(_effectName);
        if (getEffectID < 0)
        {
            Debug.LogWarning("エフェクト:" + _effectName + " がエフェクト定義に存在しません。");
            return -1;
        }
        return PhotonNetwork.AllocateViewID();
    }
    public static void UnAllocateSpawnEffectID(int _viewID)
    {
        // Releases the ID immediately, unlike the destroy paths, which wait one frame.
        PhotonNetwork.UnAllocateViewID(_viewID);
    }

    /// <summary>
    /// エフェクトをスポーン(遅延処理無しver)
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_rot"></param>
    /// <param name="_effectName"></param>
    /// <param name="_animSpd"></param>
    /// <param name="_actPlayer"></param>
    /// <param name="_parentID"></param>
    /// <param name="_isLocal"></param>
    public static void SpawnEffectNonDelay(Vector3 _pos, Quaternion _rot, string _effectName, float _animSpd = 1, ActorPlayer _actPlayer = null, int _parentID = 255, bool _isLocal = false, int _viewID = -1)
    {

        if (_effectName == string.Empty)
        {
            return;
        }
        int getEffectID = -1;
        getEffectID = GetEffectIDisName(_effectName);
        if (getEffectID < 0)
        {
            Debug.LogWarning("エフェクト:" + _effectName + " がエフェクト定義に存在しません。");
            return;
        }
        // Skips the delay coroutine and calls the player ID overload synchronously. The view ID it
        // returns is discarded.
        SpawnEffect(_pos, _rot, getEffectID, _animSpd, _actPlayer, _parentID, _isLocal, _viewID);
    }
    /******************************************/
	public static void SpawnEffect(Vector3 _pos, Quaternion _rot, string _effectName, float _delay = 0, float _animSpd = 1, ActorPlayer _actPlayer = null, int _parentID = 255, bool _isLocal = false, int _viewID = -1)
    {

        if (_effectName == string.Empty)
        {
            return;
        }
        int getEffectID = -1;
        getEffectID = GetEffectIDisName(_effectName);
        if (getEffectID < 0)
        {
            Debug.LogWarning("エフェクト:" + _effectName + " がエフェクト定義に存在しません。");
            return;
        }
        // Always goes through a coroutine, so the spawn happens inside StartSkillCR and no view ID
        // reaches the caller.
        SpawnEffectDelay(_pos, _rot, getEffectID, _delay, _animSpd, _actPlayer, _parentID, _isLocal, _viewID);
    }

    /// <summary>
    /// スキルエフェクト生成
    /// </summary>
    public static void SpawnEffectDelay(Vector3 _pos, Quaternion _rot, int _key, float _delay, float _animSpd, ActorPlayer _actPlayer, int _parentID, bool _isLocal, int _viewID)
    {

        CoroutineManager.StartCR(StartSkillCR(_pos, _rot, _key, _delay, _animSpd, _actPlayer, _parentID, _isLocal, _viewID));

    }

    public static IEnumerator StartSkillCR(Vector3 _pos, Quaternion _rot, int _key, float _delay, float _animSpd, ActorPlayer _actPlayer, int _parentID, bool _isLocal, int _viewID)
    {

        // The delay is scaled by animation speed: a _delay of 0.5 with an _animSpd of 2 waits 0.25
        // seconds. WaitForSeconds follows Time.timeScale. An _animSpd of 0 gives an infinite wait,
        // or NaN for a zero delay.
        yield return new WaitForSeconds(_delay / _animSpd);

        // Resolves to the overload that takes an ActorPlayer, so a delayed spawn is never attached
        // to an enemy.
        SpawnEffect(_pos, _rot, _key, _animSpd, _actPlayer, _parentID, _isLocal, _viewID);
    }

    /// <summary>
    /// プレイヤーのエフェクトを生成
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_rot"></param>
    /// <param name="_effectID"></param>
    /// <param name="_parentID"></param>
    /// <param name="_viewID"></param>
    public static int SpawnEffect(Vector3 _pos, Quaternion _rot, int _effectID, float _animSpd, ActorPlayer _actPlayer = null, int _parentID = 255, bool _isLocal = false, int _viewID = -1)
    {

        // Forwards with a scale of 1 to the shared player path.
        return SpawnEffect(_pos, _rot, 1, _effectID, _animSpd, _actPlayer, _parentID, _isLocal, _viewID);

    }
    /// <summary>
    /// プレイヤーのエフェクトを生成
    /// </summary>
    public static int SpawnEffect(Vector3 _pos, Quaternion _rot, float _scale, int _effectID, float _animSpd = 1, ActorPlayer _actPlayer = null, int _parentID = 255, bool _isLocal = false, int _viewID = -1)
    {
        if (!EffectPrefabDict.ContainsKey(_effectID))
        {
            Debug.LogWarning("エフェクトID:" + _effectID + " がエフェクト定義に存在しません。");
            return -1;
        }
        // オンラインプレイ中にマスターから生成するのはスキルからとかのみ
        if (FFOPhotonClient.IsOnlinePlaying && !_isLocal)
        {
            return -1;
        }
        bool isAlly = false;
        int photonViewID = -1;
        // photonViewID ends up as the player's own PhotonView ID, which SpawnEffectOnNetwork uses
        // to find the player and attach the effect to it.
        if (_actPlayer != null)
        {
            isAlly = _actPlayer.ThisAlly;
            photonViewID = _actPlayer.PlayerCtrler.PView.viewID;
            photonViewID = _actPlayer.PView.viewID;
        }
        // A value of -1 asks for a freshly allocated view ID; any other value, such as one from
        // AllocateSpawnEffectID, is used as given. The ID becomes the key in Effects, so passing
        // one already in use makes EffectsAdd throw.
        int resViewID = _viewID;
        if (resViewID == -1)
        {
            resViewID = PhotonNetwork.AllocateViewID();
        }
        if (FFOPhotonClient.IsOnlinePlaying && !_isLocal)
        {
            // The parent index is cast to byte, so values above 255 wrap (256 becomes 0). The
            // default of 255 keeps the actor root as parent.
            Instance.photonView.RPC("SpawnEffectOnNetwork", PhotonTargets.AllBuffered, true, _pos, _rot, _scale, _effectID, photonViewID, (byte)_parentID, resViewID, isAlly, false, _animSpd);
        }
        else
        {
            Instance.SpawnEffectOnNetwork(true, _pos, _rot, _scale, _effectID, photonViewID, (byte)_parentID, resViewID, isAlly, false, _animSpd);
        }

        // Callers keep this view ID to pass to DestroyEffect later. A return of -1 means nothing
        // was spawned.
        return resViewID;
    }

    /// <summary>
    /// 敵のエフェクトを生成
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_rot"></param>
    /// <param name="_effectID"></param>
    /// <param name="_parentID"></param>
    /// <param name="_actEnemy"></param>
    public static int SpawnEffect(Vector3 _pos, Quaternion _rot, int _effectID, float _animSpd, ActorEnemy _actEnemy, int _parentID, bool _isLocal = false)
    {
        return SpawnEffect(_pos, _rot, 1, _effectID, _animSpd, _actEnemy, _parentID, _isLocal);
    }

    /// <summary>
    /// 敵のエフェクトを生成
    /// </summary>
    public static int SpawnEffect(Vector3 _pos, Quaternion _rot, float _scale, int _effectID, float _animSpd, ActorEnemy _actEnemy, int _parentID, bool _isLocal)
    {
        if (!EffectPrefabDict.ContainsKey(_effectID))
        {
            Debug.LogWarning("エフェクトID:" + _effectID + " がエフェクト定義に存在しません。");
            return -1;
        }

		// While online, only the client that owns the manager's PhotonView, or a local-only call,
		// may spawn enemy effects. Every other caller gets -1.
		if (FFOPhotonClient.IsOnlinePlaying && !_isLocal && !PView.isMine)
        {
            return -1;
        }

        int photonViewID = -1;

        if (_actEnemy != null)
        {
            // Receivers use the enemy's view ID to find it with FindEnemyFromPhotonID.
            photonViewID = _actEnemy.PhotonViewID;
        }

        int resViewID = -1;
        // Always allocates a fresh view ID; enemy spawns take no caller-supplied one.
        resViewID = PhotonNetwork.AllocateViewID();

        // A non-local online spawn goes out as an AllBuffered RPC, so this client and any client
        // that joins later also run it. A local spawn runs only on this client.
        if (FFOPhotonClient.IsOnlinePlaying && !_isLocal)
        {
            Instance.photonView.RPC("SpawnEffectOnNetwork", PhotonTargets.AllBuffered, false, _pos, _rot, _scale, _effectID, photonViewID, (byte)_parentID, resViewID, false, false, _animSpd);
        }
        else
        {
            Instance.SpawnEffectOnNetwork(false, _pos, _rot, _scale, _effectID, photonViewID, (byte)_parentID, resViewID, false, false, _animSpd);
        }
        return resViewID;
    }
    /// <summary>
    /// 敵のエフェクトを生成
    /// </summary>
    public static int SpawnEffect(Vector3 _pos, Quaternion _rot, string _effectName, float _animSpd, ActorEnemy _actPlayer, int _parentID = 255, bool _isLocal = false)
    {

        if (_effectName == string.Empty)
        {
            return -1;
        }
        int getEffectID = -1;
        getEffectID = GetEffectIDisName(_effectName);
        if (getEffectID < 0)
        {
            Debug.LogWarning("エフェクト:" + _effectName + " がエフェクト定義に存在しません。");
            return -1;
        }
        // The ActorEnemy argument selects the enemy ID overload.
        return SpawnEffect(_pos, _rot, getEffectID, _animSpd, _actPlayer, _parentID, _isLocal);
    }

    /// <summary>
    /// Places effects the same way as SpawnEffectOnNetwork, but without scale, animation speed, the
    /// Effects layer, or null checks on the prefab or enemy. It finds the player through the
    /// controller's ActiveAlly or CurrentActivePlayer. It attaches for any _photonID of 0 or above,
    /// and never uses bone index 0 for players.
    /// </summary>
    void SpawnEffectLocal(bool _isPlayer, Vector3 _pos, Quaternion _rot, byte _effectID, int _photonID, byte _parentID, int _viewID, bool _isAlly, bool _isUnscaled)
    {
        if (!EffectPrefabDict.ContainsKey(_effectID))
        {
            Debug.LogWarning("エフェクトID:" + _effectID + " がエフェクト定義に存在しません。");
            return;
        }
        ActorEffect spawnTarget = EffectPrefabDict[_effectID];
        spawnTarget.GObj.SetActive(false);

        GameObject spawnObj = FFO.Instantiate<GameObject>(spawnTarget.GObj);
        ActorEffect actorEffect = spawnObj.GetComponent<ActorEffect>();

        Vector3 spawnPos = _pos;

        bool localMine = false;

        if (_photonID >= 0)
        {
            Vector3 prefOffset = actorEffect.Trans.localPosition;

            Quaternion rot;

            if (_isPlayer)
            {
                ActorPlayer actPlayer;

                if (_isAlly)
                {
                    actPlayer = ActorManager.FindPlayerControllerFromPhotonID(_photonID).ActiveAlly;
                }
                else
                {
                    actPlayer = ActorManager.FindPlayerControllerFromPhotonID(_photonID).CurrentActivePlayer;
                }

                Transform parent = actPlayer.Trans;

                if (_parentID < actPlayer.EffectParentTrans.Count && _parentID > 0)
                {
                    parent = actPlayer.EffectParentTrans[_parentID];
                }

                actorEffect.Trans.SetParent(parent);
                localMine = actPlayer.PView.isMine;
                rot = actPlayer.Trans.rotation;
            }
            else
            {

                ActorEnemy actEnemy = ActorManager.FindEnemyFromPhotonID(_photonID);
                if (actEnemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Parts)
                {
                    Transform parent = actEnemy.Trans;
                    if (_parentID < actEnemy.EffectParentTrans.Length)
                    {
                        parent = actEnemy.EffectParentTrans[_parentID];
                    }
                    actorEffect.Trans.SetParent(parent);
                }
                else
                {
                    actorEffect.Trans.SetParent(actEnemy.Trans);
                }
                localMine = actEnemy.PhotonIsMine;
                rot = actEnemy.Trans.rotation;
            }

            spawnPos = _pos + prefOffset;
            actorEffect.Trans.eulerAngles += rot.eulerAngles;

            actorEffect.StartRot = rot;
        }
        else
        {
            Vector3 front = _rot * Vector3.forward;
            front.y = 0;
            front.Normalize();

            actorEffect.Trans.SetParent(Trans);
            spawnPos += actorEffect.Trans.localPosition.z * front;
            spawnPos.y += actorEffect.Trans.localPosition.y;
            actorEffect.Trans.eulerAngles += _rot.eulerAngles;

            actorEffect.StartRot = _rot;
        }

        actorEffect.Trans.localPosition = spawnPos;
        actorEffect.ViewID = _viewID;

        actorEffect.IsLocal = localMine;
        spawnObj.SetActive(true);

        EffectsAdd(_viewID, actorEffect);

    }

    /// <summary>
    /// Dictionary.Add throws on a view ID that is already present, so each live effect needs its
    /// own ID.
    /// </summary>
    void EffectsAdd(int _key, ActorEffect _value)
    {
        Effects.Add(_key, _value);
    }

    /// <summary>
    /// Runs on every RPC receiver, and directly for offline or local spawns. It clones the prefab
    /// with the given ID, places it, and registers the clone in Effects under _viewID. The
    /// parameter order must match the argument arrays passed to photonView.RPC by the SpawnEffect
    /// and SpawnUnscaledEffect overloads.
    /// </summary>
    [PunRPC]
    void SpawnEffectOnNetwork(bool _isPlayer, Vector3 _pos, Quaternion _rot, float _scale, int _effectID, int _photonID, byte _parentID, int _viewID, bool _isAlly, bool _isUnscaled, float _animSpd)
    {
        if (EffectPrefabDict == null)
        {
            Debug.LogWarning("EffectPrefabDictが空です。");
            return;
        }
        if (!EffectPrefabDict.ContainsKey(_effectID))
        {
            Debug.LogWarning("エフェクトID:" + _effectID + " がエフェクト定義に存在しません。");
            return;
        }
        ActorEffect spawnTarget = EffectPrefabDict[_effectID];

        if (spawnTarget == null)
        {
            Debug.LogWarning("エフェクトID:" + _effectID + " の中身が存在しません。");
            return;
        }
        // The prefab is deactivated before cloning, and the clone is only activated at the end,
        // after placement. The prefab itself stays inactive.
        spawnTarget.GObj.SetActive(false);

        GameObject spawnObj = FFO.Instantiate<GameObject>(spawnTarget.GObj);
        ActorEffect actorEffect = spawnObj.GetComponent<ActorEffect>();
        if (_isUnscaled)
        {
            // The component is added while the clone is still inactive, so it is already present
            // when the clone first becomes active.
            UnscaledEffectSystem ues = spawnObj.AddComponent<UnscaledEffectSystem>();
        }

        Vector3 spawnPos = _pos;

        bool localMine = false;

        // A value of -1 means a free-standing effect placed under the manager. Any other value
        // attaches the effect to the actor with that view ID.
        if (_photonID != -1)
        {
            // The prefab's own local position is kept as an offset to add to _pos.
            Vector3 prefOffset = actorEffect.Trans.localPosition;

            Quaternion rot;

            if (_isPlayer)
            {
                ActorPlayer actPlayer;

                if (_isAlly)
                {
                    actPlayer = ActorManager.FindPlayerFromPhotonID(_photonID);
                }
                else
                {
                    actPlayer = ActorManager.FindPlayerFromPhotonID(_photonID);
                }

                Transform parent = actPlayer.Trans;

                // The root transform stays the parent for index 255 (the default), 254,
                // out-of-range indices and null entries. Index 0 is allowed here.
                if (actPlayer.EffectParentTrans != null && _parentID < actPlayer.EffectParentTrans.Count && _parentID >= 0 && _parentID < 254 && actPlayer.EffectParentTrans[_parentID] != null)
                {
                    parent = actPlayer.EffectParentTrans[_parentID];
                }

                actorEffect.Trans.SetParent(parent);
                // IsLocal records whether this client owns the actor the effect attaches to.
                localMine = actPlayer.PView.isMine;
                rot = actPlayer.Trans.rotation;
            }
            else
            {
                ActorEnemy actEnemy = ActorManager.FindEnemyFromPhotonID(_photonID);
                // If the enemy is not found on this client, the spawn stops before placement.
                if (actEnemy == null)
                {
                    return;
                }
                // Only Parts enemies use bone parents. With the default of 255, any bone array
                // shorter than 256 entries keeps the enemy root as parent.
                if (actEnemy.EnemyType == ActorEnemyBase.EnemyTypeProperty.Parts)
                {
                    Transform parent = actEnemy.Trans;
                    if (_parentID < actEnemy.EffectParentTrans.Length)
                    {
                        parent = actEnemy.EffectParentTrans[_parentID];
                    }
                    actorEffect.Trans.SetParent(parent);
                }
                else
                {
                    actorEffect.Trans.SetParent(actEnemy.Trans);
                }
                localMine = actEnemy.PhotonIsMine;
                rot = actEnemy.Trans.rotation;
            }

            // Since the actor is now the parent, spawnPos is later applied as a local position.
            // For example, a _pos of (0,1,0) with a prefab offset of (0,0,0.5) gives local
            // (0,1,0.5) on the actor or bone. The actor's rotation is added as Euler angles to the
            // clone's world angles.
            spawnPos = _pos + prefOffset;
            actorEffect.Trans.eulerAngles += rot.eulerAngles;

            actorEffect.StartRot = rot;
        }
        else
        {
            // The prefab's local z offset is applied along the facing direction flattened to the
            // horizontal plane, and its y offset straight up; its x offset is dropped. With an
            // offset of (0,2,3), facing +z moves _pos by (0,2,3) and facing +x moves it by
            // (3,2,0). Looking straight up or down leaves only the y offset.
            Vector3 front = _rot * Vector3.forward;
            front.y = 0;
            front.Normalize();

            // Parenting under the manager makes spawnPos local to its transform. This matches
            // world space only when the manager sits at the origin, unrotated and unscaled.
            actorEffect.Trans.SetParent(Trans);
            spawnPos += actorEffect.Trans.localPosition.z * front;
            spawnPos.y += actorEffect.Trans.localPosition.y;
            actorEffect.Trans.eulerAngles += _rot.eulerAngles;

            actorEffect.StartRot = _rot;
        }

        actorEffect.AnimSpeed = _animSpd;

        actorEffect.Trans.localPosition = spawnPos;
        // Multiplies the prefab's own scale on every axis: 1 leaves it unchanged and 2 doubles it.
        actorEffect.Trans.localScale = new Vector3(actorEffect.Trans.localScale.x * _scale, actorEffect.Trans.localScale.y * _scale, actorEffect.Trans.localScale.z * _scale);

        actorEffect.ViewID = _viewID;

        actorEffect.gameObject.layer = LayerMask.NameToLayer("Effects");
        actorEffect.IsLocal = localMine;
        spawnObj.SetActive(true);

        // Registered under _viewID, which is the key the destroy methods and DestroyEffectRPC look
        // up.
        EffectsAdd(_viewID, actorEffect);
    }

    /// <summary>
    /// エフェクトを生成（タイムスケールに左右されない）
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_rot"></param>
    /// <param name="_effectName"></param>
    /// <param name="_animSpd"></param>
    /// <param name="_actPlayer"></param>
    /// <param name="_parentID"></param>
    /// <returns></returns>
    public static int SpawnUnscaledEffect(Vector3 _pos, Quaternion _rot, string _effectName, float _animSpd, ActorPlayer _actPlayer = null, int _parentID = 255)
    {

        if (_effectName == string.Empty)
        {
            return -1;
        }
        int getEffectID = -1;
        getEffectID = GetEffectIDisName(_effectName);
        if (getEffectID < 0)
        {
            Debug.LogWarning("エフェクト:" + _effectName + " がエフェクト定義に存在しません。");
            return -1;
        }
        return SpawnUnscaledEffect(_pos, _rot, getEffectID, _animSpd, _actPlayer, _parentID);
    }
    public static int SpawnUnscaledEffect(Vector3 _pos, Quaternion _rot, int _effectID, float _animSpd, ActorPlayer _actPlayer = null, int _parentID = 255)
    {
        return SpawnUnscaledEffect(_pos, _rot, 1, _effectID, _animSpd, _actPlayer, _parentID);
    }

    /// <summary>
    /// エフェクトを生成（タイムスケールの影響を受けない）
    /// </summary>
    public static int SpawnUnscaledEffect(Vector3 _pos, Quaternion _rot, float _scale, int _effectID, float _animSpd, ActorPlayer _actPlayer = null, int _parentID = 255)
    {
        if (!EffectPrefabDict.ContainsKey(_effectID))
        {
            Debug.LogWarning("エフェクトID:" + _effectID + " がエフェクト定義に存在しません。");
            return -1;
        }
        // While online, only the owner of the manager's PhotonView spawns. There is no local-only
        // switch here.
        if (FFOPhotonClient.IsOnlinePlaying && !PView.isMine)
        {
            return -1;
        }

        bool isAlly = false;
        int photonViewID = -1;

        if (_actPlayer != null)
        {
            isAlly = _actPlayer.ThisAlly;
            photonViewID = _actPlayer.PView.viewID;
        }

        int resViewID = -1;
        resViewID = PhotonNetwork.AllocateViewID();

        // Unlike the player SpawnEffect path, online calls here go out as a buffered RPC to all
        // clients, with _isUnscaled set to true.
        if (FFOPhotonClient.IsOnlinePlaying)
        {
            Instance.photonView.RPC("SpawnEffectOnNetwork", PhotonTargets.AllBuffered, true, _pos, _rot, _scale, _effectID, photonViewID, (byte)_parentID, resViewID, isAlly, true, _animSpd);
        }
        else
        {
            Instance.SpawnEffectOnNetwork(true, _pos, _rot, _scale, _effectID, photonViewID, (byte)_parentID, resViewID, isAlly, true, _animSpd);

        }

        return resViewID;
    }

    /// <summary>
    /// エフェクト	スポーン	
    /// </summary>
    /// <param name="_isPlayer">プレイヤーフラグ</param>
    /// <param name="_pos">ポジション</param>
    /// <param name="_rot">角度</param>
    /// <param name="_effectID">エフェクトID</param>
    /// <param name="_time">消える時間</param>
    /// <param name="_photonID">誰にくっ付けるか</param>
    /// <param name="_parentID">親ボーン</param>
    /// <param name="_viewID"></param>
    /// <returns></returns>
    public IEnumerator SpawnEffectCR(bool _isPlayer, Vector3 _pos, Quaternion _rot, byte _effectID, float _time, int _photonID, byte _parentID, int _viewID)
    {

        yield return null;
    }

    /*************************** 削除処理 ****************************/

    /// <summary>
    /// エフェクト	削除	
    /// </summary>
    /// <param name="_id"></param>
    public static void DestroyEffectTest(int _id)
    {
        // Only removes the entry from Effects; the GameObject and its view ID are left alone.
        // Removing a missing key does nothing.
        Effects.Remove(_id);
    }
	public static void DestroyEffect(ActorEffect _effect)
	{
		// Unlike the ID overload, this does not check that the effect is registered. It still
		// destroys the object, releases its ViewID and broadcasts the removal.
		int effID = _effect.ViewID;
		DestroyEffectTest(effID);

		Destroy(_effect.GObj);

		CoroutineManager.StartCR(UnallocateAfter1Frame(effID));

		if (FFOPhotonClient.IsOnlinePlaying)
		{
			// This client has already removed the effect, so only other clients are told,
			// including ones that join later.
			PView.RPC("DestroyEffectRPC", PhotonTargets.OthersBuffered, effID);
		}
	}
    public static void DestroyEffect(int _id)
    {
        if (Effects == null) return;
        if (Effects.ContainsKey(_id) == false)
        {
            return;
        }

        // The entry exists, but the stored component or its object may already be destroyed, hence
        // the null check before Destroy.
        ActorEffect target = Effects[_id];

        DestroyEffectTest(_id);

        if (target != null && target.GObj != null)
        {
			Destroy(target.GObj);
        }

        CoroutineManager.StartCR(UnallocateAfter1Frame(_id));

        // マルチプレイ時
        if (FFOPhotonClient.IsOnlinePlaying)
        {
            PView.RPC("DestroyEffectRPC", PhotonTargets.OthersBuffered, _id);
        }
    }

    static IEnumerator UnallocateAfter1Frame(int _viewID)
    {
        yield return null;
        PhotonNetwork.UnAllocateViewID(_viewID);	//廃棄した瞬間に_viewIDが新規に取得されることが稀にあった。1フレーム後に廃棄するよう変更
    }

    [PunRPC]
    public void DestroyEffectRPC(int _effectID)
    {
        // This is the receiving side of DestroyEffect. It mirrors the local steps but sends
        // nothing on, so the removal does not echo back. Unknown IDs, such as an effect spawned
        // only locally on the sender, are ignored.
        if (Effects.ContainsKey(_effectID) == false)
        {
            return;
        }

        ActorEffect target = Effects[_effectID];

        DestroyEffectTest(_effectID);

        Destroy(target.GObj);

        CoroutineManager.StartCR(UnallocateAfter1Frame(_effectID));

    }

    /// <summary>
	/// エフェクト読込処理
	/// </summary>
	/// <param name="_eff">Effect.</param>
	/// <param name="_isSkill">Is skill.</param>
	/// <param name="_callBack">Call back.</param>
    public Coroutine LoadEffect(string[] _eff, bool _isSkill, System.Action _callBack = null)
    {
        // Started on this MonoBehaviour, so loading stops if the manager's GameObject is
        // deactivated or destroyed.
        return StartCoroutine(LoadEffectCR(_eff, _isSkill, _callBack));
    }
    private IEnumerator LoadEffectCR(string[] _eff, bool _isSkill, System.Action _callBack)
    {
        // A null list ends the coroutine without calling _callBack.
        if (_eff == null) yield break;

        GameObject effectObj = null;

        // スキルエフェクト読み込み
        for(int i = 0; i < _eff.Length; ++i)
        {
            effectObj = null;

            // _isSkill chooses the asset-bundle loader. The result arrives through the lambda, and
            // effectObj stays null if the lambda is never called or receives null.
            if(_isSkill)
			{
				yield return AssetBundleManager.LoadEffectModel(_eff[i], (_b) => {
					effectObj = _b;
				});
            }
            else
            {
				yield return AssetBundleManager.LoadEffectModelInWeapons(_eff[i], (_b) => {
					effectObj = _b;
				});
			}

            if (effectObj == null)
            {
                // A failed load calls _callBack at once and the loop continues. The callback can
                // therefore run once per failure and once more at the end.
                if (_callBack != null) _callBack();
            }
            else
            {
                // Each loaded object is registered as a prefab under the next index. The name is
                // used only in SetUsedEffect's warning.
                SetUsedEffect(_eff[i], effectObj);
            }
        }

        // Runs once after every name has been tried, whatever the outcome.
        if (_callBack != null)
        {
            _callBack();
        }
    }
}
