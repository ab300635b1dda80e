/*
 * Drives one enemy actor as a Unity component that Photon can sync: start-up, per-frame AI and
 * movement, damage, status conditions, death, part breaks and visual flashes. Init runs InitCR,
 * which resets stats from DynaParam and MasterDataPack, wires the controllers, and waits for a
 * valid photon view before it turns on collision and sets isInitialized, the flag that gates
 * Update and FixedUpdate. A hit enters through OnDamaged or DamagedParts, which compute the damage
 * locally. The result reaches the owning client's RecieveDamageFromRemote directly or by RPC, and
 * that client broadcasts SyncHPAndArmor, the reaction RPCs and OnDead to the others. Clients that
 * do not own the enemy first wait on coopInitPhase and then follow the owner's streamed transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon;
using ExitGames.Client.Photon;
using FFOAPI;


public class ActorEnemy : ActorEnemyBase
{
	/// <summary>
	/// Length in seconds of the damage flash fade; UpdateDamageFlash keeps writing for a further
	/// 0.2 s after it ends, so the final value is applied more than once.
	/// </summary>
	const float FlashTime = 0.2f;

	/// <summary>
	/// Caution flash lasts 0.5 s; with a frequency of 20 the unblockable colour toggles every 0.05
	/// s, which gives about ten switches per flash.
	/// </summary>
	public const float CautionFlashTime = 0.5f;
	public const float CautionFlashUnblockableFrequency = 20;
	public static readonly Color CautionFlashColorPhysical = Color.red;
	public static readonly Color CautionFlashColorMagical = new Color32(100, 25, 255, 255);
	public static readonly Color CautionFlashColorUnblockable = Color.yellow;

	/// <summary>
	/// Part IDs at or above 128 mark a call that a part's damage handler makes on the body, so
	/// RecieveDamageFromRemote and SyncHPAndArmor treat them as body damage rather than looking up
	/// a child.
	/// </summary>
	public static byte PartID_RecieveDamageFromRemote_FromParts_RunBodySelf = 128;

	#region 定数
	[SerializeField] public EnemyMasterDataPack _MasterDataPack = null;
	public EnemyMasterDataPack MasterDataPack { get { return _MasterDataPack; } set { _MasterDataPack = value; } }
	[SerializeField] protected MoveController _MoveController = null;
	public MoveController moveController { get { return _MoveController; } set { _MoveController = value; } }
	[SerializeField] protected AIController _AIController = null;
	public AIController aIController { get { return _AIController; } set { _AIController = value; } }
	[SerializeField] protected AttackController _AttackController = null;
	public AttackController attackController { get { return _AttackController; } set { _AttackController = value; } }
	[SerializeField] protected EnemyControllManager _EnemyControllManager = null;
	public EnemyControllManager enemyControllManager { get { return _EnemyControllManager; } set { _EnemyControllManager = value; } }
	[SerializeField] protected EnemyLocalEffects _EnemyEffects = null;
	public EnemyLocalEffects Effects { get { return _EnemyEffects; } set { _EnemyEffects = value; } }
	[SerializeField] protected Animator _EnemyAnimator = null;
	public Animator EnemyAnimator { get { return _EnemyAnimator; } set { _EnemyAnimator = value; } }
	[SerializeField] protected ActorEnemy _ParentEnemy;
	public ActorEnemy ParentEnemy { get { return _ParentEnemy; } }

	[SerializeField]
	protected ActorEnemyBodyController _BodyController = null;
	public ActorEnemyBodyController BodyController { get { return _BodyController; } set { _BodyController = value; } }
	[SerializeField]
	protected Projector _Projector = null;
	public Projector ActorProjector { get { return _Projector; } set { _Projector = value; } }
	protected GameObject _simpleShadow = null;
	static GameObject _simpleShadowPrefab = null;

	[SerializeField]
	protected List<EnemyWeapon> _EnemyWeaponList = null;
	public List<EnemyWeapon> EnemyWeaponList { get { return _EnemyWeaponList; } set { _EnemyWeaponList = value; } }
	[SerializeField]
	protected Rigidbody _EnemyRigidBody = null;
	public Rigidbody EnemyRigidBody { get { return _EnemyRigidBody; } set { _EnemyRigidBody = value; } }
	#endregion //定数
	#region 変数
	/// <summary>
	/// Steps through START, WAITTIME, WAIT_REMOTEUPDATE, START_INIT and ENDINIT on clients that do
	/// not own the enemy; Update and OnPhotonSerializeView each advance different steps.
	/// </summary>
	public CoopInitPhase coopInitPhase = CoopInitPhase.START;

	public enum ConditionState
	{
		NONE, PIYOPIYO, STOP, SLOW
	}
	public ConditionState _condition = ConditionState.NONE;
	public ConditionState Condition
	{
		get { return _condition; }
		set { _condition = value; }
	}
	/// <summary>
	/// True when this client runs the AI and owns movement; InitCR and ChangePhotonMaster set it
	/// together with UpdateRemoteOn as opposites.
	/// </summary>
	protected bool _IsLocalControll = true;
	public bool IsLocalControll { get { return _IsLocalControll; } set { _IsLocalControll = value; } }
	protected bool _DebugMode = false;
	public bool DebugMode { get { return _DebugMode; } set { _DebugMode = value; } }

	[SerializeField] protected bool _IsDamaged = false;
	public bool IsDamaged { get { return _IsDamaged; } set { _IsDamaged = value; } }

	[SerializeField] protected float _CurrentHitPoint = 0;
	public float CurrentHitPoint { get { return _CurrentHitPoint; } set { _CurrentHitPoint = value; } }
	[SerializeField] protected float _CurrentArmorPoint = 0;
	public float CurrentArmorPoint { get { return _CurrentArmorPoint; } set { _CurrentArmorPoint = value; } }

	[SerializeField] protected float _SpeedUp = 1;
	public float SpeedUp { get { return _SpeedUp; } set { _SpeedUp = value; } }
	[SerializeField] protected float _AccelInit = 8;
	public float AccelInit { get { return _AccelInit; } set { _AccelInit = value; } }
	[SerializeField] protected float _Accel = 1;
	public float Accel { get { return _Accel; } set { _Accel = value; } }
	[SerializeField] protected float _TurnSpeedUp = 1;
	public float TurnSpeedUp { get { return _TurnSpeedUp; } set { _TurnSpeedUp = value; } }
	[SerializeField] protected float _PowerUp = 1;
	public float PowerUp { get { return _PowerUp; } set { _PowerUp = value; } }
	[SerializeField] protected float _NowSpeedRate = 1;
	public float NowSpeedRate { get { return _NowSpeedRate; } set { _NowSpeedRate = value; } }
	[SerializeField] protected float _MotionRateHigh = 1;
	public float MotionRateHigh { get { return _MotionRateHigh; } set { _MotionRateHigh = value; } }
	[SerializeField] protected bool _HighSpeedOn = false;
	public bool HighSpeedOn { get { return _HighSpeedOn; } set { _HighSpeedOn = value; } }
	[SerializeField] protected float _NowSpeed = 0;
	public float NowSpeed { get { return _NowSpeed; } set { _NowSpeed = value; } }
	[SerializeField]
	protected float _PlayerDistance = 0;
	public float PlayerDistance { get { return _PlayerDistance; } set { _PlayerDistance = value; } }
	/// <summary>
	/// Contact point of the last hit accepted by OnDamaged; it is passed to the owner as the attack
	/// position for knock-down and blow direction.
	/// </summary>
	public Vector3 LatestDamagedSkillPosition { get; private set; }


	protected ActorPlayer _targetPlayer = null;
	public ActorPlayer targetPlayer { get { return _targetPlayer; } set { _targetPlayer = value; } }

	[SerializeField]
	protected int _SelectAttackID = 0;
	public int SelectAttackID { get { return _SelectAttackID; } set { _SelectAttackID = value; } }
	[SerializeField]
	protected ControllerBase.AttackMaster _SelectAttackData = null;
	public ControllerBase.AttackMaster SelectAttackData { get { return _SelectAttackData; } set { _SelectAttackData = value; } }
	[SerializeField]
	protected ControllerBase.MoveMaster _SelectMoveData = null;
	public ControllerBase.MoveMaster SelectMoveData { get { return _SelectMoveData; } set { _SelectMoveData = value; } }

	protected Vector3 _ActorFwdPos = Vector3.zero;
	public Vector3 ActorFwdPos { get { return _ActorFwdPos; } set { _ActorFwdPos = value; } }

	[SerializeField]
	protected AIController.LocalAttackMode _LocalAttackMode = AIController.LocalAttackMode.TARGET;
	public AIController.LocalAttackMode LocalAttackMode { get { return _LocalAttackMode; } set { _LocalAttackMode = value; } }
	[SerializeField]
	protected Vector3 _TargetPos = Vector3.zero;
	public Vector3 TargetPos { get { return _TargetPos; } set { _TargetPos = value; } }
	[SerializeField]
	protected Vector3 _BulletTargetPos = Vector3.zero;
	public Vector3 BulletTargetPos { get { return _BulletTargetPos; } set { _BulletTargetPos = value; } }

	[SerializeField]
	protected float _MoveSpeedBase = 0f;
	public float MoveSpeedBase { get { return _MoveSpeedBase; } set { _MoveSpeedBase = value; } }
	[SerializeField]
	protected float _MoveSpeed = 0f;
	public float MoveSpeed { get { return _MoveSpeed; } set { _MoveSpeed = value; } }
	[SerializeField]
	protected float _AccelerationBase = 0f;
	public float AccelerationBase { get { return _AccelerationBase; } set { _AccelerationBase = value; } }
	[SerializeField]
	protected float _Acceleration = 0f;
	public float Acceleration { get { return _Acceleration; } set { _Acceleration = value; } }
	[SerializeField]
	protected float _AppealTime = 0f;
	public float AppealTime { get { return _AppealTime; } set { _AppealTime = value; } }
	[SerializeField]
	protected float _PastTime = 0f;
	public float PastTime { get { return _PastTime; } set { _PastTime = value; } }
	[SerializeField]
	protected float _TargetAngle = 0f;
	public float TargetAngle { get { return _TargetAngle; } set { _TargetAngle = value; } }
	[SerializeField]
	protected float _NowAngle = 0f;
	public float NowAngle { get { return _NowAngle; } set { _NowAngle = value; } }

	/// <summary>
	/// Countdown that InitCR sets to 0.2 s; Update reduces it on a non-owner before it moves
	/// coopInitPhase on to wait for the first stream packet.
	/// </summary>
	float coopInitTime { get; set; }
	bool IsCoopInitFinish { get; set; }
	public bool UpdateRemoteOn { get; set; }
	public bool TurnTurbo { get; set; }
	/// <summary>
	/// Last transform read from the stream; CoopInit snaps to it, and UpdateRemotePlayer slerps
	/// rotation from the *Latest values toward it.
	/// </summary>
	public Vector3 RecievedRemotePlayerPosition;
	Quaternion RecievedRemotePlayerRotation = Quaternion.identity;
	Vector3 RemotePlayerPositionLatest;
	Quaternion RemotePlayerRotationLatest;
	/// <summary>
	/// Photon timestamp of the previous packet, kept so that LatestPacketDeltaTime can measure the
	/// gap between two packets.
	/// </summary>
	double LatestPacketTimeStamp;
	public float LatestPacketDeltaTime;
	public float LatestPacketRecievedTime;

	[SerializeField]
	protected float _AutoAttackInterval = 0f;
	public float AutoAttackInterval { get { return _AutoAttackInterval; } set { _AutoAttackInterval = value; } }
	[SerializeField]
	protected float _AutoMoveDistance = 0f;
	public float AutoMoveDistance { get { return _AutoMoveDistance; } set { _AutoMoveDistance = value; } }
	[SerializeField]
	protected float _NomalSpeed = 0f;
	public float NomalSpeed { get { return _NomalSpeed; } set { _NomalSpeed = value; } }

	/// <summary>
	/// Set when the enemy is removed by an event rather than killed; DeadCR then waits only 0.1 s
	/// instead of waiting for the death animation.
	/// </summary>
	public bool IsDiscreateEvent { get; private set; }
	public EnemyState EneState { get; set; }

	private uint __InstanceID;
	/// <summary>
	/// Lazily caches GetInstanceID cast to uint, with 0 meaning not yet cached; the value staggers
	/// per-enemy work across frames by taking it modulo 5.
	/// </summary>
	public uint InstanceID { get { if (__InstanceID == 0) __InstanceID = (uint)GetInstanceID(); return __InstanceID; } }

	/// <summary>
	/// Maps card names to animator state hashes; it is filled by SetAttackHashList, and DeadCR
	/// reads its "Idle" and "Death" entries.
	/// </summary>
	public Dictionary<string, int> AttackDict { get; set; }

	[SerializeField]
	protected List<bool> _IsPartsBreak = null;
	public List<bool> IsPartsBreak { get { return _IsPartsBreak; } set { _IsPartsBreak = value; } }

	FFO_LocalMaster.enemy_partsEnemy_partPart[] partsData { get; set; }

	/// <summary>
	/// Each entry's type_num indexes EnemyBodyPartsList, and the loop stops at the first ID that is
	/// not below the array length. HP and armour are DynaParam maxima scaled by the entry's hp
	/// percentage, for example 10000 * 25 * 0.01 = 2500.
	/// </summary>
	public void SetPartsHitpoint(FFO_LocalMaster.enemy_partsEnemy_partPart[] _parts)
	{
		for (int cnt = 0; cnt < _parts.Length; cnt++)
		{
			int partsID = _parts[cnt].type_num;
			if (partsID >= _parts.Length)
			{
				Debug.LogError("異常なパーツIDが設定されています :");
				break;
			}
			// A null EnemyParts is logged and skipped, so the later entries are still processed.
			var part = BodyController.EnemyBodyPartsList[partsID].EnemyParts;
			if (part == null)
			{
				Debug.LogError("そのIDのパーツは存在しません :" + cnt);
				continue;
			}
			part.MaxHp = DynaParam.MaxHitPoint * _parts[cnt].hp * 0.01f;
			part.MaxArmourPoint = DynaParam.MaxArmourPoint * _parts[cnt].hp * 0.01f;
		}
	}
	/// <summary>
	/// Always returns null here; child parts are reached through GetChild, which takes a byte ID
	/// counted from 1.
	/// </summary>
	public override ActorEnemyBase GetChildBase(byte _childIndex)
	{
		return null;
	}
	/// <summary>
	/// Child IDs are counted from 1 because 0 means the body itself, so ID 1 returns Childs[0]; an
	/// ID of 0 or one past the list is logged and returns null.
	/// </summary>
	public ActorEnemyParts GetChild(byte _childIndex)
	{
		if (_childIndex == 0)
		{
			Debug.LogError("子Indexの値に異常があります" + _childIndex);
			return null;
		}
		int index = _childIndex - 1;
		if (index >= Childs.Count)
		{
			Debug.LogError("_childIndexおかしいよ\nindex:" + _childIndex + ", childcount:" + Childs.Count);
			return null;
		}
		return Childs[index];
	}
	/// <summary>
	/// Returns the new child's 1-based ID as a byte: the first registered child gets 1 and the
	/// second gets 2; this is the ID that GetChild and the damage RPCs use.
	/// </summary>
	public byte RegistChild(ActorEnemyParts _child)
	{
		var index = Childs.Count;
		Childs.Add(_child);
		return (byte)(index + 1);
	}

	[SerializeField]
	protected List<ActorEnemyParts> Childs;

	/// <summary>
	/// Linear search by GameObject name across the body parts; if no part matches, it logs and
	/// returns null.
	/// </summary>
	public ActorEnemyParts GetPartsByName(string _name)
	{
		foreach (var part in BodyController.EnemyBodyPartsList)
		{
			if (part.EnemyParts.name == _name)
			{
				return part.EnemyParts;
			}
		}
		Debug.LogError("存在しないパーツが呼ばれています:" + _name);
		return null;
	}

	public EnemySpawn ParentEnemySpawn { get; set; }
	public void SetParentEnemySpawn(int _enemySpawnID)
	{
		var enemySpawn = EnemySpawn.GetEnemySpawnByID(_enemySpawnID);
		ParentEnemySpawn = enemySpawn;
	}

	public int MotionStateHash
	{
		get;
		set;
	}
	public int MotionEndStateHash
	{
		get;
		set;
	}

	[SerializeField]
	bool isInitialized = false;
	public bool IsInitialized { get { return isInitialized; } set { isInitialized = value; } }

	#endregion //変数

	#region Unity関数

	/// <summary>
	/// Childs is created here rather than in Init, so parts registered before or between Init calls
	/// are kept across re-initialisation.
	/// </summary>
	void Awake()
	{
		Childs = new List<ActorEnemyParts>();
	}

	/// <summary>
	/// Marks the enemy as running without InitCR, so none of the stat, AI or photon setup happens
	/// on this path.
	/// </summary>
	public void InitOnForceTutorial()
	{
		isInitialized = true;
	}

	/// <summary>
	/// Clearing isInitialized stops Update and FixedUpdate; the caution flash state is reset so a
	/// half-played flash does not resume when the enemy restarts.
	/// </summary>
	public void Pause()
	{
		isInitialized = false;
		StopLocalMove();
		ActCancel();

		flashStart = false;
		SetCautionFlashColor(Color.black, 0f);
		IsCautionFlashedPreviousFrame = false;
	}

	IEnumerator initCR;
	/// <summary>
	/// Restarts InitCR if it is already running, so calling Init twice never runs two set-up
	/// coroutines side by side.
	/// </summary>
	public void Init()
	{
		if (initCR != null) StopCoroutine(initCR);
		initCR = InitCR();
		StartCoroutine(initCR);
	}
	/// <summary>
	/// Set-up runs as a coroutine so that it can wait for the photon view ID and delay the collider
	/// by 0.1 s; isInitialized stays false until the end, apart from Treasure and Break_obj, which
	/// set it early.
	/// </summary>
	IEnumerator InitCR()
	{
		// The collider stays off throughout set-up, so nothing can hit the enemy before its HP and
		// AI are ready.
		Col.enabled = false;

		isInitialized = false;
		enemyControllManager.Init(this);

		if (ActorProjector != null)
		{
			//雑魚敵はデフォルトでシンプルシャドウ影を使用する。インスペクター上でオンオフを設定。
			ActorProjector.enabled = (FFO.UseProjectorShadowForZakoEnemy || UnitBase != UnitBaseType.ZAKO);
			// The simple shadow is created once per enemy, and its prefab is loaded once and
			// cached in a static field that all enemies share.
			if (_simpleShadow == null)
			{
				if (_simpleShadowPrefab == null)
				{
					_simpleShadowPrefab = Resources.Load<GameObject>("Prefabs/Ingame/SimpleShadow");
				}
				_simpleShadow = Instantiate(_simpleShadowPrefab);
				_simpleShadow.transform.SetParent(ActorProjector.transform);
				_simpleShadow.transform.localPosition = Vector3.zero;
				_simpleShadow.transform.localRotation = Quaternion.identity;
				// Sizes the shadow to the projector's area in world units: orthographicSize 1.5
				// gives 3, and with an enemy scale of 2 and a projector scale of 1 the local scale
				// becomes 1.5.
				Vector3 scale = Vector3.one * 2 * ActorProjector.orthographicSize;
				Vector3 parentScale = Vector3.Scale(gameObject.transform.localScale, ActorProjector.gameObject.transform.localScale);
				_simpleShadow.transform.localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
			}
			// Exactly one of the two shadows shows: the simple shadow is active only while the
			// projector is disabled.
			_simpleShadow.SetActive(!ActorProjector.enabled);
		}
		else if (_simpleShadow != null)
			_simpleShadow.SetActive(false);

		IsDiscreateEvent = false;

		// HP and armour start full from DynaParam, and the reaction tracker is seeded with the
		// same HP.
		CurrentHitPoint = DynaParam.MaxHitPoint;
		CurrentArmorPoint = DynaParam.MaxArmourPoint;

		EnemyDamageReaction = new ActorDamageReaction();
		EnemyDamageReaction.SetReactionHp(CurrentHitPoint);

		IsDeathMotionEnd = false;
		IsDamaged = false;

		// Clears the per-attacker repeat-hit timestamps used by DamageAgainHitCheack, so hits from
		// a previous life are forgotten.
		DamageHitViewID = new Dictionary<int, float>();
		MyChildID = 0;

		IsStop = false;
		Condition = ConditionState.NONE;

		if (BodyController != null)
		{
			BodyController.ParentEnemy = this;
			BodyController.Init();
		}

		EnemyStatus.ActorStates.Str = DynaParam.Str;
		EnemyStatus.ActorStates.MStr = DynaParam.MStr;
		EnemyStatus.ActorStates.Def = DynaParam.Def;
		EnemyStatus.ActorStates.MDef = DynaParam.MDef;
		EnemyStatus.ActorStates.AlterSTR = 1;
		DynaParam.AlterSTRState = 1;

		EnemyStatus.ActorStates.CharAttackType = DynaParam.Type;
		EnemyStatus.ActorStates.CharDefenceType = DynaParam.Type;
		EnemyStatus.ActorStates.CritProbability = DynaParam.Luck;
		EnemyStatus.ActorStates.CritMagni = DynaParam.Critical;
		EnemyStatus.ActorStates.CharRace = DynaParam.Race;

		EnemyStatus.ActorStates.ResistSlow =
		MasterDataPack.resistanceMaster.ResistSlow;
		EnemyStatus.ActorStates.ResistStop =
		MasterDataPack.resistanceMaster.ResistStop;
		EnemyStatus.ActorStates.ResistSwoon =
		MasterDataPack.resistanceMaster.ResistSwoon;
		EnemyStatus.ActorStates.ResistPoison =
		MasterDataPack.resistanceMaster.ResistPoison;
		EnemyStatus.ActorStates.ResistCantAttack =
		MasterDataPack.resistanceMaster.ResistCantAttack;
		EnemyStatus.ActorStates.ResistCantDeffence =
		MasterDataPack.resistanceMaster.ResistCantDeffence;
		EnemyStatus.ActorStates.ResistCantPtChange =
		MasterDataPack.resistanceMaster.ResistCantPtChange;
		EnemyStatus.ActorStates.ResistMajicDeath =
		MasterDataPack.resistanceMaster.ResistMajicDeath;
		EnemyStatus.ActorStates.ResistBlind =
		MasterDataPack.resistanceMaster.ResistBlind;
		EnemyStatus.ActorStates.ResistParametersDown =
		MasterDataPack.resistanceMaster.ResistParametersDown;
		EnemyStatus.ActorStates.MinimamDamageMagni =
		MasterDataPack.resistanceMaster.MinimamDamageMagni;

		// -1 marks an empty skill slot; StopEtcCR stops only slots holding a value above 0.
		for (int cnt = 0; cnt < PlaySkillSave.Length; cnt++)
			PlaySkillSave[cnt] = -1;

		// A client that does not own the enemy follows the owner: UpdateRemoteOn routes Update to
		// the remote path, and sync mode starts off so IsCanSync will trigger StartSync on its
		// first true result.
		if (!PhotonIsMine)
		{
			UseNvMeshAgent(true);
			IsLocalControll = false;
			UpdateRemoteOn = true;

			InitSyncMode();
		}
		else
		{
			if (EnemyType != EnemyTypeProperty.Treasure && EnemyType != EnemyTypeProperty.Break_obj)
			{
				UseNvMeshAgent(true);
			}
			IsLocalControll = true;
			UpdateRemoteOn = false;
		}

		// Starts the coop handshake that Update counts down on non-owners; owners skip that branch
		// in Update.
		coopInitTime = 0.2f;
		IsCoopInitFinish = false;
		coopInitPhase = CoopInitPhase.WAITTIME;

		EnemyAnimator.Rebind();
		// Treasure and Break_obj only idle: they get an empty hate list and are marked initialized
		// at once, with no AI or attack hashes.
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj)
		{
			EnemyAnimator.speed = 1;
			EnemyAnimator.Play("Idle");
			isInitialized = true;
			aIController.HateList = new EnemyHateList();
		}
		else
		{
			// Order matters here: the passive abilities and the attack hashes must exist before AI
			// set-up, and the speed reset gives AlterTimeRate = 1 / 1 = 1.
			GetPassiveAbiritySave().SetHolder(this);

			SetAttackHashList();

			IsDiscreateEvent = false;

			DynaParam.TmpAlterSpeed = 1;
			DynaParam.AlterSpeed = DynaParam.TmpAlterSpeed;
			DynaParam.AlterTimeRate = 1.0f / DynaParam.AlterSpeed;

			// Only BOSS units initialise every body part here; other units rely on
			// BodyController.Init above.
			if (UnitBase == UnitBaseType.BOSS)
			{
				foreach (var item in BodyController.EnemyBodyPartsList)
				{
					item.EnemyParts.Init();
				}
			}

			aIController.HateList = new EnemyHateList();
			aIController.BaseInit();
			aIController.InitAICardActive();
			aIController.Init();
			aIController.Phase = ControllerBase.AIPhase.WaitSerch;
		}

		// Waits a frame so Photon can assign the view ID before it is checked.
		yield return new WaitForEndOfFrame();
		bool resetPhoton = false;
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			// While Photon has not yet issued a view ID, the enemy's own ViewID is written into
			// the view once each frame until it holds.
			while (photonView.viewID == 0)
			{
				Debug.LogError("ViewIDの発給が遅れたので再発行します" + ViewID);
				photonView.viewID = ViewID;
				resetPhoton = true;
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			// When the ID had to be written by hand, the view is set up again so it observes this
			// component; that is what feeds OnPhotonSerializeView.
			if (resetPhoton)
			{
				photonView.ownershipTransfer = OwnershipOption.Takeover;
				photonView.synchronization = ViewSynchronization.UnreliableOnChange;
				photonView.ObservedComponents = new List<Component>();
				photonView.ObservedComponents = new List<Component>();
				photonView.ObservedComponents.Add(this);
			}
		}
		// The collider and part colliders turn on only after a further 0.1 s, and only then does
		// isInitialized let Update run.
		yield return new WaitForSeconds(0.1f);
		Col.enabled = true;
		attackController.OnOffAllPartsCollider(true);

		isInitialized = true;
	}

	/// <summary>
	/// Online, an enemy without a view ID counts as not playing even after it is initialised.
	/// </summary>
	public bool IsPlaying()
	{
		if (FFOPhotonClient.IsOnlinePlaying && photonView.viewID == 0) return false;

		return isInitialized;
	}

	/// <summary>
	/// Hands control to the given Photon player: the new owner enables its navmesh agent and stops
	/// following the stream, while the others disable the agent and follow. Both sides then reset
	/// AI and animation through ChangeMasterInit.
	/// </summary>
	public void ChangePhotonMaster(int _photonID)
	{
		EnemyPhotonView.ownerId = _photonID;
		if (_photonID == PhotonNetwork.player.ID)
		{
			if (EnemyType != EnemyTypeProperty.Treasure && EnemyType != EnemyTypeProperty.Break_obj)
			{
				UseNvMeshAgent(true);
			}
			IsLocalControll = true;
			UpdateRemoteOn = false;
			moveController.StopSync();
		}
		else
		{
			UseNvMeshAgent(false);
			IsLocalControll = false;
			UpdateRemoteOn = true;
		}

		ChangeMasterInit(_photonID);
	}

	/// <summary>
	/// Drops whatever action was under way and puts the AI back to Idle and WaitNextAct, so the new
	/// owner starts from a clean state.
	/// </summary>
	private void ChangeMasterInit(int _photonID)
	{
		ActCancel();
		StopLocalMove();
		aIController.AIState = AIController.AIStates.Idle;
		aIController.Phase = ControllerBase.AIPhase.WaitNextAct;
		EnemyAnimator.Rebind();


	}

	public void EnemyPassiveUpdate()
	{
		if (!isInitialized) return;
		if (!IsAlive) return;
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
		// Staggers the work: an enemy whose InstanceID % 5 is 3 runs only on frames where
		// frameCount % 5 is 3, which is one frame in five.
		if (Time.frameCount % 5 != InstanceID % 5) return;
		EnemyPassiveAbiritySave.PassiveUpdate();
	}

	/// <summary>
	/// The flash effects run even for Treasure and Break_obj and while the AI is paused; everything
	/// after those checks is AI and movement.
	/// </summary>
	void Update()
	{
		if (!isInitialized) return;

		UpdateDamageFlash();
		UpdateAttackCautionFlashMaster();

		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;

		if (ActorManager.EnemyAIPause) return;

		// Non-owners in coop first finish the init handshake, then follow the owner's stream; the
		// else branch runs the full AI on the owner and offline.
		if (FFO.IsCoopPlay && photonView != null && !PhotonIsMine)
		{
			if (!IsCoopInitFinish)
			{
				// When the 0.2 s countdown ends, the phase moves to WAIT_REMOTEUPDATE, and the
				// next stream packet moves it to START_INIT; that packet is what makes CoopInit
				// run on a later frame.
				coopInitTime -= Time.deltaTime;
				if (coopInitTime < 0f && coopInitPhase == CoopInitPhase.WAITTIME)
					coopInitPhase = CoopInitPhase.WAIT_REMOTEUPDATE;
				else if (coopInitPhase == CoopInitPhase.START_INIT)
				{
					CoopInit();
				}
			}
			else if (UpdateRemoteOn)
			{
				// The remote rotation is applied before the death and damage checks, while the AI
				// slave update and movement are skipped when the enemy is dead or reacting to
				// damage.
				UpdateRemotePlayer();
				if (!IsAlive) return;
				if (IsDamaged) return;
				aIController.UpdatePhotonSlave();
				moveController.UpdateMoveController();
			}
		}
		else
		{
			// Under PIYOPIYO the AI and movement stop entirely; damage reactions stop only
			// movement, since the master controller has already run.
			if (!IsAlive) return;
			if (Condition == ConditionState.PIYOPIYO) return;
			if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
			enemyControllManager.UpdateMasterController();
			if (IsDamaged) return;
			if (!IsAlive) return;
			moveController.UpdateMoveController();
		}
	}

	/// <summary>
	/// Physics-step movement follows the same gates as the owner's Update path: alive, not
	/// PIYOPIYO, not damaged.
	/// </summary>
	void FixedUpdate()
	{
		if (!isInitialized) return;
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
		if (!IsAlive) return;
		if (Condition == ConditionState.PIYOPIYO) return;
		if (IsDamaged) return;
		if (!IsAlive) return;
		moveController.UpdateFixed();
	}

	public void StopLocalMove()
	{
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
		moveController.StopLocalMove();
	}

	//移動方式によってはローカル性を持たせない場合もある。
	public void ActCancel()
	{
		// Ends the current action: local effects, weapon colliders, movement and AI sounds all
		// stop. It is called before every reaction, condition and death.
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
		Effects.AllLocalEffectOff();
		AllColliderOff();
		enemyControllManager.StopMove();
		aIController.StopAllSound();
	}

	public void StartLocalMove()
	{
	}

	void CheckCameraDistance()
	{
		//アニメーションスリープ
		//半径100m以上離れているとき、モデルのアニメーション作業をストップする。
		if (UnitBase == UnitBaseType.BOSS || UnitBase == UnitBaseType.SMALL_BOSS) return;
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
		// Beyond FFOCamera's sleep distance, squared, the animator is disabled; the check runs one
		// frame in five and skips bosses and objects.
		if (Time.frameCount % 5 != InstanceID % 5) return;
		if (EnemyAnimator != null)
		{
			Vector3 diff = TransPosition - FFOCamera.Trans.position;
			EnemyAnimator.enabled = (diff.sqrMagnitude < FFOCamera.SqrAnimationSleepDist);
		}
	}
	#endregion //Unity関数

	#region public関数
	/// <summary>
	/// Non-owners in coop ignore the call unless _isSync is set, so only the owner changes HP
	/// unless a sync is forced.
	/// </summary>
	public override void DirectHPControl(float _point, bool _isSyncHP = true, bool _isDirectHP = false, bool _isSync = false)
	{
		if (!_isSync && FFO.IsCoopPlay && !PhotonIsMine) return;
		OnLifeControl(_point, _isSyncHP, _isDirectHP);
	}

	/// <summary>
	/// Computes the new HP, clamps it to the range 0 to MaxHitPoint, applies it locally and then
	/// broadcasts the same values.
	/// </summary>
	void OnLifeControl(float _point, bool _isSyncHP = true, bool _isDirectHP = false)
	{
		float newValue = 0;
		float deltaHP = 0;
		// In direct mode _point is the new HP itself and no damage number is shown; otherwise it
		// is added, so -20 on 50 HP gives 30 and a popup of 20.
		if (_isDirectHP)
		{
			newValue = _point;
			deltaHP = 0;
		}
		else
		{
			newValue = CurrentHitPoint + _point;
			deltaHP = _point;
		}

		if (newValue > DynaParam.MaxHitPoint)
		{
			newValue = DynaParam.MaxHitPoint;
		}
		else if (newValue <= 0)
		{
			newValue = 0;
		}

		// Part ID 0 targets the body; the last argument enables the damage popup only for relative
		// changes.
		SyncHPAndArmor
		(
			newValue,
			CurrentArmorPoint,
			0,
			-deltaHP,
			false,
			false,
			false,
			false,
			!_isDirectHP
		);
		// OthersBuffered means clients that join later also receive the final HP.
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			EnemyPhotonView.RPC(
				"SyncHPAndArmor",
				PhotonTargets.OthersBuffered,
				newValue,
				CurrentArmorPoint,
				(byte)0,
				-deltaHP,
				false,
				false,
				false,
				false,
				!_isDirectHP);
		}

		// Death is checked after the broadcast, so other clients already hold 0 HP when OnDead
		// arrives.
		CheckDeath();
	}

	/// <summary>
	/// Returns false when the hit is ignored (Break state or a repeat hit) and true otherwise, even
	/// when magic reflection cancels the damage. The damage is computed here, on the hitting
	/// client, and then handed to the owner.
	/// </summary>
	public bool OnDamaged(SkillState _skill)
	{
		if (aIController.actState == AIController.ActState.Break) return false;

		if (DamageAgainHitCheack(_skill)) return false;

		// Zeroing FixSkillPower makes EnemyFixDamage return 0 on every path, because it reads that
		// field before anything else.
		if (GetPassiveAbiritySave().DamageAvoidAbirity())
			_skill.SkillStateData.FixSkillPower = 0;

		float fixDamage = 0;
		bool crit = false;
		bool resist = false;
		bool element = false;
		bool race = false;

		// The ref flags come back describing crit, defence, element and race, and they choose the
		// effects and popups on every client.
		fixDamage = EnemyFixDamage(_skill.actSkill, ref crit, ref resist, ref element, ref race);
		float fixDamageBlow = EnemyFixDamageBlow(_skill.actSkill, fixDamage);
		EnemyComboCount(_skill);
		if (fixDamage >= 1)
			GetPassiveAbiritySave().DamageHealAbirity();
		if (crit)
			_skill.UsedCharActor.GetPassiveAbiritySave().CriticalHealAbirity();

		// Hate is the damage times the skill's coefficient, adjusted by the attacker's passive,
		// for example 80 * 1.5 = 120 before the adjustment.
		float hate = fixDamage * _skill.actSkill.PlaySkillDef.DamegeHateCoefficient;
		hate = _skill.actSkill.UseChar.GetPassiveAbiritySave().FixHateValue(hate);

		DamageFlash();

		LatestDamagedSkillPosition = _skill.HitContact;

		// A reflected spell returns before anything is sent, so the enemy takes no damage from it.
		bool r = GetPassiveAbiritySave().MajicRefrecAbirity(_skill.actSkill, fixDamage);
		if (r) return true;

		// On the owner, an enemy with no target turns on the attacking player and goes straight
		// into battle.
		if (PhotonIsMine && EnemyType != EnemyTypeProperty.Treasure && EnemyType != EnemyTypeProperty.Break_obj)
		{
			if (CurTargetActor == null && _skill.UsedCharActor.GetActorPlayer != null)
			{
				aIController.DispatchAttackAction(_skill.UsedCharActor.GetActorPlayer);
				aIController.SetActState(AIController.ActState.Battle);
				aIController.AIState = AIController.AIStates.Idle;
				aIController.Phase = ControllerBase.AIPhase.StartIdle;
			}
		}
		// The owner applies the damage directly; any other client sends it to the view's owner,
		// which is the only one that changes HP.
		if (PhotonIsMine)
		{
			RecieveDamageFromRemote(
				LatestDamagedSkillPosition, fixDamage, fixDamageBlow, hate,
				_skill.actSkill.UseChar.GetCtrPView(), MyChildID, crit, resist, element, race,
				(int)_skill.actSkill.PlaySkillDef.AbsorptionHp, (int)_skill.actSkill.PlaySkillDef.AbsorptionMp);
		}
		else
		{
			EnemyPhotonView.RPC(
			"RecieveDamageFromRemote", EnemyPhotonView.owner,
			LatestDamagedSkillPosition, fixDamage, fixDamageBlow, hate,
			_skill.actSkill.UseChar.GetCtrPView(), MyChildID, crit, resist, element, race,
			(int)_skill.actSkill.PlaySkillDef.AbsorptionHp, (int)_skill.actSkill.PlaySkillDef.AbsorptionMp);
		}

		return true;
	}

	/// <summary>
	/// Pipeline: base power, the attacker's type bonus, the affinity, race and HP-based
	/// multipliers, then minus the defence stat, with a minimum damage floor, a crit roll and a
	/// ±10% spread.
	/// </summary>
	int EnemyFixDamage(ActorSkill _skill, ref bool _crit, ref bool _resist, ref bool _element, ref bool _race)
	{
		// FixSkillPower is the starting value; fixed-damage skills return it unchanged, ignoring
		// every modifier.
		float result = _skill.PlaySkillState.SkillStateData.FixSkillPower;

		//どんな状態であっても、固定NUMスキルは中のパラメータ値をつかってダメージを与えます
		if (_skill.PlaySkillDef.GetOffensiveType(_skill) == SkillOffensiveType.FIXED_DALMAGE)
		{
			return (int)result;
		}


		// Treasure and Break_obj also take raw power with no defence or crit.
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return (int)result;

		_skill.UseChar.GetPassiveAbiritySave().AdnormalityAttackAbirity(_skill, this);
		// A power of 0 returns before any roll, so an avoided or empty hit never crits.
		if (result == 0) return 0;

		bool isEnemy = true;
		{
			// The type bonus is a percentage: 100 power with a bonus of 10 becomes 110.
			float fixedPercentageATK;
			fixedPercentageATK = _skill.UseChar.GetPassiveAbiritySave()
				.GetTypeStatusUpAbirity() / 100;
			result += result * fixedPercentageATK;
		}

		float fixedPercentage;
		// 相性
		fixedPercentage = _skill.UseChar.GetPassiveAbiritySave()
				.SkillTypeAbirityIsEnemy(
				_skill.PlaySkillDef.GetSkillType(_skill),
				GetStates().ActorStates.CharDefenceType, this);

		// An affinity above 100% flags an elemental match for the hit effect and sound.
		if ((int)fixedPercentage > 100)
			_element = true;

		float perentageRace = _skill.UseChar.GetPassiveAbiritySave().RaceAbirity(GetStates().ActorStates.CharRace, isEnemy);

		if ((int)perentageRace > 0)
			_race = true;

		bool isPhysics = _skill.SkillTypeIsPhysics();
		float underHPAbirityValue = _skill.UseChar.GetPassiveAbiritySave().UnderHPAbirity(isEnemy, isPhysics);
		float overHPAbirityValue = _skill.UseChar.GetPassiveAbiritySave().OverHPAbirity(isEnemy, isPhysics);
		// The four percentages are summed and divided by 100: 110 with affinity 100 and the rest 0
		// stays 110; with affinity 150 it becomes 165.
		result = result *
		(fixedPercentage + perentageRace + underHPAbirityValue + overHPAbirityValue) / 100;

		isEnemy = false;

		// The enemy's defence depends on the offence type; HP-based passives then raise or lower
		// it by their summed percentage.
		float enemyResistNum = 0;

		ActorCharStatus enemyStaterUP = EnemyPassiveAbiritySave.StatusUpAbirity();

		bool defHitFlag = true;

		switch (_skill.PlaySkillDef.GetOffensiveType(_skill))
		{
			case SkillOffensiveType.PHYSICS:
			case SkillOffensiveType.BREAK_PHYSICS:
				enemyResistNum = GetPassiveAbiritySave().GetStatusUpCategory
					(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_DEF,
					EnemyStatus, enemyStaterUP);

				underHPAbirityValue = GetPassiveAbiritySave().UnderHPAbirity(false, true);
				overHPAbirityValue = GetPassiveAbiritySave().OverHPAbirity(false, true);
				enemyResistNum = enemyResistNum + (enemyResistNum * (underHPAbirityValue + overHPAbirityValue) / 100);
				break;
			case SkillOffensiveType.MAGIC:
			case SkillOffensiveType.BREAK_MAGIC:
				enemyResistNum = GetPassiveAbiritySave().GetStatusUpCategory
					(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_MDEF,
				 	EnemyStatus, enemyStaterUP);

				underHPAbirityValue = GetPassiveAbiritySave().UnderHPAbirity(false, false);
				overHPAbirityValue = GetPassiveAbiritySave().OverHPAbirity(false, false);
				enemyResistNum = enemyResistNum + (enemyResistNum * (underHPAbirityValue + overHPAbirityValue)) / 100;
				break;

			// 現在HP計算
			case SkillOffensiveType.PERSENT_DAMAGE:
				// Percent-damage skills replace the result with that percentage of current HP and
				// ignore defence: 5000 HP with power 10 gives 500.
				result = CurrentHitPoint / 100 * _skill.PlaySkillDef.Power;
				enemyResistNum = 0;
				break;
			default:
				defHitFlag = false;
				break;
		}

		// Defence is subtracted flat: 110 - 30 = 80.
		float total = result - enemyResistNum;

		if ((int)enemyResistNum > 0)
			_resist = true;

		// A floor of result * MinimamDamageMagni applies: with 0.1, 110 gives 11, which is below
		// 80, so 80 is kept; against 200 defence the result would be 11.
		if (result * _skill.UseChar.GetStates().ActorStates.MinimamDamageMagni > total)
		{
			result = result * _skill.UseChar.GetStates().ActorStates.MinimamDamageMagni;
		}
		else
			result = total;

		// Any positive fraction rounds up to 1, so a weak hit still registers.
		if (result > 0 && result < 1)
			result = 1;

		// クリティカル処理
		int critRand = UnityEngine.Random.Range(0, 100);
		// The crit chance is in percent, compared with a roll from 0 to 99: a chance of 5 with a
		// 20% CriticalUp becomes 6, so rolls 0 to 5 crit.
		float onePerX100 = _skill.UseChar.GetStates().ActorStates.CritProbability;

		{
			float critPerUp = onePerX100 * ((_skill.UseChar.GetPassiveAbiritySave().CriticalUpAbirity()) / 100);
			onePerX100 = onePerX100 + critPerUp;

			float critPerUp2 = onePerX100 * ((_skill.UseChar.GetPassiveAbiritySave().ThirdEyeAbirity()) / 100);
			onePerX100 = onePerX100 + critPerUp2;
		}

		// チェイン数の計算取得
		float comboCount = HUDComboCount.GetComboCriticalMagni();
		{
			float comboCritUp = _skill.UseChar.GetPassiveAbiritySave().ChainCriticalUpAbirity() / 100;
			comboCount += comboCount * comboCritUp;
		}
		onePerX100 *= comboCount;

		// The chance is truncated to int, so 6.9 behaves as 6.
		if (critRand < (int)onePerX100)
		{

			// CritMagni is a percentage: 150 becomes 1.5, then (1.5 - 1) * 100 = 50 plus the
			// passive bonus, so a crit adds 50% more damage.
			float critMagni = _skill.UseChar.GetStates().ActorStates.CritMagni / 100;
			{
				float critMagniUp = (critMagni - 1) * 100;
				critMagni = critMagniUp + _skill.UseChar.GetPassiveAbiritySave().CriticalDamageAbirity();
			}
			result = result + (result * critMagni / 100);
			_crit = true;
		}

		// 流し込み計算
		float dispersion = UnityEngine.Random.Range(-0.1f, 0.1f); // 誤差を少なく変更
		// A random spread of ±10%: 120 can land anywhere from 108 to 132.
		result = result + (result * dispersion);

		// Defended offence types never fall below 1, even after the spread.
		if (defHitFlag && result <= 1)
		{
			result = 1;
		}

		return ((int)result);
	}

	/// <summary>
	/// Returns -1 for a blow-off skill, 0 for a skill with no reaction, and otherwise the damage
	/// raised by the attacker's FaintUp percentage, for example 80 with 25 gives 100.
	/// </summary>
	float EnemyFixDamageBlow(ActorSkill _skill, float _damage)
	{
		float result = 0;

		if (_skill.PlaySkillDef.GetBlowFlag(_skill))
			result = -1;
		else if (_skill.PlaySkillDef.NonReactionFlag(_skill))
			result = 0;
		else
		{
			result = _damage;
			result = result + (result * (_skill.UseChar.GetPassiveAbiritySave().FaintUpAbirity() / 100));
		}

		return result;
	}

	/// <summary>
	/// Time of the last hit from anyone, and per attacker view ID the time of the last accepted
	/// hit.
	/// </summary>
	float DamageHitTime;
	Dictionary<int, float> DamageHitViewID;

	// ダメージ同時ヒット排除
	bool DamageAgainHitCheack(SkillState _skill)
	{
		//5秒間誰からも当たってないとき、キャッシュを削除
		if (DamageHitViewID != null && Time.time - 5 > DamageHitTime)
		{
			DamageHitViewID.Clear();
		}
		DamageHitTime = Time.time;

		//誰から当たったかで判断
		int Key = _skill.actSkill.ViewID;
		// A hit counts again only after DamageAgainTime has passed: with 0.5 s and a last hit at
		// 10.0, a hit at 10.3 is rejected and one at 10.6 is accepted and becomes the new stamp.
		if (DamageHitViewID.ContainsKey(Key))
		{
			if (Time.time - _skill.actSkill.PlaySkillDef.DamageAgainTime >= DamageHitViewID[Key])
				DamageHitViewID[Key] = Time.time;
			else
				return true;
		}
		else
		{
			DamageHitViewID.Add(Key, Time.time);
		}
		return false;
	}

	/// <summary>
	/// The part version of OnDamaged, with no Break check, avoidance, reflection, flash or aggro;
	/// it sends the part's own child ID so the owner damages that part first.
	/// </summary>
	public bool DamagedParts(SkillState _skill, ActorEnemyParts _parts)
	{
		if (DamageAgainHitCheack(_skill)) return false;

		bool crit = false;
		bool resist = false;
		bool element = false;
		bool race = false;

		float fixDamage = EnemyFixDamage(_skill.actSkill, ref crit, ref resist, ref element, ref race);
		float fixDamageBlow = EnemyFixDamageBlow(_skill.actSkill, fixDamage);
		float hate = fixDamage * _skill.actSkill.PlaySkillDef.DamegeHateCoefficient;
		hate = _skill.actSkill.UseChar.GetPassiveAbiritySave().FixHateValue(hate);
		EnemyComboCount(_skill);

		if (PhotonIsMine)
		{
			RecieveDamageFromRemote(
				_skill.HitContact, fixDamage, fixDamageBlow, hate,
				_skill.actSkill.UseChar.GetCtrPView(), _parts.MyChildID, crit, resist, element, race,
				(int)_skill.actSkill.PlaySkillDef.AbsorptionHp, (int)_skill.actSkill.PlaySkillDef.AbsorptionMp);
		}
		else
		{
			EnemyPhotonView.RPC(
			"RecieveDamageFromRemote", EnemyPhotonView.owner,
			_skill.HitContact, fixDamage, fixDamageBlow, hate,
			_skill.actSkill.UseChar.GetCtrPView(), _parts.MyChildID, crit, resist, element, race,
			(int)_skill.actSkill.PlaySkillDef.AbsorptionHp, (int)_skill.actSkill.PlaySkillDef.AbsorptionMp);
		}

		return true;
	}

	/// <summary>
	/// Runs on every client it reaches, but only the owner applies damage. Part IDs between 1 and
	/// 127 damage a child, which then calls this method again for the body with the ID plus 128.
	/// </summary>
	[PunRPC]
	public void RecieveDamageFromRemote(
		Vector3 _AttackPosition,
		float _AttackDamageNum,
		float _AttackBlowPower,
		float _AttackHate,
		int _AttackPlayerPhotonID,
		byte _MyPartsID_Param,
		bool _critFlag,
		bool _resistFlag,
		bool _elementFlag,
		bool _raceFlag,
		int _absorptionHp,
		int _absorptionMp)
	{
		// Example: part 3 calls back with 131, which is at least 128, so partsID becomes 0 and the
		// body path runs while 131 is still passed on to SyncHPAndArmor.
		bool isFromParts = _MyPartsID_Param >= PartID_RecieveDamageFromRemote_FromParts_RunBodySelf;
		byte partsID = isFromParts ? (byte)0 : _MyPartsID_Param;

		// Only the attacking player's own client shows the critical popup.
		if (_critFlag && ActorManager.MyPlayerController.PView.viewID == _AttackPlayerPhotonID)
		{
			InGameHUD.ShowPopupCriticalFont();
		}

		// Non-owners stop here, after the crit popup.
		if (!PhotonIsMine) return;

		float newHP = 0;
		float newAP = 0;
		if (partsID == 0)
		{
			newHP = CurrentHitPoint - _AttackDamageNum;
			newAP = CurrentArmorPoint - _AttackDamageNum;
			if (newHP > DynaParam.MaxHitPoint)
			{
				newHP = DynaParam.MaxHitPoint;
			}
			if (newHP <= 0)
			{
				// A death-endure passive can keep the enemy at 1 HP instead of 0.
				if (EnemyPassiveAbiritySave.DeathEndureAbirity(CurrentHitPoint))
					newHP = 1;
				else
					newHP = 0;
			}

			ActorPlayer attacker = null;
			if (_absorptionHp >= 1)
			{
				attacker = ActorManager.FindPlayerControllerFromPhotonID(_AttackPlayerPhotonID).CurrentActivePlayer;
				if (attacker != null)
				{
					// HP absorption is a percentage of the damage: 200 damage at 10 heals the
					// attacker 20; MP absorption works the same way.
					float healHp = _AttackDamageNum * _absorptionHp / 100;
					attacker.DirectHPControl(healHp, true, false, true);
				}
			}
			if (_absorptionMp >= 1)
			{
				if (attacker == null)
					attacker = ActorManager.FindPlayerControllerFromPhotonID(_AttackPlayerPhotonID).CurrentActivePlayer;
				if (attacker != null)
				{
					float healMp = _AttackDamageNum * _absorptionMp / 100;
					attacker.DirectMPControl(healMp, false, true);
				}
			}

			// Applied locally and buffered to the others, so every client holds the same HP and
			// armour.
			SyncHPAndArmor(newHP, newAP, _MyPartsID_Param, _AttackDamageNum, _critFlag, _resistFlag, _elementFlag, _raceFlag, true);
			if (FFOPhotonClient.IsOnlinePlaying)
			{
				EnemyPhotonView.RPC(
					"SyncHPAndArmor",
					PhotonTargets.OthersBuffered,
					newHP, newAP, _MyPartsID_Param, _AttackDamageNum, _critFlag, _resistFlag, _elementFlag, _raceFlag, true);
			}

			float power = _AttackBlowPower;
			CheckArmor(_AttackPosition, power);
			CheckDeath();

			// The reaction is worked out before this return, but objects get no hate and no
			// reaction motion.
			if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;

			enemyControllManager.OnDamage(_AttackHate, _AttackPlayerPhotonID);

			if (!IsAlive)
			{
				if (attacker == null)
					attacker = ActorManager.FindPlayerControllerFromPhotonID(_AttackPlayerPhotonID).CurrentActivePlayer;
				if (attacker != null)
				{
					float mpHeal = attacker.GetPassiveAbiritySave().EnemyDestroyMpHealAbirity();
					// A kill restores 1 MP plus the attacker's EnemyDestroyMp percentage of 1: a
					// bonus of 50 gives 1.5.
					attacker.OnMagicControl(1 + 1 * mpHeal / 100, false, false, true);
				}
			}
		}
		else
		{
			// GetChild returns null for an unknown ID, so the ID must be one that RegistChild
			// handed out.
			var child = GetChild(partsID);
			newHP = child.CurrentHitPoint - _AttackDamageNum;
			newAP = child.CurrentArmorPoint - _AttackDamageNum;

			SyncHPAndArmor(newHP, newAP, partsID, _AttackDamageNum, _critFlag, _resistFlag, _elementFlag, _raceFlag, true);
			if (FFOPhotonClient.IsOnlinePlaying)
			{
				EnemyPhotonView.RPC(
					"SyncHPAndArmor",
					PhotonTargets.OthersBuffered,
					newHP, newAP, partsID, _AttackDamageNum, _critFlag, _resistFlag, _elementFlag, _raceFlag, true);
			}

			// The part's death check runs before the body takes the same damage through the
			// recursive call with the offset ID.
			child.CheckDeathParts();

			// 本体にもダメージを通す
			RecieveDamageFromRemote(
				_AttackPosition, _AttackDamageNum, _AttackBlowPower, _AttackHate, _AttackPlayerPhotonID,
				(byte)(PartID_RecieveDamageFromRemote_FromParts_RunBodySelf + partsID),
				_critFlag, _resistFlag, _elementFlag, _raceFlag, _absorptionHp, _absorptionMp);

			// A destroyed part puts the body into a 1.5 s damage lock through PartsDead.
			if (!child.IsAlive)
			{
				PartsDead();
			}
		}
	}

	private void DamageEffect(bool _crit, bool _resist, bool _element, bool _race, byte _partsID = 0)
	{
		// Shows a base or crit hit effect at the body or at the hit part, then a second effect and
		// sound for element or race matches, with a combined one when both match.
		string damageEffName = "ef_hit_atk_01";    // 固定ダメージエフェクトはこちら
		string se_name = string.Empty;

		if (_crit)
		{
			//クリティカルエフェクト
			damageEffName = "eff_critical_hit_1";
			AudioController.Play("Damage_Critical");
		}

		Transform bactTrans = Trans;
		if (_partsID != 0)
		{
			bactTrans = GetChild(_partsID).Trans;
		}

		ActorEffectManager.SpawnEffect(bactTrans.position, Trans.rotation, damageEffName);

		// Cleared so that the second spawn happens only when an element or race match sets a name.
		damageEffName = null;
		//ひっとエフェクト
		if (_element)
		{
			if (_race)
			{
				damageEffName = "eff_hit_zokusei_shuzoku";
				se_name = "Damage_Match_Both";
			}
			else
			{
				damageEffName = "eff_hit_zokusei";
				se_name = "Damage_Match_Element";
			}
		}
		else if (_race)
		{
			damageEffName = "eff_hit_shuzoku";
			se_name = "Damage_Match_Race";
		}

		if (se_name.Length != 0)
		{
			AudioController.Play(se_name);
		}

		if (!string.IsNullOrEmpty(damageEffName))
		{
			ActorEffectManager.SpawnEffect(bactTrans.position, Trans.rotation, damageEffName);
		}
	}

	/// <summary>
	/// Applied on every client. Body IDs (0 or 128 and above) set the body values and may show a
	/// popup; the hit effect plays only for 0, because a part already played its own effect on its
	/// own sync.
	/// </summary>
	[PunRPC]
	public void SyncHPAndArmor(
		float _currentHP,
		float _currentAP,
		byte _partsID,
		float _damage,
		bool _crit,
		bool _resist,
		bool _element,
		bool _race,
		bool _popupDamage)
	{
		// パーツIDが0

		if (_partsID == 0 || _partsID >= PartID_RecieveDamageFromRemote_FromParts_RunBodySelf)
		{
			CurrentHitPoint = _currentHP;
			CurrentArmorPoint = _currentAP;
			//ダメージポップアップ
			if (_popupDamage && EnemyType != EnemyTypeProperty.Treasure && EnemyType != EnemyTypeProperty.Break_obj)
			{
				// Popups need a magnitude of at least 1, so healing shown as a negative number
				// also appears while fractions do not.
				if ((_damage >= 1 || _damage <= -1))
				{
					InGameHUD.ShowPopupDamage(Trans.position, (int)_damage, _crit, HUDPopupDamage.PopupMode.Enemy);
				}
			}

			if (_partsID == 0)
			{
				DamageEffect(_crit, _resist, _element, _race);
			}

		}
		else
		{
			// Child values go through the part's own setters instead of the body's fields.
			var child = GetChild(_partsID);
			child.SetChildHitPoint(_currentHP);
			child.SetChildArmorPoint(_currentAP);

			DamageEffect(_crit, _resist, _element, _race, _partsID);
		}

		// The HP gauge updates for Normal and Parts enemies; the boss bar updates only for a
		// Normal-type boss or small boss.
		switch (EnemyType)
		{
			case EnemyTypeProperty.Normal:
			case EnemyTypeProperty.Parts:
				InGameHUD.ShowEnemyHPGauge(this);
				break;
		}
		switch (UnitBase)
		{
			case UnitBaseType.BOSS:
			case UnitBaseType.SMALL_BOSS:
				if (EnemyType == EnemyTypeProperty.Normal)
					InGameHUD.BossStatusUpdataHp(this);
				break;
		}
	}

	/// <summary>
	/// Decides the hit reaction on the owner. Enemies already reacting, stopped or in PIYOPIYO take
	/// no new reaction, and the flag passed to DamageReactionHp is true for blow-resistant,
	/// non-ZAKO or super-armoured enemies.
	/// </summary>
	void CheckArmor(Vector3 _AttackPosition, float _AttackBlowPower)
	{
		if (IsDamaged)
		{
			return;
		}
		bool result = false;

		if (StaticParam.BlowResist > 0)
		{
			result = true;
		}

		if (UnitBase != UnitBaseType.ZAKO)
		{
			result = true;
		}

		if (Condition == ConditionState.STOP)
		{
			return;
		}

		if (Condition == ConditionState.PIYOPIYO)
		{
			return;
		}

		if (EnemyPassiveAbiritySave.SuperArmorAbirity())
			result = true;

		float power = _AttackBlowPower;

		// The blow power comes from EnemyFixDamageBlow: -1 for blow-off skills, 0 for skills with
		// no reaction.
		ActorDamageReaction.DAMAGE_REACTION damageReaction = EnemyDamageReaction.DamageReactionHp(DynaParam.MaxHitPoint, power, result);

		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;

		switch (damageReaction)
		{
			case ActorDamageReaction.DAMAGE_REACTION.FALTER:
				OnDamageMotion();
				break;
			case ActorDamageReaction.DAMAGE_REACTION.FALL_DOWN:
				OnDamageDown(_AttackPosition);
				break;
			case ActorDamageReaction.DAMAGE_REACTION.BLOW_OFF:
				OnDamageBlow(_AttackPosition);
				break;
		}
	}

	/// <summary>
	/// Each reaction runs locally and is then buffered to the others; the RPC bodies cancel the
	/// current action and set IsDamaged, which pauses movement in Update and FixedUpdate.
	/// </summary>
	public void OnDamageMotion()
	{
		OnDamageMotionRPC();
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			EnemyPhotonView.RPC("OnDamageMotionRPC", PhotonTargets.OthersBuffered);
		}
	}
	[PunRPC]
	public void OnDamageMotionRPC()
	{
		ActCancel();
		IsDamaged = true;
		enemyControllManager.OnDamageMotion();

		// Restarting the coroutine means each new flinch extends the 0.4 s lock instead of ending
		// at the first one's time.
		if (damageCR != null) StopCoroutine(damageCR);
		damageCR = DamageCR();
		StartCoroutine(damageCR);
	}
	public void OnDamageDown(Vector3 _AttackPosition)
	{
		OnDamageDownRPC(_AttackPosition);
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			EnemyPhotonView.RPC("OnDamageDownRPC", PhotonTargets.OthersBuffered, _AttackPosition);
		}
	}
	[PunRPC]
	public void OnDamageDownRPC(Vector3 _AttackPosition)
	{
		ActCancel();
		IsDamaged = true;
		// Knock-down and blow-off timing belongs to the controller manager's coroutines rather
		// than DamageCR.
		enemyControllManager.StartDamageDownCR(_AttackPosition);
	}

	public void OnDamageBlow(Vector3 _AttackPosition)
	{
		OnDamageBlowRPC(_AttackPosition);
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			EnemyPhotonView.RPC("OnDamageBlowRPC", PhotonTargets.OthersBuffered, _AttackPosition);
		}
	}
	[PunRPC]
	public void OnDamageBlowRPC(Vector3 _AttackPosition)
	{
		ActCancel();
		IsDamaged = true;
		enemyControllManager.StartDamageBlowCR(_AttackPosition);
	}

	/// <summary>
	/// OnDead is sent to AllBuffered online so the sender runs it through Photon as well; offline
	/// it is called directly. The IsAlive guard stops a second death.
	/// </summary>
	void CheckDeath()
	{
		if (!IsAlive) return;
		if (CurrentHitPoint <= 0 && IsAlive)
		{
			if (FFOPhotonClient.IsOnlinePlaying)
			{
				EnemyPhotonView.RPC("OnDead", PhotonTargets.AllBuffered, IsDiscreateEvent);
			}
			else
			{
				OnDead(IsDiscreateEvent);
			}
		}
	}

	/// <summary>
	/// Runs once on each client: it disables movement, collision and running skills, picks a death
	/// path by UnitBase, and tells the spawn so it can drop items.
	/// </summary>
	[PunRPC]
	public void OnDead(bool _isDiscreate)
	{
		// Stops any PIYOPIYO timer so it cannot call EndPiyoPiyo and reset AI on a dead enemy.
		if (piyopiyoEffectCR != null)
		{
			StopCoroutine(piyopiyoEffectCR);
		}

		IsDiscreateEvent = _isDiscreate;
		EnemyAnimator.Rebind();
		IsAlive = false;
		NavmeshAgentEnabled = false;
		Col.enabled = false;
		attackController.OnOffAllPartsCollider(false);
		DeadTiming();
		StopEtcCR();
		ActCancel();
		DynaParam.AlterSpeed = 1;
		EnemyAnimator.speed = 1 * DynaParam.AlterSpeed;
		// The motion hashes are cleared to -1 so that DeadCR waits for fresh animator callbacks
		// reporting Idle or the end of Death.
		if (UnitBase == UnitBaseType.ZAKO)
		{
			ClearMotionStateHash();
			ClearMotionEndStateHash();
			SetAnimBool("Death", true);
			StartDeadCR();
			if (ActorProjector != null)
			{
				ActorProjector.enabled = false;
				if (_simpleShadow != null)
					_simpleShadow.SetActive(false);
			}
		}
		else if (UnitBase == UnitBaseType.SMALL_BOSS || UnitBase == UnitBaseType.BOSS)
		{
			// Bosses also start the controller manager's death-down coroutine alongside DeadCR;
			// BOSSPARTS do neither.
			EnemyAnimator.Rebind();
			ClearMotionStateHash();
			ClearMotionEndStateHash();
			SetAnimBool("Death", true);
			enemyControllManager.StartDeathDownCR();
			StartDeadCR();
		}
		else if (UnitBase == UnitBaseType.BOSSPARTS)
		{

		}

		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj)
		{
			BreakObjOpen();
		}

		// The spawn decides the drops; a null list means nothing drops.
		List<Treasureitem> itemList = ParentEnemySpawn.InformChildEnemyIsDead(this);

		if (itemList != null)
		{
			IngameItemManager.ActivateDropItems(
				Trans.position,
				itemList
			);
		}
	}
	/// <summary>
	/// Unregisters the enemy's ViewID and stops the init and death coroutines, so neither runs on a
	/// destroyed object.
	/// </summary>
	void OnDestroy()
	{
		ActorManager.RemoveEnemyOnDestroy(ViewID);
		if (initCR != null) StopCoroutine(initCR);
		if (deadCR != null) StopCoroutine(deadCR);
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
	}

	/// <summary>
	/// Disables every way to touch the enemy: agent, body collider and part colliders.
	/// </summary>
	public void DeadTiming()
	{
		if (NmAgent != null)
			NmAgent.enabled = false;

		Col.enabled = false;
		attackController.OnOffAllPartsCollider(false);
	}

	void BreakObjOpen()
	{
		string sename = string.Empty;
		// The ArchID picks which break or open sound plays; IDs not listed leave the name empty.
		switch (StaticParam.ArchID)
		{
			case 120:
				sename = "Gimmick_Treasure_Open";
				break;
			case 121:
			case 122:
			case 123:
				sename = "Gimmick_Break_Barrel";
				break;
			case 156:
			case 157:
			case 158:
				sename = "Gimmick_Break_Pot";
				break;
			case 159:
			case 160:
			case 161:
			case 239:
			case 240:
			case 241:
				sename = "Gimmick_Break_Barrel";
				break;
			case 162:
			case 163:
			case 164:
				sename = "Gimmick_Break_Pot";
				break;
		}

		AudioController.Play(sename);

	}

	/// <summary>
	/// Breaks a body part locally and buffers it to the others; the reward and first-break HUD are
	/// guarded so repeats add nothing.
	/// </summary>
	public void OnDeadBodyParts(byte _partsID)
	{
		OnDeadBodyPartsRPC(_partsID);
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			EnemyPhotonView.RPC("OnDeadBodyPartsRPC", PhotonTargets.OthersBuffered, _partsID);
		}
	}
	[PunRPC]
	public void OnDeadBodyPartsRPC(byte _partsID)
	{
		//二重加算防止
		if (!BodyController.GetBodyPartsByChildID(_partsID).GetReward)
		{
			// GetReward makes sure the break reward is added only once per part, even if the RPC
			// arrives again.
			ActorManager.AddPartsBreakReward();
			BodyController.GetBodyPartsByChildID(_partsID).GetReward = true;
		}

		// NORMAL parts break for good: the intact renderer is swapped for the broken one, and the
		// part's component and collider are disabled.
		if (BodyController.GetBodyPartsByChildID(_partsID).PartsType == ActorEnemyParts.PartsTypes.NORMAL)
		{
			BodyController.GetBodyPartsByChildID(_partsID).OffParts.enabled = false;
			if (BodyController.GetBodyPartsByChildID(_partsID).ONParts != null)
				BodyController.GetBodyPartsByChildID(_partsID).ONParts.enabled = true;
			BodyController.GetBodyPartsByChildID(_partsID).effectController.StartEffect(0, 2f);
			aIController.CheckActPartsBreak(_partsID, true);
			// The HUD popup, the 2D marker and the tutorial step fire only on the first break,
			// since IsBreak is set afterwards.
			if (!BodyController.GetBodyPartsByChildID(_partsID).IsBreak)
			{
				InGameHUD.ShowPopupPartsDestination();

				InGameHUD.TargetBossPartsBreak_2D(_partsID);

				if (IngameTutorialManager.IsTutorial)
					IngameTutorialManager.EnemyPartsBreak();
			}
			BodyController.GetBodyPartsByChildID(_partsID).IsDead = true;
			BodyController.GetBodyPartsByChildID(_partsID).IsBreak = true;
			BodyController.GetBodyPartsByChildID(_partsID).EnemyParts.enabled = false;
			BodyController.GetBodyPartsByChildID(_partsID).EnemyParts.GetComponent<Collider>().enabled = false;
		}
		else if (BodyController.GetBodyPartsByChildID(_partsID).PartsType == ActorEnemyParts.PartsTypes.BREAK_REBORN)
		{
			BodyController.GetBodyPartsByChildID(_partsID).OffParts.enabled = false;
			if (BodyController.GetBodyPartsByChildID(_partsID).ONParts != null)
				BodyController.GetBodyPartsByChildID(_partsID).ONParts.enabled = true;
			// BREAK_REBORN parts break and come back with full HP; the AI is told true on the
			// first break and false on later ones.
			if (!BodyController.GetBodyPartsByChildID(_partsID).IsBreak)
			{
				BodyController.GetBodyPartsByChildID(_partsID).effectController.StartEffect(0, 2f);
				InGameHUD.ShowPopupPartsDestination();

				InGameHUD.TargetBossPartsBreak_2D(_partsID);

				if (IngameTutorialManager.IsTutorial)
					IngameTutorialManager.EnemyPartsBreak();
				aIController.CheckActPartsBreak(_partsID, true);
			}
			else
			{
				aIController.CheckActPartsBreak(_partsID, false);
			}
			BodyController.GetBodyPartsByChildID(_partsID).EnemyParts.InitChildHitPoint();
			BodyController.GetBodyPartsByChildID(_partsID).IsDead = false;
			BodyController.GetBodyPartsByChildID(_partsID).IsBreak = true;
		}
		else if (BodyController.GetBodyPartsByChildID(_partsID).PartsType == ActorEnemyParts.PartsTypes.DAMAGE_ONLY)
		{
			// DAMAGE_ONLY parts tell the AI only once they are already marked broken, so the first
			// destruction only resets HP.
			if (BodyController.GetBodyPartsByChildID(_partsID).IsBreak)
			{
				aIController.CheckActPartsBreak(_partsID, true);
			}
			BodyController.GetBodyPartsByChildID(_partsID).EnemyParts.InitChildHitPoint();
			BodyController.GetBodyPartsByChildID(_partsID).IsDead = false;
			BodyController.GetBodyPartsByChildID(_partsID).IsBreak = true;
		}
	}
	/// <summary>
	/// Anger doubles movement and turn speed, sets acceleration to 3 and scales strength: AlterSTR
	/// = AlterSTRBase * 1.5. EndAnger restores every value to 1.
	/// </summary>
	public void StartAnger(int _partsID = 1)
	{
		SpeedUp = 2;
		TurnSpeedUp = 2;
		Accel = 3;
		NowSpeedRate = MotionRateHigh;
		DynaParam.AlterSTRState = 1.5f;
		EnemyStatus.ActorStates.AlterSTR = DynaParam.AlterSTRBase * DynaParam.AlterSTRState;
		HighSpeedOn = true;
	}
	public void EndAnger()
	{
		SpeedUp = 1;
		TurnSpeedUp = 1;
		Accel = 1;
		NowSpeedRate = 1;
		DynaParam.AlterSTRState = 1;
		EnemyStatus.ActorStates.AlterSTR = DynaParam.AlterSTRBase * DynaParam.AlterSTRState;
		HighSpeedOn = false;
	}
	#endregion //public関数

	#region Coroutine関数

	IEnumerator damageCR;

	/// <summary>
	/// After 0.4 s the flinch ends: control returns to the controllers, IsDamaged clears and the
	/// navmesh resumes.
	/// </summary>
	IEnumerator DamageCR()
	{
		yield return new WaitForSeconds(0.4f);
		enemyControllManager.ReturnDamage();
		IsDamaged = false;
		NavmeshAgentEnabled = true;
	}

	IEnumerator deadCR;

	/// <summary>
	/// Restarts DeadCR if it is already running, so only one death sequence runs.
	/// </summary>
	public void StartDeadCR()
	{
		if (deadCR != null) StopCoroutine(deadCR);
		deadCR = DeadCR();
		StartCoroutine(deadCR);
	}

	int deadCount = 0;

	/// <summary>
	/// Waits for the death animation, freezes the animator, then destroys the enemy; BOSS units
	/// only raise IsDeathMotionEnd and are not destroyed here.
	/// </summary>
	IEnumerator DeadCR()
	{
		IsAlive = false;
		NavmeshAgentEnabled = false;

		// An event removal skips the wait for the animation.
		if (IsDiscreateEvent)
		{
			yield return new WaitForSeconds(0.1f);
		}
		else
		{
			// Objects wait a fixed 1.5 s and leave without the animator steps below.
			if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj)
			{
				yield return new WaitForSeconds(1.5f);
				CreateEndEffect(EneState);

				PlaySe("Enemy_Out");
				ActorManager.DestroyEnemy(this);
				yield break;
			}

			// Loops until the animator reports either Idle as the current state or Death as the
			// finished state; OnDead set both hashes to -1 beforehand.
			while (MotionStateHash != AttackDict["Idle"] && MotionEndStateHash != AttackDict["Death"])
			{
				yield return new WaitForEndOfFrame();
			}
		}

		InitEnemyPassiveAbiritySave();
		DynaParam.AlterSpeed = 0;
		EnemyAnimator.speed = 0;
		EnemyAnimator.Stop();
		IsAlive = false;
		if (UnitBase == UnitBaseType.BOSS)
		{
			IsDeathMotionEnd = true;
			yield break;
		}
		// Small bosses are destroyed first and IsDeathMotionEnd is raised 0.16 s later.
		if (UnitBase == UnitBaseType.SMALL_BOSS)
		{
			CreateEndEffect(EneState);
			ActorManager.DestroyEnemy(this);
			yield return new WaitForSeconds(0.16f);
			IsDeathMotionEnd = true;
			yield break;
		}
		CreateEndEffect(EneState);
		PlaySe("Enemy_Out");
		ActorManager.DestroyEnemy(this);
		IsDeathMotionEnd = true;
	}

	/// <summary>
	/// Does nothing once the body is dead; otherwise locks the enemy in its damaged state for 1.5 s
	/// and then returns control.
	/// </summary>
	public void PartsDead()
	{
		if (!IsAlive) return;
		IsDamaged = true;
		if (partsDeadCR != null) StopCoroutine(partsDeadCR);
		partsDeadCR = PartsDeadCR();
		StartCoroutine(partsDeadCR);
	}

	IEnumerator partsDeadCR;

	IEnumerator PartsDeadCR()
	{
		yield return new WaitForSeconds(1.5f);
		enemyControllManager.ReturnDamage();
		IsDamaged = false;
	}

	public void UseNvMeshAgent(bool _flag)
	{
		if (NmAgent != null)
			NmAgent.enabled = _flag;
	}

	/// <summary>
	/// Stops every running skill coroutine, marks each slot empty with -1, and disables all weapon
	/// colliders.
	/// </summary>
	public void StopEtcCR()
	{
		for (int i = 0; i < PlaySkillSave.Length; ++i)
		{
			if (PlaySkillSave[i] > 0)
				ActorSkillManager.StopSkillCR(PlaySkillSave[i]);
			PlaySkillSave[i] = -1;
			List<Collider> weaponCol = GetWeaponCol();
			if (weaponCol != null)
			{
				foreach (var item in weaponCol)
				{
					if (item == null) continue;
					item.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Sets HP to 0 directly, so CheckDeath runs OnDead with the event flag and DeadCR takes its
	/// short path.
	/// </summary>
	public void DiscreateByEvent()
	{
		IsDiscreateEvent = true;
		DirectHPControl(0, true, true);
	}
	#endregion //Coroutine関数

	#region Get/Set

	/// <summary>
	/// The flag is always stored; the agent is stopped or resumed only if it exists and is enabled,
	/// and a disabled agent is left untouched on resume.
	/// </summary>
	public bool NavmeshAgentEnabled
	{
		get
		{
			return _NavmeshAgentEnabled;
		}
		set
		{
			_NavmeshAgentEnabled = value;
			if (!value)
			{
				if (NmAgent != null && NmAgent.isActiveAndEnabled)
					NmAgent.Stop();
			}
			else if (NmAgent != null && NmAgent.enabled)
				NmAgent.Resume();
		}
	}

	public string GetDispUnitName()
	{
		return MasterDataPack.DataPack.DispName;
	}

	public void SetAnimBool(string _str, bool _flag)
	{
		if (EnemyAnimator != null)
		{
			EnemyAnimator.SetBool(_str, _flag);
		}
	}
	public bool UsedAnim()
	{
		return EnemyAnimator != null;
	}
	#endregion //Get/Set
	/// <summary>
	/// Each counted hit adds 1 to the combo and triggers the attacker's chain heal; offline allies
	/// and objects do not count.
	/// </summary>
	void EnemyComboCount(SkillState _skill)
	{
		bool offlineAlly = false;
		if (!FFOPhotonClient.IsOnlinePlaying &&
		   _skill.UsedCharActor.GetActorPlayer != null &&
		   _skill.UsedCharActor.GetActorPlayer.ThisAlly)
		{
			offlineAlly = true;
		}

		if (!offlineAlly && EnemyType != EnemyTypeProperty.Treasure && EnemyType != EnemyTypeProperty.Break_obj)
		{
			HUDComboCount.AddCount(1);
			_skill.UsedCharActor.GetPassiveAbiritySave().ChainHealAbirity(1);
		}
	}

	#region ダメージフラッシュ

	bool _NavmeshAgentEnabled = true;
	List<Renderer> EnemyRenderers;
	List<Renderer> EnemyDamageFlashRenderers;
	/// <summary>
	/// Starts above FlashTime + 0.2 so that no flash plays until DamageFlash sets it to 0.
	/// </summary>
	float FlashElapsed = 1f;

	void UpdateDamageFlash()
	{
		// Runs about 0.4 s per hit: the fade from 1 to 0 finishes at 0.2 s because the ratio is
		// clamped, and the final value is rewritten until the cut-off.
		if (FlashElapsed > FlashTime + 0.2f) return;
		FlashElapsed += Time.deltaTime;
		float f = NORVIRIX.Fade.Lerp(1f, 0f, Mathf.Clamp(FlashElapsed / FlashTime, 0f, 1f), NORVIRIX.Easing.QuadOut);
		SetFlashColorToMaterial(f);
	}

	/// <summary>
	/// Renderer.material gives this renderer its own material instance, so only this enemy's
	/// _FlashColor alpha changes.
	/// </summary>
	void SetFlashColorToMaterial(float _flash)
	{
		if (EnemyDamageFlashRenderers == null)
		{
			SearchRenderers();
		}
		// If no "Model" child exists, the lists stay null and every later call searches again.
		if (EnemyDamageFlashRenderers == null)
		{
			return;
		}

		foreach (var eDfR in EnemyDamageFlashRenderers)
		{
			Material m = eDfR.material;
			Color c = m.GetColor("_FlashColor");
			c.a = _flash;
			m.SetColor("_FlashColor", c);
		}
	}

	/// <summary>
	/// Collects renderers under "Model", including inactive ones; the flash list leaves out the
	/// parts' broken-state renderers and keeps only renderers with a Boss or Zako shader material.
	/// </summary>
	void SearchRenderers()
	{
		Transform model = Trans.FindChild("Model");
		if (model == null)
		{
			return;
		}
		EnemyRenderers = new List<Renderer>(model.GetComponentsInChildren<Renderer>(true));
		EnemyDamageFlashRenderers = new List<Renderer>();
		for (int i = 0; i < EnemyRenderers.Count; i++)
		{
			bool isOnParts = false;
			if (BodyController != null)
			{
				foreach (var item in BodyController.EnemyBodyPartsList)
				{
					// Renderers are matched to ONParts by GetHashCode.
					if (item.ONParts != null && item.ONParts.GetHashCode() == EnemyRenderers[i].GetHashCode())
					{
						isOnParts = true;
						break;
					}
				}
			}
			if (!isOnParts)
				EnemyDamageFlashRenderers.Add(EnemyRenderers[i]);
		}
		// Runs backwards so RemoveAt does not shift renderers that have not been checked yet.
		for (int i = EnemyDamageFlashRenderers.Count - 1; i >= 0; i--)
		{
			bool isTargetRenderer = false;
			Material mat = null;
			foreach (var item in EnemyDamageFlashRenderers[i].materials)
			{
				mat = item;
				if (mat.shader.name == FFO.BossShader.name || mat.shader.name == FFO.ZakoShader.name)
				{
					isTargetRenderer = true;
					break;
				}
			}
			if (!isTargetRenderer)
			{
				EnemyDamageFlashRenderers.RemoveAt(i);
			}
		}
	}

	public void DamageFlash()
	{
		FlashElapsed = 0f;
	}

	#endregion
	#region ターゲット光彩ON・OFF

	/// <summary>
	/// Swaps each material between the outline and plain shader of the same family; materials with
	/// other shaders are left alone.
	/// </summary>
	public override void OnTargeted(bool _isTarget)
	{
		if (EnemyRenderers == null)
		{
			SearchRenderers();
		}
		if (EnemyRenderers == null)
		{
			return;
		}

		foreach (var eR in EnemyRenderers)
		{
			Material m = eR.material;
			if (m.shader.name == FFO.BossOutlineShader.name ||
				m.shader.name == FFO.BossShader.name)
			{
				m.shader = _isTarget ? FFO.BossOutlineShader : FFO.BossShader;
			}
			else if (m.shader.name == FFO.ZakoOutlineShader.name ||
				m.shader.name == FFO.ZakoShader.name)
			{
				m.shader = _isTarget ? FFO.ZakoOutlineShader : FFO.ZakoShader;
			}
		}
	}

	#endregion
	#region 攻撃警戒演出

	/// <summary>
	/// Arms a caution flash: the type and unblockable flag choose the colour, and _startTime delays
	/// the start, counted in UpdateAttackCautionFlashMaster.
	/// </summary>
	public void AttackCautionFlash(SkillOffensiveType _offenceType, bool _isUnblockable, float _startTime = 0)
	{
		FlashStartTimeAdd = _startTime;
		LatestCautionFlashType = _offenceType;
		LatestCautionFlashIsUnblockable = _isUnblockable;
		FlashStartWaitingTime = 0;
		flashStart = true;
	}

	bool IsCautionFlashedPreviousFrame = false;
	SkillOffensiveType LatestCautionFlashType = SkillOffensiveType.UNDEFINED;
	bool LatestCautionFlashIsUnblockable = false;
	/// <summary>
	/// Starting at -5 makes elapsed exceed 0.5 s at launch, so no flash shows before the first one
	/// is armed.
	/// </summary>
	float LatestCautionFlashStartTime = -5f;

	float FlashStartTimeAdd = 0f;

	bool flashStart = false;
	float FlashStartWaitingTime = 0;

	/// <summary>
	/// Once the waiting time passes the delay, the flash start is stamped; a delay of 0.3 s starts
	/// it on the first frame after 0.3 s.
	/// </summary>
	void UpdateAttackCautionFlashMaster()
	{
		if (flashStart)
		{
			FlashStartWaitingTime += Time.deltaTime;
			if (FlashStartWaitingTime > FlashStartTimeAdd)
			{
				LatestCautionFlashStartTime = Time.time;
				flashStart = false;
			}
		}
		UpdateAttackCautionFlash();
	}
	/// <summary>
	/// Within 0.5 s of the start, the material takes the colour with alpha from Fade.Lerp(1, 0,
	/// elapsed / 0.5, QuadIn); after that, the keyword is turned off once.
	/// </summary>
	void UpdateAttackCautionFlash()
	{
		float elapsed = Time.time - LatestCautionFlashStartTime;
		if (elapsed > CautionFlashTime)
		{
			// IsCautionFlashedPreviousFrame makes the reset run only on the first frame after a
			// flash, not every frame.
			if (!IsCautionFlashedPreviousFrame)
			{
				return;
			}
			SetCautionFlashColor(Color.black, 0f);
			IsCautionFlashedPreviousFrame = false;
			return;
		}
		IsCautionFlashedPreviousFrame = true;
		Color c;
		if (LatestCautionFlashType == SkillOffensiveType.MAGIC)
		{
			c = CautionFlashColorMagical;
		}
		else
		{
			c = CautionFlashColorPhysical;
		}

		// Unblockable flashes switch on each 0.05 s step: elapsed 0.03 gives int(0.6) = 0, which
		// is even, so yellow; 0.07 gives 1, which is odd, so the type colour.
		if (LatestCautionFlashIsUnblockable &&
			(int)(elapsed * CautionFlashUnblockableFrequency % CautionFlashUnblockableFrequency) % 2 == 0)
		{
			c = CautionFlashColorUnblockable;
		}

		float f = NORVIRIX.Fade.Lerp(1f, 0f, elapsed / CautionFlashTime, NORVIRIX.Easing.QuadIn);
		SetCautionFlashColor(c, f);
	}

	/// <summary>
	/// Alpha above 0.01 enables the CAUTIONFLASH_ON keyword with the colour; anything lower
	/// disables the keyword, which is how a flash is cleared.
	/// </summary>
	void SetCautionFlashColor(Color _c, float _alpha)
	{
		if (EnemyRenderers == null)
		{
			SearchRenderers();
		}
		if (EnemyRenderers == null)
		{
			return;
		}

		_c.a = _alpha;
		foreach (var eR in EnemyRenderers)
		{
			Material m = eR.material;
			if (_alpha > 0.01f)
			{
				m.EnableKeyword("CAUTIONFLASH_ON");
				m.SetColor("_CautionFlashColor", _c);
				continue;
			}
			m.DisableKeyword("CAUTIONFLASH_ON");
		}
	}

	#endregion
	/// <summary>
	/// Rebuilt from the master data on each Init; Dictionary.Add throws if two cards share a name.
	/// </summary>
	public void SetAttackHashList()
	{
		AttackDict = new Dictionary<string, int>();

		foreach (var item in MasterDataPack.CardHashList)
		{
			AttackDict.Add(item.cardName, item.cardHash);
		}
	}

	/// <summary>
	/// Hashes the name with Animator.StringToHash, the same hashing Animator uses for state names.
	/// </summary>
	void AddAttackDict(string _key)
	{
		AttackDict.Add(_key, Animator.StringToHash(_key));
	}

	public override void StartWeaponCol(Collider _col, float _holdTime, float _startTime)
	{
		Debug.LogError("このコルーチンは現在使用中止です");
	}

	/// <summary>
	/// Spawns the exit effect from the pool at the enemy's position with a value of 3; the state
	/// argument is not read.
	/// </summary>
	public override void CreateEndEffect(EnemyState _state)
	{
		SingletonMonoBehaviourFast<PoolManager>.Instance.SpawnEffect(
			"eff_enemy_out_1",
			Trans.position,
			3f);
	}

	/// <summary>
	/// Reapplies speed in the move controller, resets the animator speed to 1 and cancels the
	/// current action.
	/// </summary>
	public void SpeedUpdateForce()
	{
		moveController.SpeedUpdate();
		EnemyAnimator.speed = 1;
		ActCancel();
	}

	/// <summary>
	/// Picks a new target through FindPlayer with the given player, then resets AI and animation as
	/// on an owner change.
	/// </summary>
	public void ChangeTargetPlayer(ActorPlayer _neglectedPlayer)
	{
		ActCancel();
		StopLocalMove();
		aIController.FindPlayer(_neglectedPlayer);
		aIController.AIState = AIController.AIStates.Idle;
		aIController.Phase = ControllerBase.AIPhase.WaitNextAct;
		EnemyAnimator.Rebind();
	}

	/// <summary>
	/// Clears IsDamaged and stops the damage, PIYOPIYO and part-death coroutines; InitCR and DeadCR
	/// are not stopped here.
	/// </summary>
	public void StopAllActorCoroutine()
	{
		IsDamaged = false;
		if (damageCR != null)
		{
			StopCoroutine(damageCR);
		}

		if (piyopiyoEffectCR != null)
		{
			StopCoroutine(piyopiyoEffectCR);
		}

		if (partsDeadCR != null)
		{
			StopCoroutine(partsDeadCR);
		}
	}

	public void StopAllAIandMove()
	{
		Pause();
		UseNvMeshAgent(false);
	}

	List<string> GetBoolAnimNames()
	{
		List<string> fin = new List<string>();

		return fin;
	}

	public void RecieveEvent_PlaySE(string _se)
	{
		AudioController.Play(_se);
	}

	/// <summary>
	/// For each entry, every local effect with that name starts with the entry's start and hold
	/// times.
	/// </summary>
	public void SetLocalEffect(List<AIController.LocalEffectData> _datalist)
	{
		if (_datalist.Count != 0)
		{
			foreach (var item in _datalist)
			{
				List<EnemyLocalEffects.EffectData> datalist = Effects.GetEffectDataListByName(item.effectName);
				foreach (var dat in datalist)
				{
					dat.localEffectController.StartEffect(item.effectStartTime, item.effectHoldTime);
				}
			}
		}
	}

	public void EndLocalEffect(string _name)
	{
		List<EnemyLocalEffects.EffectData> localEffList = Effects.GetEffectDataListByName(_name);
		foreach (var localEff in localEffList)
		{
			localEff.localEffectController.EndEffect();
		}
	}

	/// <summary>
	/// The animator's state callbacks report hashes here; -1 means cleared, and DeadCR compares the
	/// values with AttackDict.
	/// </summary>
	public void CallMotionEndStateHash(int _hash)
	{
		MotionEndStateHash = _hash;
	}
	public void ClearMotionEndStateHash()
	{
		MotionEndStateHash = -1;
	}

	public void CallMotionStateHash(int _hash)
	{
		MotionStateHash = _hash;
	}
	public void ClearMotionStateHash()
	{
		MotionStateHash = -1;
	}

	/// <summary>
	/// A hold time of 0 leaves the weapon untouched.
	/// </summary>
	public void ColliderOnOff(EnemyWeapon _weapon, float _startTime, float _holdTime)
	{
		if (_holdTime == 0) return;
		_weapon.StartWeapon(_startTime, _holdTime);
	}

	/// <summary>
	/// Each collider in WeaponColliders must carry an EnemyWeapon, since StopWeapon is called on
	/// the GetComponent result.
	/// </summary>
	public void AllColliderOff()
	{
		foreach (var item in WeaponColliders)
		{
			item.enabled = false;
			EnemyWeapon weapon = item.gameObject.GetComponent<EnemyWeapon>();
			weapon.StopWeapon();
		}
	}

	/// <summary>
	/// Tracks the STOP condition apart from Condition, so that turning STOP on or off only acts on
	/// a real change.
	/// </summary>
	bool IsStop;

	/// <summary>
	/// Turns off whichever condition is active, then forces NONE even if SetAbnormality returned
	/// early on its guards.
	/// </summary>
	public void CancelAbnormality()
	{
		if (Condition == ConditionState.PIYOPIYO)
			SetAbnormality(ConditionState.PIYOPIYO, false);
		else if (Condition == ConditionState.STOP)
			SetAbnormality(ConditionState.STOP, false);
		else if (Condition == ConditionState.SLOW)
			SetAbnormality(ConditionState.SLOW, false);
		Condition = ConditionState.NONE;
	}

	/// <summary>
	/// Ignored for objects and during Down or Break. SLOW and STOP do not stack on each other and
	/// PIYOPIYO does not stack on itself; turning a condition on first cancels the current one.
	/// </summary>
	public void SetAbnormality(ConditionState _condition, bool _on, float _ratio = 0)
	{
		if (EnemyType == EnemyTypeProperty.Treasure || EnemyType == EnemyTypeProperty.Break_obj) return;
		if (aIController.actState == AIController.ActState.Down) return;
		if (aIController.actState == AIController.ActState.Break) return;
		if ((Condition == ConditionState.SLOW || Condition == ConditionState.STOP) &&
			(_condition == ConditionState.SLOW || _condition == ConditionState.STOP) && _on)
			return;
		if (Condition == ConditionState.PIYOPIYO && _condition == ConditionState.PIYOPIYO && _on)
			return;

		if (_on) CancelAbnormality();

		if (_condition == ConditionState.PIYOPIYO)
		{
			if (_on)
			{
				// Starting PIYOPIYO runs ActPiyoPiyo, which ends it on its own after 5.1 s.
				if (Condition != ConditionState.PIYOPIYO)
				{
					Condition = ConditionState.PIYOPIYO;
					ActPiyoPiyo();
				}
			}
			else
			{
				if (Condition == ConditionState.PIYOPIYO)
				{
					StopPiyoPiyo();
				}
			}
		}
		else if (_condition == ConditionState.STOP)
		{
			// STOP freezes the AI, colliders, movement, attacks, animator and effects, and clears
			// IsDamaged.
			if (!IsStop && _on)
			{
				aIController.StopUpdateForce();
				AllColliderOff();
				moveController.StopLocalMove();
				aIController.StopMove();
				attackController.StopAttackForce();
				EnemyAnimator.Stop();
				Effects.AllLocalEffectOff();
				IsDamaged = false;
				IsStop = true;
				Condition = ConditionState.STOP;
			}
			else if (IsStop && !_on)
			{
				aIController.EndStopUpdateForce();
				// Toggling the animator's enabled flag restarts it after Animator.Stop; the lock
				// flags are cleared so the AI can act again.
				EnemyAnimator.enabled = false;
				EnemyAnimator.enabled = true;
				EnemyAnimator.SetBool("AttackLock", false);
				EnemyAnimator.SetBool("StateLock", false);
				EnemyAnimator.speed = 1.0f;
				aIController.AIState = AIController.AIStates.Idle;
				Effects.AllLocalEffectOff();
				IsStop = false;
				IsDamaged = false;
				Condition = ConditionState.NONE;
			}
		}
		else if (_condition == ConditionState.SLOW)
		{
			// A ratio of 0 or less becomes STOP through SetAnimStop; a positive ratio is stored as
			// TmpAlterSpeed, for example 0.5.
			if (_on && _ratio <= 0)
			{
				SetAnimStop(true);
			}
			else if (_on)
			{
				Condition = ConditionState.SLOW;
				DynaParam.TmpAlterSpeed = _ratio;
			}
			else if (!_on)
			{
				// Ending SLOW resets the temporary speed to 1 and pushes it to the move controller
				// through SpeedUpdateForce.
				IsStop = false;
				Condition = ConditionState.NONE;
				DynaParam.TmpAlterSpeed = 1;
				SpeedUpdateForce();
				ActCancel();
				IsDamaged = false;
			}
		}
	}

	/// <summary>
	/// The swoon state maps to PIYOPIYO, and the animation stop maps to STOP.
	/// </summary>
	public override void SetCharSwoonState(bool _on)
	{
		SetAbnormality(ConditionState.PIYOPIYO, _on);
	}

	public override void SetAnimStop(bool _on)
	{
		SetAbnormality(ConditionState.STOP, _on);
	}

	/// <summary>
	/// A ratio of 0 or less stops the enemy; a positive ratio slows it.
	/// </summary>
	public override void SetAnimationSpeed(float ratio, bool reserved = false)
	{
		if (ratio <= 0)
		{
			SetAbnormality(ConditionState.STOP, true);
		}
		else
			SetAbnormality(ConditionState.SLOW, true, ratio);
	}

	/// <summary>
	/// Ends STOP if it is active; otherwise the SLOW off path runs, which also resets speed when no
	/// condition is set.
	/// </summary>
	public override void RevertAnimationSpeed(bool reserved = false)
	{
		if (Condition == ConditionState.STOP)
		{
			SetAbnormality(ConditionState.STOP, false, 1);
		}
		else
			SetAbnormality(ConditionState.SLOW, false, 1);
	}

	IEnumerator piyopiyoEffectCR;

	/// <summary>
	/// PIYOPIYO lasts 5.1 s, then AI and animation reset and the condition returns to NONE.
	/// </summary>
	IEnumerator PiyopiyoEffectCR()
	{
		yield return new WaitForSeconds(5.1f);
		EndPiyoPiyo();
		Condition = ConditionState.NONE;
	}

	/// <summary>
	/// Ends PIYOPIYO early by cancelling its timer first, so EndPiyoPiyo does not run a second
	/// time.
	/// </summary>
	void StopPiyoPiyo()
	{
		if (piyopiyoEffectCR != null)
		{
			StopCoroutine(piyopiyoEffectCR);
		}
		EndPiyoPiyo();
		Condition = ConditionState.NONE;
	}

	/// <summary>
	/// Clears the current action and resets AI and animation before the AI's PIYOPIYO starts; any
	/// earlier timer is replaced.
	/// </summary>
	public void ActPiyoPiyo()
	{
		Effects.AllLocalEffectOff();
		AllColliderOff();
		ActCancel();
		aIController.AIState = AIController.AIStates.Idle;
		aIController.Phase = ControllerBase.AIPhase.WaitNextAct;
		EnemyAnimator.Rebind();
		enemyControllManager.StopMove();
		aIController.StartPiyoPiyo();
		if (piyopiyoEffectCR != null)
		{
			StopCoroutine(piyopiyoEffectCR);
		}
		piyopiyoEffectCR = PiyopiyoEffectCR();
		StartCoroutine(piyopiyoEffectCR);
	}
	public void EndPiyoPiyo()
	{
		aIController.EndPiyoPiyo();
		ActCancel();
		aIController.AIState = AIController.AIStates.Idle;
		aIController.Phase = ControllerBase.AIPhase.WaitNextAct;
		EnemyAnimator.Rebind();
		IsDamaged = false;
	}

	public void StopEnemy()
	{
		aIController.StopUpdateForce();
	}

	public void AttackTest(string _name)
	{
		aIController.AttackTest(_name);
	}
	/// <summary>
	/// Order of the coop handshake on non-owners; see coopInitPhase.
	/// </summary>
	public enum CoopInitPhase
	{
		START,
		WAITTIME,
		WAIT_REMOTEUPDATE,
		START_INIT,
		ENDINIT
	}

	public static void DebugDraw(ActorEnemy enemy)
	{
	}

	#region for Coop

	/// <summary>
	/// Caches the component's photonView on first access.
	/// </summary>
	public PhotonView EnemyPhotonView
	{
		get
		{
			if (_EnemyPhotonView == null)
				_EnemyPhotonView = photonView;
			return _EnemyPhotonView;
		}
	}

	PhotonView _EnemyPhotonView = null;

	/// <summary>
	/// Online it returns Photon's view ID; offline it returns the actor's own ViewID.
	/// </summary>
	public int PhotonViewID
	{
		get
		{
			if (EnemyPhotonView != null && FFOPhotonClient.IsOnlinePlaying)
				return EnemyPhotonView.viewID;
			return ViewID;
		}
	}

	/// <summary>
	/// Offline every client counts as owner, so damage and AI run locally.
	/// </summary>
	public bool PhotonIsMine
	{
		get
		{
			if (FFOPhotonClient.IsOnlinePlaying)
				return EnemyPhotonView.isMine;
			return true;
		}
	}

	/// <summary>
	/// Position and rotation writes are ignored on non-owners, so only the owner moves the enemy
	/// through these properties.
	/// </summary>
	public Vector3 TransPosition
	{
		get
		{
			return Trans.position;
		}
		set
		{
			if (PhotonIsMine)
				Trans.position = value;
		}
	}

	public Quaternion TransRotation
	{
		get
		{
			return Trans.rotation;
		}
		set
		{
			//同期で回転角度を変えられると、相手勝手に動きます！
			if (PhotonIsMine)
			{
				Trans.rotation = value;
			}
		}
	}
	/// <summary>
	/// 映す人（仕事人）
	/// ここから相手に送信
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="info"></param> 
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{

		// The owner writes position and then rotation; readers must read them in that same order.
		if (stream.isWriting)
		{
			// 通信しているかを記録&相手
			stream.SendNext(Trans.position);
			stream.SendNext(Trans.rotation);
		}
		else
		{
			// 通信情報
			LatestPacketRecievedTime = Time.time;
			// The packet gap is the difference between Photon timestamps: packets at 10.00 and
			// 10.10 give 0.1 s.
			LatestPacketDeltaTime = (float)(info.timestamp - LatestPacketTimeStamp);
			LatestPacketTimeStamp = info.timestamp;

			// The current transform becomes the start point for interpolating toward the new
			// values.
			RemotePlayerPositionLatest = Trans.position;
			RemotePlayerRotationLatest = Trans.rotation;

			RecievedRemotePlayerPosition = (Vector3)stream.ReceiveNext();
			RecievedRemotePlayerRotation = (Quaternion)stream.ReceiveNext();
		}

		//位置情報が着たらInit開始
		if (!IsCoopInitFinish && coopInitPhase == CoopInitPhase.WAIT_REMOTEUPDATE)
		{
			// Any packet arriving while the phase waits for one moves the handshake on, so
			// CoopInit runs on the next Update.
			coopInitPhase = CoopInitPhase.START_INIT;
		}
	}
	/// <summary>
	/// 映している人（見物人）
	/// 相手から同期
	/// </summary>
	void UpdateRemotePlayer()
	{
		if (photonView.isMine)
		{
			Debug.LogError("ここで通信はおかしい:");
		}

		// Rotation follows the stream only while IsCanSync allows it; otherwise local movement
		// owns the transform.
		if (!IsCanSync()) return;

		// The progress ratio is the time since the packet divided by the packet gap: 0.05 s into a
		// 0.1 s gap gives 0.5, halfway.
		float time = Time.time - LatestPacketRecievedTime;
		float timeRate = time / LatestPacketDeltaTime;

		// Quaternion.Slerp clamps its ratio to 0 to 1, so a late packet holds the received
		// rotation instead of overshooting.
		Trans.rotation = Quaternion.Slerp(RemotePlayerRotationLatest, RecievedRemotePlayerRotation, timeRate);
	}

	/// <summary>
	/// Last sync decision; starting it at false means the first true result calls StartSync.
	/// </summary>
	bool tmpSyncMode = false;
	bool SyncMode = false;

	void InitSyncMode()
	{
		tmpSyncMode = false;
		SyncMode = false;
	}

	/// <summary>
	/// Sync is off while the enemy moves, turns, attacks, reacts to damage or is dead; StartSync
	/// and StopSync are called only when the decision changes.
	/// </summary>
	bool IsCanSync()
	{
		bool result = true;

		if (moveController.moveModeStep == MoveController.MoveModeStep.MOVING)
		{
			result = false;
		}

		if (moveController.turnModeStep == MoveController.TurnModeStep.TURNNING)
		{
			result = false;
		}

		// Every AI phase from StartAttacking up to, but not including, ActingBreak counts as
		// attacking.
		if (aIController.Phase >= ControllerBase.AIPhase.StartAttacking
		&& aIController.Phase < ControllerBase.AIPhase.ActingBreak)
		{
			result = false;
		}

		if (IsDamaged)
		{
			result = false;
		}

		if (!IsAlive)
		{
			result = false;
		}

		if (tmpSyncMode != result)
		{
			if (result)
			{

				moveController.StartSync();
			}
			else
			{
				moveController.StopSync();
			}
		}

		tmpSyncMode = result;
		SyncMode = tmpSyncMode;
		return SyncMode;
	}

	/// <summary>
	/// Snaps the transform to the first received values and ends the handshake, which lets Update
	/// follow the stream from then on.
	/// </summary>
	void CoopInit()
	{
		if (photonView.isMine)
		{
			Debug.LogError("ここで通信はおかしい:");
		}

		Trans.position = RecievedRemotePlayerPosition;
		Trans.rotation = RecievedRemotePlayerRotation;

		coopInitPhase = CoopInitPhase.ENDINIT;
		Debug.Log("Coop Init Finished.");
		IsCoopInitFinish = true;
	}

	/// <summary>
	/// Lets the owner toggle the GameObject's active state on every client.
	/// </summary>
	[PunRPC]
	public void SetActive(bool _active)//Unity標準Actve関数
	{
		GObj.SetActive(_active);
	}

	/// <summary>
	/// These RPCs pass the owner's attack, move and act choices to the local controllers.
	/// </summary>
	[PunRPC]
	public void PlayAttackRPC(short _targetPlayerPhotonID, byte _optionID, Vector2 _targetPos)
	{
		attackController.DoPlayAttackRPC(_targetPlayerPhotonID, _optionID, _targetPos);
	}

	[PunRPC]
	public void MoveRPC(short _targetPlayerPhotonID, byte _optionID, Vector2 _targetPos)
	{
		moveController.DoPlayMoveRPC(_targetPlayerPhotonID, _optionID, _targetPos);
	}
	[PunRPC]
	public void ActRPC(byte _actID, byte _option)
	{
		moveController.DoPlayActRPC(_actID, _option);
	}

	/// <summary>
	/// マスタユーザに
	/// ヘイトリスト送信（Byte配列にシリアライズ）
	/// </summary>
	public void SendHateList()
	{
		// Sends the hate list as bytes to every other client; offline, nothing is sent.
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			NORVIRIX.Dbg.Log("Send HateList:\n" + aIController.HateList.ToString());
			byte[] bytes = aIController.HateList.Serialize();

			EnemyPhotonView.RPC("RecieveAndSyncHateList", PhotonTargets.Others, bytes);
		}
	}

	/// <summary>
	/// 送られてきたヘイトリスト（Byte配列）を
	/// 逆シリアライズして適用
	/// </summary>
	/// <param name="_hateList"></param>
	[PunRPC]
	public void RecieveAndSyncHateList(byte[] _hateList)
	{
		// The list is applied only when the enemy state and hate list exist; otherwise the error
		// is logged and the data dropped.
		if (EneState == null)
		{
			Debug.LogError("RPC:EneStateがnull:" + GObj.name);
			return;
		}
		if (aIController.HateList == null)
		{
			Debug.LogError("RPC:EneState.HateListがnull");
			return;
		}

		aIController.HateList.DeserializeAndApply(_hateList);
	}



	#endregion //[for Coop]
}
