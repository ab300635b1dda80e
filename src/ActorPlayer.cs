/*
 * Drives one party character during a quest. Once Init has run, each frame ticks passives and
 * recasts and refills the guard gauge. While alive, the owner, or any client for auto-driven
 * characters, moves it by pad or by auto battle, and its ailment bits are rebuilt. Actions pass
 * CanAct checks and go through PlaySkill, which spawns locally and mirrors the skill by RPC. Hits
 * flow from OnDamaged through guard handling into OnDamagedPlayer, which also runs on other
 * clients. HP at zero runs Death, which switches to a living member or starts the wipeout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ゲーム中のプレイヤーキャラクター（パーティの１人）。移動、通常攻撃とスキル、ガード、回避、
/// 被ダメージ、HP/MP、状態異常、交代と復活、オートバトルを受け持つ
/// </summary>
public class ActorPlayer : Photon.MonoBehaviour, IActor
{
	// 回避スキル
	const string DODGE_SKILL_NAME = "Skill_PL_Dodge";
	/// <summary>
	/// The id under which the dodge prefab is registered when StartDoDodge loads it on demand.
	/// </summary>
	const int DODGE_SKILL_ID = 9001;
	// ガード中のダメージ倍率
	const float GUARD_DAMAGE_MAGNI = 0.5f;
	// ガードブレイクから戻る時間
	const float GUARD_BREAK_TIME = 3.0f;
	// ジャストガードの受付時間（スキルに指定が無い時）
	const float JUST_GUARD_TIME = 0.2f;
	// 回避の無敵時間
	const float DODGE_INVINCIBLE_TIME = 0.4f;
	// オートバトルの攻撃距離
	const float AUTO_ATTACK_DIST = 2.5f;
	// オートバトルでスキルを使う間隔
	const float AUTO_SKILL_INTERVAL = 5.0f;
	// 吹き飛び・倒れからの復帰時間
	const float DOWN_TIME = 1.0f;

	public enum MoveStates
	{
		None,			// 止まっている
		VirtualPad,		// パッド操作で移動
		EnemyTarget,	// 敵を狙って移動
		Auto,			// オートで移動
	}

	/// <summary>
	/// ダメージを受けた時の移動（のけぞり）
	/// </summary>
	[Serializable]
	public class DamageMove
	{
		public float Time;
		public float Distance;
	}

	#region キャッシュ
	/// <summary>
	/// Lazy caches: each property looks up its component once and reuses it afterwards.
	/// </summary>
	Transform __Trans;
	public Transform Trans
	{
		get
		{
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

	PhotonView __PView;
	public PhotonView PView
	{
		get
		{
			if (__PView == null)
			{
				__PView = photonView;
			}
			return __PView;
		}
	}

	Collider __PlayerMyCollider;
	/// <summary>
	/// 体の当たり判定（死亡中は切る）
	/// </summary>
	public Collider PlayerMyCollider
	{
		get
		{
			if (__PlayerMyCollider == null)
			{
				// Only a CapsuleCollider is found; without one this stays null and death and
				// rebirth skip the collider toggle.
				__PlayerMyCollider = GetComponent<CapsuleCollider>();
			}
			return __PlayerMyCollider;
		}
	}
	#endregion

	#region 構成（CharacterBuilder と PlayerController が設定）
	public Animator Anim { get; set; }
	public CharacterBuilder CharcterBuilderSave { get; set; }
	public NavMeshAgent NmAgent { get; set; }
	public PlayerController PlayerCtrler { get; set; }
	public FFOAPI.Unit UnitInfo { get; set; }
	public string UnitName { get; set; }
	public SetAbilitySkillData[] PlayerUsedSkillList { get; set; }
	public bool ThisAlly { get; set; }
	public bool PlayerAutoMode { get; set; }
	public float AutoButtleSearchDist { get; set; }
	public int CharIconID { get; set; }
	public int PlayerStateAliment { get; set; }

	/// <summary>
	/// Push-back settings for the falter, fall-down and blow-off reactions, read by StartReaction.
	/// </summary>
	DamageMove _DamageSmallMoveState = new DamageMove();
	DamageMove _DamageMoveState = new DamageMove();
	DamageMove _DamageBigMoveState = new DamageMove();
	public DamageMove DamageSmallMoveState { get { return _DamageSmallMoveState; } }
	public DamageMove DamageMoveState { get { return _DamageMoveState; } }
	public DamageMove DamageBigMoveState { get { return _DamageBigMoveState; } }

	List<Collider> _WeaponCollider = new List<Collider>();
	public List<Collider> WeaponCollider { get { return _WeaponCollider; } }
	List<SendMessageWeapon> _WeaponColMessages = new List<SendMessageWeapon>();
	public List<SendMessageWeapon> WeaponColMessages { get { return _WeaponColMessages; } }

	// エフェクトの親（SkillBase.WeaponEffectPoint の並び）
	List<Transform> _EffectParentTrans = new List<Transform>();
	public List<Transform> EffectParentTrans { get { return _EffectParentTrans; } }
	#endregion

	#region 状態
	/// <summary>
	/// Created on first access with its states already initialized.
	/// </summary>
	ActorCharStatus _PlayerStatus;
	public ActorCharStatus PlayerStatus
	{
		get
		{
			if (_PlayerStatus == null)
			{
				_PlayerStatus = new ActorCharStatus();
				_PlayerStatus.ActorStateInit();
			}
			return _PlayerStatus;
		}
	}

	/// <summary>
	/// Created on first access and bound to this character, so passives work even before Init runs.
	/// </summary>
	ActorCharPassiveAbirity _PlayerPassiveAbiritySave;
	ActorCharPassiveAbirity PlayerPassiveAbiritySave
	{
		get
		{
			if (_PlayerPassiveAbiritySave == null)
			{
				_PlayerPassiveAbiritySave = new ActorCharPassiveAbirity();
				_PlayerPassiveAbiritySave.SetHolder(this);
			}
			return _PlayerPassiveAbiritySave;
		}
	}

	ActorCharComboStatusAilment ComboStatus = new ActorCharComboStatusAilment();
	ActorCharActiveRecast RecastSave = new ActorCharActiveRecast();
	ActorDamageReaction DamageReaction = new ActorDamageReaction();

	public float CurrentHitPoint { get; set; }
	public float CurrentMagicPoint { get; set; }
	public float MaxHitPoint { get; private set; }
	public float MaxMagicPoint { get; private set; }
	public float CurrentGuardPoint { get; private set; }

	bool _IsAlive = true;
	public bool IsAlive { get { return _IsAlive; } }
	public bool IsPlayer { get { return true; } }

	public MoveStates MoveState { get; set; }
	public ActorEnemyBase TargetEnemy { get; set; }
	public ActorEnemyBase LockTarget { get; set; }
	public bool IsAutoRotatingCamera { get; private set; }
	public Vector3 DodgeForwardVec { get; private set; }

	// パッドの移動
	Vector3 PadMoveVec;
	float PadMoveSpeed;
	bool IsPadMove;

	// スキル
	bool IsSkillPlaying;			// スキル発動中
	bool IsNormalAttackPlaying;		// 通常攻撃中
	int NextSkillID = -1;			// 連撃で次に出せるスキル
	bool IsInvincible;				// 無敵
	bool IsCounter;					// カウンター待ち
	List<int> PlaySkillIDs = new List<int>();	// 出しているスキルの生成ID
	Dictionary<int, int> SkillTraps = new Dictionary<int, int>();	// 置いた罠（種類 → 生成ID）
	bool AutoAttack;				// オートバトル
	/// <summary>
	/// Seconds accumulated while the auto battle is in attack range; reset to 0 whenever a skill
	/// attempt begins.
	/// </summary>
	float AutoSkillTime;

	// ガード
	bool IsGuard;
	bool IsGuardMove;
	bool IsGuardBreak;
	float GuardStartTime;
	float GuardBreakTime;
	/// <summary>
	/// The pending delayed guard end, kept so a new guard start or another end request can cancel
	/// it.
	/// </summary>
	Coroutine GuardEndCR;

	// アニメーション速度
	float AnimationSpeed = 1f;
	float InvinsibleSpeed = 1f;
	bool IsSwoon;
	bool IsDown;

	// 予定しているコルーチン
	List<Coroutine> EtcCRs = new List<Coroutine>();
	/// <summary>
	/// Set by Init; until then Update, CanAct and death checks all do nothing.
	/// </summary>
	bool isInitialized;
	#endregion

	#region Unity関数
	void Update()
	{
		if (!isInitialized)
		{
			return;
		}

		// Passives, recasts and guard refill keep running while dead; only movement and ailment
		// bits stop.
		PlayerPassiveAbiritySave.PassiveUpdate();
		RecastSave.RecastUpdate();
		UpdateGuardPoint();

		if (!IsAlive)
		{
			return;
		}

		// Movement is decided on the owning client, and on every client for characters in auto
		// mode or allies.
		if (PView.isMine || SelfAutoModeChaeck())
		{
			if (SelfAutoModeChaeck() || AutoAttack)
			{
				UpdateAuto();
			}
			else
			{
				UpdatePadMove();
			}
		}
		UpdateStateAliment();
	}
	#endregion

	#region 初期化
	/// <summary>
	/// キャラクター生成後の初期化（エフェクトの親とパッシブの持ち主）
	/// </summary>
	public void Init()
	{
		PlayerPassiveAbiritySave.SetHolder(this);

		EffectParentTrans.Clear();
		// Index 0 is the root, and the six weapon points follow in this order. Each falls back to
		// the root when the model lacks that bone, so the indexes stay fixed for GetTrans(int).
		EffectParentTrans.Add(Trans);
		foreach (string name in new string[] { "Right_Weapon", "Right_Weapon_Tip", "Right_Weapon_End", "Left_Weapon", "Left_Weapon_Tip", "Left_Weapon_End" })
		{
			Transform t = FindDeepChild(Trans, name);
			EffectParentTrans.Add(t != null ? t : Trans);
		}

		// An unset or non-positive search distance defaults to 200.
		if (AutoButtleSearchDist <= 0f)
		{
			AutoButtleSearchDist = 200f;
		}
		MoveState = MoveStates.None;
		_IsAlive = true;
		isInitialized = true;
	}

	static Transform FindDeepChild(Transform _parent, string _name)
	{
		// Depth-first: a child's whole subtree is searched before its next sibling, and the first
		// match in that order wins.
		foreach (Transform child in _parent)
		{
			if (child.name == _name)
			{
				return child;
			}
			Transform found = FindDeepChild(child, _name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// パッシブ込みのステータスを反映して HP/MP を満タンにする
	/// </summary>
	public void SetStatus()
	{
		// Passive bonuses are added to the base maxima and rounded up: 100 base plus 12.5 bonus
		// gives 113.
		ActorCharStatus up = PlayerPassiveAbiritySave.StatusUpAbirity();
		MaxHitPoint = Mathf.Ceil(PlayerStatus.ActorStates.MaxHp + up.ActorStates.MaxHp);
		MaxMagicPoint = Mathf.Ceil(PlayerStatus.ActorStates.MaxMp + up.ActorStates.MaxMp);
		CurrentHitPoint = MaxHitPoint;
		CurrentMagicPoint = MaxMagicPoint;
		CurrentGuardPoint = PlayerStatus.ActorStates.MaxGuardBreak;
		// The damage-reaction thresholds are rebuilt from the new maximum HP.
		DamageReaction.SetReactionHp(MaxHitPoint);
	}
	#endregion

	#region 情報
	public int GetJobID()
	{
		return PlayerStatus.JobID;
	}

	public int GetWeaponID()
	{
		return PlayerStatus.WeaponID;
	}

	public bool PohotonViewIsMine()
	{
		return PView.isMine;
	}

	/// <summary>
	/// 自分で操作しないキャラか（お供、オート、操作者の切断）
	/// </summary>
	public bool SelfAutoModeChaeck()
	{
		return PlayerAutoMode || ThisAlly;
	}

	/// <summary>
	/// 死亡しているか（HPが無くなった時点で死亡処理を行う）
	/// </summary>
	public bool CheckDeath()
	{
		// Runs Death once, the first time HP is found at zero after Init; later calls only report
		// the state.
		if (IsAlive && CurrentHitPoint <= 0f && isInitialized)
		{
			Death();
		}
		return !IsAlive;
	}

	/// <summary>
	/// 交代できる状態か
	/// </summary>
	public bool IsChangePlayer()
	{
		if (!IsAlive || IsDown || IsSwoon)
		{
			return false;
		}
		// The CANT_CHANGE_CHAR bit comes from ailments rebuilt by UpdateStateAliment.
		if ((PlayerStateAliment & (int)AbilityNames.ABILITY_NAMES.CANT_CHANGE_CHAR) != 0)
		{
			return false;
		}
		return !IsSkillPlaying;
	}

	public bool GetGuardBreak()
	{
		return IsGuardBreak;
	}

	public bool GetAutoAttack()
	{
		return AutoAttack;
	}

	public void SetAutoAttack(bool _flag)
	{
		AutoAttack = _flag;
		ReloadAutoAttackState();
	}

	/// <summary>
	/// オートの切り替えを移動に反映する
	/// </summary>
	public void ReloadAutoAttackState()
	{
		// Auto movement is stopped only when neither auto attack nor an auto mode remains.
		if (!AutoAttack && !SelfAutoModeChaeck())
		{
			StopAutoMove();
		}
	}
	#endregion

	#region 移動
	/// <summary>
	/// パッドの入力で移動する
	/// </summary>
	public void SetVirtualPadMove(Vector3 _moveSpd, float _speed, bool _isMove)
	{
		PadMoveVec = _moveSpd;
		PadMoveSpeed = _speed;
		IsPadMove = _isMove;
	}

	public void UnsetVirtualPadMove()
	{
		PadMoveVec = Vector3.zero;
		PadMoveSpeed = 0f;
		IsPadMove = false;
		if (MoveState == MoveStates.VirtualPad)
		{
			MoveState = MoveStates.None;
		}
	}

	/// <summary>
	/// 向きを変える（スキル中は変えない）
	/// </summary>
	public void SetRotation(Vector3 _forward)
	{
		_forward.y = 0f;
		// Directions that are near zero after flattening are ignored, as are turns during skills,
		// while dead, or while down.
		if (_forward.sqrMagnitude < 0.0001f || IsSkillPlaying || !IsAlive || IsDown)
		{
			return;
		}
		Trans.rotation = Quaternion.LookRotation(_forward.normalized);
	}

	void UpdatePadMove()
	{
		// Whenever pad movement is not allowed, the run animation is set to speed 0.
		if (!IsPadMove || IsSkillPlaying || IsDown || IsSwoon || AnimationSpeed <= 0f)
		{
			SetMoveAnim(0f);
			return;
		}
		// The passive move bonus is a percentage: speed 4 with 25 gives 5.
		float speed = PadMoveSpeed * (1f + PlayerPassiveAbiritySave.MoveSpeedAbirity() / 100f);
		if (IsGuard)
		{
			// While guarding, speed is capped at the pad's guard maximum.
			speed = Mathf.Min(speed, FFOVirtualPad.PlayerGuardMoveSpeedMax);
		}
		Vector3 move = PadMoveVec.normalized * speed * Time.deltaTime;
		MoveBy(move);
		MoveState = MoveStates.VirtualPad;
		SetMoveAnim(speed);
	}

	void MoveBy(Vector3 _move)
	{
		// Moves through the NavMeshAgent when it is enabled, so the move stays on the mesh;
		// otherwise the transform moves freely.
		if (NmAgent != null && NmAgent.enabled)
		{
			NmAgent.Move(_move);
		}
		else
		{
			Trans.position += _move;
		}
	}

	void SetMoveAnim(float _speed)
	{
		if (Anim != null)
		{
			Anim.SetFloat("Speed", _speed);
		}
	}

	/// <summary>
	/// 自動で目的地へ向かう移動（オート・お供）を使うか
	/// </summary>
	public bool NavmeshAgentEnabled
	{
		// Reads true only for an enabled agent that is not stopped; setting it on a missing or
		// disabled agent does nothing.
		get { return NmAgent != null && NmAgent.enabled && !NmAgent.isStopped; }
		set
		{
			if (NmAgent == null || !NmAgent.enabled)
			{
				return;
			}
			NmAgent.isStopped = !value;
		}
	}

	void StopAutoMove()
	{
		if (NmAgent != null && NmAgent.isActiveAndEnabled)
		{
			// The destination is reset to the current spot before stopping, so a later resume does
			// not walk to an old target.
			NmAgent.SetDestination(Trans.position);
			NmAgent.isStopped = true;
		}
		if (MoveState == MoveStates.Auto || MoveState == MoveStates.EnemyTarget)
		{
			MoveState = MoveStates.None;
		}
	}

	/// <summary>
	/// オートバトル：近い敵へ向かって攻撃し、時々スキルを使う
	/// </summary>
	void UpdateAuto()
	{
		if (IsDown || IsSwoon || AnimationSpeed <= 0f || !ActorManager.IsInitialized)
		{
			return;
		}

		// A living lock target wins; otherwise the nearest living enemy is taken, leaving out
		// treasure and breakable objects.
		ActorEnemyBase target = LockTarget != null && LockTarget.IsAlive ? LockTarget : null;
		if (target == null)
		{
			// The search distance is passed as a squared limit, so the default 200 reaches about
			// 14.1 units.
			target = ActorManager.GetNearestAliveEnemy(Trans.position, AutoButtleSearchDist, false);
		}
		TargetEnemy = target;
		if (target == null)
		{
			StopAutoMove();
			SetMoveAnim(0f);
			return;
		}

		Vector3 to = target.Trans.position - Trans.position;
		to.y = 0f;
		// Beyond 2.5 units the agent walks toward the target unless a skill is playing, and
		// nothing else happens that frame.
		if (to.magnitude > AUTO_ATTACK_DIST)
		{
			if (!IsSkillPlaying && NmAgent != null && NmAgent.enabled)
			{
				NmAgent.isStopped = false;
				NmAgent.SetDestination(target.Trans.position);
				MoveState = MoveStates.Auto;
				SetMoveAnim(NmAgent.speed);
			}
			return;
		}

		StopAutoMove();
		SetMoveAnim(0f);
		SetRotation(to);
		MoveState = MoveStates.EnemyTarget;

		// 使えるスキルがあれば使う
		AutoSkillTime += Time.deltaTime;
		if (AutoSkillTime >= AUTO_SKILL_INTERVAL && !IsSkillPlaying && PlayerUsedSkillList != null)
		{
			AutoSkillTime = 0f;
			// Index 0 is the normal attack slot, so the pass starts at 1.
			for (int i = 1; i < PlayerUsedSkillList.Length; i++)
			{
				if (PlayerUsedSkillList[i].SkillID > 0 && CanUseSkill(PlayerUsedSkillList[i].SkillID, i) && DoSkillPlay(PlayerUsedSkillList[i].SkillID, i))
				{
					return;
				}
			}
		}
		// Tried every frame in range; it returns false while a skill plays outside a combo step.
		DoNormalAttack();
	}

	/// <summary>
	/// ワープ後の位置合わせ（移動と目的地を止める）
	/// </summary>
	public void Warp()
	{
		UnsetVirtualPadMove();
		StopAutoMove();
		if (NmAgent != null)
		{
			// The agent's simulated position is moved to the new spot so it does not pull the
			// character back.
			NmAgent.nextPosition = Trans.position;
		}
	}
	#endregion

	#region 通常攻撃・スキル
	/// <summary>
	/// 通常攻撃。連撃中なら次の攻撃、そうでなければ１段目を出す
	/// </summary>
	public bool DoNormalAttack()
	{
		if (!CanAct() || IsGuard)
		{
			return false;
		}
		if ((PlayerStateAliment & (int)AbilityNames.ABILITY_NAMES.CANT_ATTACK) != 0)
		{
			return false;
		}

		int skillID = -1;
		// During a skill, only a normal attack with an open combo step can continue; a button
		// skill in progress blocks it.
		if (IsSkillPlaying)
		{
			// 連撃の受付中だけ次へ進める
			if (!IsNormalAttackPlaying || NextSkillID < 0)
			{
				return false;
			}
			skillID = NextSkillID;
		}
		else if (PlayerUsedSkillList != null && PlayerUsedSkillList.Length > 0)
		{
			// Slot 0 holds the first normal attack.
			skillID = PlayerUsedSkillList[0].SkillID;
		}
		// Ids of zero or below mean no attack is set.
		if (skillID <= 0)
		{
			return false;
		}

		// The combo step is used up before attacking, so a second call cannot repeat it.
		NextSkillID = -1;
		FaceTarget();
		return PlaySkill(skillID, 0, true);
	}

	/// <summary>
	/// スキルを使う（スキルボタン）。MP、リキャスト、使用可否を確認してから出す
	/// </summary>
	public bool DoSkillPlay(int _skillID, int _index = 0, bool isSkillInput = false)
	{
		if (!CanAct() || IsSkillPlaying)
		{
			return false;
		}
		if (!CanUseSkill(_skillID, _index))
		{
			return false;
		}
		UnsetVirtualPadMove();
		FaceTarget();
		return PlaySkill(_skillID, _index, false);
	}

	bool CanAct()
	{
		// Also false while the object is inactive in the hierarchy.
		return isInitialized && IsAlive && !IsDown && !IsSwoon && AnimationSpeed > 0f && GObj.activeInHierarchy;
	}

	/// <summary>
	/// MP とリキャスト、武器・職業の制限を確認する
	/// </summary>
	bool CanUseSkill(int _skillID, int _index)
	{
		// Recast applies only to button slots above 0; slot 0 never waits.
		if (_index > 0 && RecastSave.GetRecastDate(_index) != null)
		{
			return false;
		}
		SkillDB.Data data = DataSocket.Instance.GetSkillDataByID(_skillID);
		if (data == null)
		{
			// A skill with no data is allowed through.
			return true;
		}
		// With AllSkillOpenFlag set, weapon and job limits are skipped; a limit of 0 means any
		// weapon or job.
		if (!FFO.AllSkillOpenFlag)
		{
			if (data.weapon != 0 && data.weapon != GetWeaponID())
			{
				return false;
			}
			if (data.job != 0 && data.job != GetJobID())
			{
				return false;
			}
		}
		// MP in the data is scaled by 1000, so mp 15000 needs 15 MP; this only checks, while
		// SkillUsedPrice deducts.
		return CurrentMagicPoint >= data.mp / 1000f;
	}

	void FaceTarget()
	{
		// TargetEnemy is preferred over LockTarget.
		ActorEnemyBase target = TargetEnemy != null ? TargetEnemy : LockTarget;
		if (target != null && target.IsAlive)
		{
			Vector3 to = target.Trans.position - Trans.position;
			SetRotation(to);
			MoveState = MoveStates.EnemyTarget;
		}
	}

	/// <summary>
	/// スキルを生成し、オンラインなら他のプレイヤーにも出す
	/// </summary>
	bool PlaySkill(int _skillID, int _index, bool _isNormal)
	{
		IActor target = TargetEnemy != null ? (IActor)TargetEnemy : null;
		ActorSkill skill = ActorSkillManager.SpawnSkill(this, target, _skillID, _index);
		if (skill == null)
		{
			return false;
		}
		// Parented with world position kept, so the skill follows the character from where it
		// spawned.
		skill.Trans.SetParent(Trans, true);
		IsSkillPlaying = true;
		IsNormalAttackPlaying = _isNormal;
		// The view id is kept so StopSkills can end the skill and ReleaseSkillObj can clear the
		// weapon link when the last one goes.
		PlaySkillIDs.Add(skill.ViewID);
		SetActorSkill(skill);

		if (FFOPhotonClient.IsOnlinePlaying)
		{
			// Other clients also get the position and rotation and snap to them before spawning
			// the same skill.
			PView.RPC("PlaySkillRPC", PhotonTargets.Others, _skillID, _index, skill.ViewID, Trans.position, Trans.rotation);
		}
		return true;
	}

	[PunRPC]
	public void PlaySkillRPC(int _skillID, int _index, int _viewID, Vector3 _pos, Quaternion _rot)
	{
		Trans.position = _pos;
		Trans.rotation = _rot;
		ActorSkill skill = ActorSkillManager.Spawn(_pos, _rot, this, TargetEnemy, _skillID, _index, false, -1);
		if (skill == null)
		{
			return;
		}
		skill.Trans.SetParent(Trans, true);
		IsSkillPlaying = true;
		PlaySkillIDs.Add(skill.ViewID);
		SetActorSkill(skill);
	}

	[PunRPC]
	public void SpawnChildSkillRPC(Vector3 _pos, Quaternion _rot, int _skillID, bool _isChildSkill)
	{
		ActorSkill skill = ActorSkillManager.Spawn(_pos, _rot, this, TargetEnemy, _skillID, 0, false, -1);
		if (skill != null)
		{
			skill.IsCreateChild = true;
			skill.IsChildSkill = _isChildSkill;
		}
	}

	/// <summary>
	/// スキルボタンのスキルを差し替える
	/// </summary>
	public bool SetSkill(int _index, int _skillID)
	{
		if (PlayerUsedSkillList == null || _index < 0 || _index >= PlayerUsedSkillList.Length)
		{
			return false;
		}
		SkillDB.Data data = DataSocket.Instance.GetSkillDataByID(_skillID);
		if (data == null)
		{
			return false;
		}
		SetAbilitySkillData skill = PlayerUsedSkillList[_index];
		skill.SkillID = data.skill_id;
		skill.SkillElementID = data.element;
		skill.SkillIconID = data.icon_id;
		skill.SkillAbnormalIconID = data.abnormal_id;
		skill.SkillUseWeapon = data.weapon;
		skill.SkillUseJob = data.job;
		// The slot's recast is dropped, so the new skill starts ready.
		RecastSave.DestroyRecastData(_index);
		return true;
	}

	/// <summary>
	/// 出しているスキルを強制終了する
	/// </summary>
	public void ForceEndSkill()
	{
		ComboStatus.ClearBuffer();
		NextSkillID = -1;
		IsSkillPlaying = false;
		IsNormalAttackPlaying = false;
		SkillInvincible(false);
		AnimationPlay("IsAttackEnd", true, false);
	}

	public void SetActorSkill(ActorSkill _actSkill)
	{
		foreach (SendMessageWeapon m in WeaponColMessages)
		{
			m.SetUsedActorSkill(_actSkill);
		}
	}

	public void SetActorSkill(Collider _col, ActorSkill _actSkill)
	{
		SendMessageWeapon m = _col.GetComponent<SendMessageWeapon>();
		if (m != null)
		{
			m.SetUsedActorSkill(_actSkill);
		}
	}

	public void SkillActive(bool _isActive, bool _isNormalAttack = false)
	{
		IsSkillPlaying = _isActive;
		// The normal-attack flag is only set together with an active skill.
		IsNormalAttackPlaying = _isActive && _isNormalAttack;
		if (_isActive)
		{
			UnsetVirtualPadMove();
			if (NmAgent != null && NmAgent.enabled)
			{
				NmAgent.isStopped = true;
			}
		}
	}

	public void SkillInvincible(bool _isActive)
	{
		IsInvincible = _isActive;
	}

	public bool GetInvincible()
	{
		return IsInvincible || InGameHUD.PlayerAvoidFlag;
	}

	public List<Collider> GetWeaponCol()
	{
		return WeaponCollider;
	}

	/// <summary>
	/// 当たり判定を開始時間から保持時間だけ出す
	/// </summary>
	public void StartWeaponCol(Collider _col, float _holdTime, float _startTime = 0)
	{
		if (_col == null)
		{
			return;
		}
		EtcCRs.Add(StartCoroutine(WeaponColCR(_col, _holdTime, _startTime)));
	}

	IEnumerator WeaponColCR(Collider _col, float _holdTime, float _startTime)
	{
		if (_startTime > 0f)
		{
			yield return new WaitForSeconds(_startTime);
		}
		// The collider may have been destroyed during the wait.
		if (_col == null)
		{
			yield break;
		}
		// Active from start time for hold time: start 0.1 and hold 0.3 keep it on from 0.1 s to
		// 0.4 s; StopEtcCR also switches it off.
		_col.enabled = true;
		yield return new WaitForSeconds(_holdTime);
		if (_col != null)
		{
			_col.enabled = false;
		}
	}

	/// <summary>
	/// MP を消費する（足りなければ false）
	/// </summary>
	public bool SkillUsedPrice(float _point)
	{
		// Zero or negative costs always succeed without touching MP.
		if (_point <= 0f)
		{
			return true;
		}
		if (PlayerPassiveAbiritySave.MpNoUseAbirity())
		{
			return true;
		}
		// The passive reduction is a percentage: cost 20 with 25 takes 15, and with too little MP
		// nothing is deducted.
		float point = _point - _point * PlayerPassiveAbiritySave.MpReductionAbirity() / 100f;
		if (CurrentMagicPoint < point)
		{
			return false;
		}
		// Deducted with sync on, so other clients receive the new MP.
		OnMagicControl(-point, false, false, true);
		return true;
	}

	public void AddComboBuffer(ActorCharComboStatusAilment.STATUS_KIND _kind)
	{
		ComboStatus.AddBuffer(_kind);
	}

	public void ReleaseComboBuffer(ActorCharComboStatusAilment.STATUS_KIND _kind)
	{
		ComboStatus.ReleaseBuffer(_kind);
	}

	public bool GetGoComboBuff(ActorCharComboStatusAilment.STATUS_KIND _buff)
	{
		return ComboStatus.IsBuffer(_buff);
	}

	/// <summary>
	/// 連撃で次に出せるスキルを覚える（-1 は無し）
	/// </summary>
	public void GoNextSkill(int _nextSkill)
	{
		NextSkillID = _nextSkill;
	}

	public void ReleaseSkillID(int _id)
	{
		PlaySkillIDs.Remove(_id);
	}

	public void ReleaseSkillObj(int _id)
	{
		PlaySkillIDs.Remove(_id);
		// Weapon colliders lose their skill link only when no spawned skill remains.
		if (PlaySkillIDs.Count == 0)
		{
			SetActorSkill(null);
		}
	}

	/// <summary>
	/// スキルの終了（連撃の受付も終わる）
	/// </summary>
	public bool EndSkill()
	{
		// Returns whether a skill was playing before this call.
		bool wasPlaying = IsSkillPlaying;
		IsSkillPlaying = false;
		IsNormalAttackPlaying = false;
		NextSkillID = -1;
		if (NmAgent != null && NmAgent.enabled)
		{
			// Resumes the agent that SkillActive stopped.
			NmAgent.isStopped = false;
		}
		return wasPlaying;
	}

	public void SkillInvocation()
	{
		// 詠唱中のガードは解除
		if (IsGuard)
		{
			DoGuardEnd(0f);
		}
	}

	/// <summary>
	/// リキャストを登録して HUD のゲージを動かす
	/// </summary>
	public void SkillRecast(int _index, float _recast)
	{
		// Only button slots above 0 take a recast, and only positive times.
		if (_index <= 0 || _recast <= 0f)
		{
			return;
		}
		ActorCharActiveRecast.ActiveRecastData data = RecastSave.EntryActionRecast(_index, _recast);
		if (IsHUDTarget())
		{
			InGameHUD.AbilityRecast(_index, data);
		}
	}

	public void SkillCounter(bool _start)
	{
		IsCounter = _start;
	}

	public bool SkillCounter()
	{
		return IsCounter;
	}

	public bool GetSkillCounterFlag()
	{
		return IsCounter;
	}

	public void MoveStance(bool _move, float _ratio)
	{
		if (Anim != null)
		{
			Anim.SetBool("IsMoveStance", _move);
			Anim.SetFloat("MoveRatio", _ratio);
		}
	}

	#region 罠
	public int CheckSkillTrap(int _kind)
	{
		// Returns the kind itself when a trap of that kind is recorded, otherwise -1.
		return SkillTraps.ContainsKey(_kind) ? _kind : -1;
	}

	public void AddSkillTrap(int _viewID, int _kind)
	{
		// One entry per kind: a new trap replaces the stored id.
		SkillTraps[_kind] = _viewID;
	}

	/// <summary>
	/// 置いた罠を消す
	/// </summary>
	public void ReleaseSkillTrapObj(int _trapIndex)
	{
		int viewID;
		if (!SkillTraps.TryGetValue(_trapIndex, out viewID))
		{
			return;
		}
		SkillTraps.Remove(_trapIndex);
		ActorSkillManager.StopSkillCR(viewID);
	}

	/// <summary>
	/// 罠の登録だけを外す（罠は残る）
	/// </summary>
	public void ReleaseSkillTrapID(int _trapIndex)
	{
		SkillTraps.Remove(_trapIndex);
	}
	#endregion
	#endregion

	#region ガード・回避
	public bool DoGuardStart(bool _move)
	{
		if (!CanAct() || IsSkillPlaying || IsGuardBreak)
		{
			return false;
		}
		if ((PlayerStateAliment & (int)AbilityNames.ABILITY_NAMES.CANT_DEFFECE) != 0)
		{
			return false;
		}
		// A pending delayed end is cancelled so it cannot drop this new guard.
		if (GuardEndCR != null)
		{
			StopCoroutine(GuardEndCR);
			GuardEndCR = null;
		}
		// The just-guard window is timed from the first start, not from repeated starts while
		// already guarding.
		if (!IsGuard)
		{
			GuardStartTime = Time.time;
		}
		IsGuard = true;
		IsGuardMove = _move;
		AnimationPlay("IsGuard", true, false);
		return true;
	}

	public bool DoGuardContinue()
	{
		if (!IsGuard)
		{
			return DoGuardStart(true);
		}
		// While guarding already, this reports whether the guard still holds.
		return !IsGuardBreak && IsAlive;
	}

	public void DoGuardEnd(float _delay)
	{
		if (!IsGuard)
		{
			return;
		}
		if (GuardEndCR != null)
		{
			StopCoroutine(GuardEndCR);
		}
		// Restarting replaces an earlier pending end, so only the latest delay counts.
		GuardEndCR = StartCoroutine(GuardEndDelayCR(_delay));
	}

	IEnumerator GuardEndDelayCR(float _delay)
	{
		if (_delay > 0f)
		{
			yield return new WaitForSeconds(_delay);
		}
		IsGuard = false;
		IsGuardMove = false;
		GuardEndCR = null;
		AnimationPlay("IsGuard", false, false);
	}

	/// <summary>
	/// 押しっぱなし（パッド）のガードをやめる
	/// </summary>
	public void CancelJustGuard()
	{
		// Only a guard started in move mode is ended here, and immediately.
		if (IsGuard && IsGuardMove)
		{
			IsGuard = false;
			IsGuardMove = false;
			AnimationPlay("IsGuard", false, false);
		}
	}

	/// <summary>
	/// ガードゲージの回復とガードブレイクからの復帰
	/// </summary>
	void UpdateGuardPoint()
	{
		float max = PlayerStatus.ActorStates.MaxGuardBreak;
		if (IsGuardBreak)
		{
			// A break lasts 3 seconds, after which the gauge is full again; nothing refills during
			// the break.
			if (Time.time - GuardBreakTime >= GUARD_BREAK_TIME)
			{
				IsGuardBreak = false;
				CurrentGuardPoint = max;
				if (IsHUDTarget() && HUDGuardBreakGauge.Instance != null)
				{
					HUDGuardBreakGauge.GuardBreakMotionEnd();
				}
			}
			return;
		}
		if (CurrentGuardPoint < max)
		{
			float rec = PlayerStatus.ActorStates.GuardBreakRec;
			if (IsGuard)
			{
				// While guarding, the refill rate is scaled by the passive percentage: 100 keeps
				// it, 0 stops it.
				rec *= PlayerPassiveAbiritySave.GuardHealSpeedAbirity() / 100f;
			}
			CurrentGuardPoint = Mathf.Min(max, CurrentGuardPoint + rec * Time.deltaTime);
		}
	}

	/// <summary>
	/// 回避（指定方向へ素早く移動する）
	/// </summary>
	public void StartDoDodge(Vector3 _dir, bool _force)
	{
		// _force skips the CanAct and skill-playing checks.
		if (!_force && (!CanAct() || IsSkillPlaying))
		{
			return;
		}
		_dir.y = 0f;
		// A direction of zero dodges forward.
		if (_dir.sqrMagnitude < 0.0001f)
		{
			_dir = Trans.forward;
		}
		DodgeForwardVec = _dir.normalized;
		CancelJustGuard();
		UnsetVirtualPadMove();
		Trans.rotation = Quaternion.LookRotation(DodgeForwardVec);

		// The dodge skill is loaded and registered on first use when it is not known yet.
		if (ActorSkillManager.GetSkillIDByName(DODGE_SKILL_NAME) < 0)
		{
			GameObject prefab = null;
			// Only a prefab delivered before LoadSkillModel returns is registered here.
			AssetBundleManager.LoadSkillModel(DODGE_SKILL_NAME, (_g) => { prefab = _g; });
			if (prefab != null && prefab.GetComponent<ActorSkill>() != null)
			{
				ActorSkillManager.SetUsedSkill(DODGE_SKILL_ID, prefab);
			}
		}
		if (ActorSkillManager.GetSkillIDByName(DODGE_SKILL_NAME) >= 0 && PlaySkill(DODGE_SKILL_ID, 0, false))
		{
			return;
		}
		// 回避スキルが無ければその場で移動する
		EtcCRs.Add(StartCoroutine(DodgeMoveCR()));
	}

	IEnumerator DodgeMoveCR()
	{
		SkillInvincible(true);
		float past = 0f;
		while (past < DODGE_INVINCIBLE_TIME)
		{
			// The fallback dodge moves at twice the pad maximum speed for 0.4 s while invincible.
			MoveBy(DodgeForwardVec * FFOVirtualPad.PlayerMoveSpeedMax * 2f * Time.deltaTime);
			past += Time.deltaTime;
			yield return null;
		}
		SkillInvincible(false);
	}
	#endregion

	#region HP/MP
	/// <summary>
	/// HP を増減する（回復は正、ダメージは負）
	/// </summary>
	public void OnLifeControl(float _point, bool isPopupDamage = true, bool isDamageSync = true)
	{
		// Damage to a dead character is ignored; a heal still raises HP but does not revive, since
		// only Reborn sets it alive.
		if (!IsAlive && _point < 0f)
		{
			return;
		}
		float before = CurrentHitPoint;
		CurrentHitPoint = Mathf.Clamp(CurrentHitPoint + _point, 0f, MaxHitPoint);

		// Popups show the whole-number size of the change and are skipped when it truncates to 0.
		if (isPopupDamage && IsHUDTarget() && (int)_point != 0)
		{
			InGameHUD.ShowCharaIconPopupDamage(Trans.position, (int)Mathf.Abs(_point), false, HUDPopupDamage.PopupMode.Player);
		}
		// Only the owner broadcasts its HP.
		if (isDamageSync && FFOPhotonClient.IsOnlinePlaying && PView.isMine)
		{
			PView.RPC("SyncHitPointRPC", PhotonTargets.Others, CurrentHitPoint);
		}
		if (before != CurrentHitPoint)
		{
			UpdateHUDGauge();
		}
		CheckDeath();
	}

	/// <summary>
	/// MP を増減する
	/// </summary>
	public void OnMagicControl(float _point, bool _isEffect, bool isPopupDamage = false, bool isDamageSync = true)
	{
		CurrentMagicPoint = Mathf.Clamp(CurrentMagicPoint + _point, 0f, MaxMagicPoint);
		if (_isEffect && _point > 0f)
		{
			ActorEffectManager.SpawnEffect(Trans.position, Trans.rotation, "eff_mp_heal");
		}
		if (isPopupDamage && IsHUDTarget() && (int)_point != 0)
		{
			InGameHUD.ShowCharaIconPopupDamage(Trans.position, (int)Mathf.Abs(_point), false, HUDPopupDamage.PopupMode.Player_Magic);
		}
		if (isDamageSync && FFOPhotonClient.IsOnlinePlaying && PView.isMine)
		{
			PView.RPC("SyncMagicPointRPC", PhotonTargets.Others, CurrentMagicPoint);
		}
		UpdateHUDGauge();
	}

	[PunRPC]
	public void SyncHitPointRPC(float _hp)
	{
		// Received values are clamped and can trigger death on the receiving client.
		CurrentHitPoint = Mathf.Clamp(_hp, 0f, MaxHitPoint);
		CheckDeath();
	}

	[PunRPC]
	public void SyncMagicPointRPC(float _mp)
	{
		CurrentMagicPoint = Mathf.Clamp(_mp, 0f, MaxMagicPoint);
	}

	public void DirectHPControl(float _point, bool _isSyncHP = true, bool _isDirectHP = false, bool _isSync = false)
	{
		// On copies owned by another client, changes are dropped unless _isSync is true.
		if (!_isSync && FFOPhotonClient.IsOnlinePlaying && !PView.isMine)
		{
			return;
		}
		// With _isDirectHP the value is a target: HP 80 set to 50 becomes a change of -30.
		float point = _isDirectHP ? _point - CurrentHitPoint : _point;
		OnLifeControl(point, _isSyncHP, true);
	}

	public void DirectMPControl(float _point, bool _isDirectMP = false, bool _isSync = false)
	{
		if (!_isSync && FFOPhotonClient.IsOnlinePlaying && !PView.isMine)
		{
			return;
		}
		float point = _isDirectMP ? _point - CurrentMagicPoint : _point;
		OnMagicControl(point, false, false, true);
	}

	/// <summary>
	/// 自分の操作パーティで、HUD に表示するキャラか
	/// </summary>
	/// <summary>
	/// ガードゲージの表示（HUD の対象のときだけ）
	/// </summary>
	void UpdateGuardGauge()
	{
		if (!IsHUDTarget() || HUDGuardBreakGauge.Instance == null)
		{
			return;
		}
		HUDGuardBreakGauge.Instance.IsSetStatus = true;
		float max = PlayerStatus.ActorStates.MaxGuardBreak;
		// The gauge gets the remaining fraction, or 0 when there is no maximum.
		HUDGuardBreakGauge.GuardBreakGaugeUpdate(max > 0f ? CurrentGuardPoint / max : 0f, Trans);
	}

	bool IsHUDTarget()
	{
		// Only the local player's own non-ally characters drive the HUD, and only after the HUD is
		// ready.
		return PlayerCtrler != null && PlayerCtrler == ActorManager.MyPlayerController && !ThisAlly && InGameHUD.IsInitialized;
	}

	void UpdateHUDGauge()
	{
		if (IsHUDTarget())
		{
			ActorManager.HUDPlayerGaugeUpdate();
		}
	}
	#endregion

	#region 被ダメージ
	/// <summary>
	/// スキルが当たった。ダメージを計算して受ける（受けなかったら false）
	/// </summary>
	public bool OnDamaged(SkillState _skill)
	{
		if (!IsAlive || !isInitialized)
		{
			return false;
		}
		// 味方の攻撃は受けない
		SkillDefine.TargetLayerKind layer = _skill.actSkill.PlaySkillDef.TargetLayer;
		// A negative fixed power marks a heal.
		bool isHeal = _skill.actSkill.PlaySkillState.SkillStateData.FixSkillPower < 0f;
		// Damage from a player's skill is refused unless the skill targets all layers or players;
		// heals always pass.
		if (_skill.UsedCharActor != null && _skill.UsedCharActor.IsPlayer && !isHeal
			&& layer != SkillDefine.TargetLayerKind.ALL_LAYER && layer != SkillDefine.TargetLayerKind.PLAYER)
		{
			return false;
		}

		// 回復
		if (isHeal)
		{
			// The heal amount is the negated power, applied before the invincibility check, so
			// heals land through it.
			OnLifeControl(-_skill.actSkill.PlaySkillState.SkillStateData.FixSkillPower, true, true);
			return true;
		}

		if (GetInvincible())
		{
			return false;
		}

		bool crit = false;
		float damage = PlayerFixDamage(_skill.actSkill, ref crit);

		// ジャストガード・ガード
		if (IsGuard && !IsGuardBreak)
		{
			// A hit within the just-guard window after guard start is fully negated; the window is
			// the skill's own timing, or 0.2 s.
			float justTime = _skill.actSkill.PlaySkillDef.JustGuardTiming > 0f ? _skill.actSkill.PlaySkillDef.JustGuardTiming : JUST_GUARD_TIME;
			if (Time.time - GuardStartTime <= justTime)
			{
				ActorEffectManager.SpawnEffect(Trans.position, Trans.rotation, "eff_just_guard");
				return true;
			}
			// The gauge pays the hit's share of the maximum HP in percent (less the passive's
			// reduction); a break attack empties it at once.
			float guard = damage * 100f / Mathf.Max(1f, MaxHitPoint) * (1f - PlayerPassiveAbiritySave.GuardgaugeReductionAbirity() / 100f);
			if (_skill.actSkill.PlaySkillDef.SkillGuardBreakCheck())
			{
				guard = CurrentGuardPoint;
			}
			// With max HP 1000, damage 100 and reduction 20, the gauge loses 100×100/1000×0.8 = 8.
			CurrentGuardPoint -= guard;
			// Guarded damage is halved, even on the hit that breaks the guard.
			damage *= GUARD_DAMAGE_MAGNI;
			if (CurrentGuardPoint <= 0f)
			{
				CurrentGuardPoint = 0f;
				IsGuardBreak = true;
				GuardBreakTime = Time.time;
				IsGuard = false;
				AnimationPlay("IsGuardBreak", true, true);
			}
			UpdateGuardGauge();
		}

		// A blow power of -1 marks a forced blow-off, 0 means no reaction, and otherwise the
		// damage is the reaction power.
		float blow = 0f;
		if (_skill.actSkill.PlaySkillDef.GetBlowFlag(_skill.actSkill))
		{
			blow = -1f;
		}
		else if (!_skill.actSkill.PlaySkillDef.NonReactionFlag(_skill.actSkill))
		{
			blow = damage;
		}

		// The attacker is given by its controller view id, or 0 when unknown.
		int attacker = _skill.UsedCharActor != null ? _skill.UsedCharActor.GetCtrPView() : 0;
		// Applied here and then on every other client, each running the damage passives itself.
		OnDamagedPlayer(attacker, blow, damage, 0f, _skill.HitContact, crit, blow < 0f);
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			PView.RPC("OnDamagedPlayer", PhotonTargets.Others, attacker, blow, damage, 0f, _skill.HitContact, crit, blow < 0f);
		}
		return true;
	}

	/// <summary>
	/// ダメージを受ける（HP、MP、のけぞり）
	/// </summary>
	[PunRPC]
	public void OnDamagedPlayer(int _attackerViewID, float _blowPower, float _damage, float _mpDamage, Vector3 _hitPos, bool _crit, bool _isBlow)
	{
		if (!IsAlive)
		{
			return;
		}
		float damage = _damage;
		// Mana wall and dispersion reduce the damage in that order before endure is checked.
		damage = PlayerPassiveAbiritySave.ManaWallAbirity(damage);
		damage = PlayerPassiveAbiritySave.DamageDispersionAbirity(damage);
		// Endure leaves exactly 1 HP: with HP 30, damage 50 becomes 29.
		if (CurrentHitPoint - damage <= 0f && PlayerPassiveAbiritySave.DeathEndureAbirity(CurrentHitPoint))
		{
			damage = CurrentHitPoint - 1f;
		}

		if (damage > 0f && IsHUDTarget())
		{
			InGameHUD.DamegeFlashActivate();
			InGameHUD.ShowCharaIconPopupDamage(Trans.position, (int)damage, _crit, HUDPopupDamage.PopupMode.Player);
		}
		// The popup was already shown above, so this change is silent and not resynced, since
		// every client applies it.
		OnLifeControl(-damage, false, false);
		if (_mpDamage != 0f)
		{
			OnMagicControl(-_mpDamage, false, false, false);
		}
		// The heal-on-damage passive triggers only for at least 1 damage.
		if (damage >= 1f)
		{
			PlayerPassiveAbiritySave.DamageHealAbirity();
		}
		if (!IsAlive)
		{
			return;
		}

		// のけぞり・吹き飛び
		if (PlayerPassiveAbiritySave.SuperArmorAbirity())
		{
			return;
		}
		// A forced blow passes -1 as its power.
		ActorDamageReaction.DAMAGE_REACTION reaction = DamageReaction.DamageReactionHp(MaxHitPoint, _isBlow ? -1f : _blowPower, false);
		switch (reaction)
		{
			case ActorDamageReaction.DAMAGE_REACTION.FALTER:
				StartReaction(DamageSmallMoveState, _hitPos, "IsDamage", false);
				break;
			case ActorDamageReaction.DAMAGE_REACTION.FALL_DOWN:
				StartReaction(DamageMoveState, _hitPos, "IsDown", true);
				break;
			case ActorDamageReaction.DAMAGE_REACTION.BLOW_OFF:
				StartReaction(DamageBigMoveState, _hitPos, "IsBlow", true);
				break;
		}
	}

	/// <summary>
	/// プレイヤーが受けるダメージ（相性、防御、最低ダメージ、クリティカル）
	/// </summary>
	float PlayerFixDamage(ActorSkill _skill, ref bool _crit)
	{
		float result = _skill.PlaySkillState.SkillStateData.FixSkillPower;
		if (_skill.PlaySkillDef.GetOffensiveType(_skill) == SkillOffensiveType.FIXED_DALMAGE)
		{
			// Fixed damage skips every defence and is truncated to a whole number.
			return (int)result;
		}
		if (PlayerPassiveAbiritySave.DamageAvoidAbirity())
		{
			return 0f;
		}
		if (result == 0f)
		{
			return 0f;
		}

		// 属性の耐性（軽減する割合）
		float regist = PlayerPassiveAbiritySave.SkillTypeAbirityIsPlayer(_skill.PlaySkillDef.GetSkillType(_skill), GetStates().ActorStates.CharDefenceType, _skill.UseChar);
		// Resistance is a percentage: power 200 with 25 becomes 150.
		result -= result * regist / 100f;

		// 防御
		ActorCharStatus up = PlayerPassiveAbiritySave.StatusUpAbirity();
		float resist = 0f;
		bool isPhysics = _skill.SkillTypeIsPhysics();
		switch (_skill.PlaySkillDef.GetOffensiveType(_skill))
		{
			case SkillOffensiveType.PHYSICS:
			case SkillOffensiveType.BREAK_PHYSICS:
				resist = PlayerPassiveAbiritySave.GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_DEF, PlayerStatus, up);
				break;
			case SkillOffensiveType.MAGIC:
			case SkillOffensiveType.BREAK_MAGIC:
				resist = PlayerPassiveAbiritySave.GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_MDEF, PlayerStatus, up);
				break;
			case SkillOffensiveType.PERSENT_DAMAGE:
				// Percent damage ignores defence: with 800 current HP and power 10 it is 80.
				result = CurrentHitPoint / 100f * _skill.PlaySkillDef.Power;
				break;
		}
		float under = PlayerPassiveAbiritySave.UnderHPAbirity(false, isPhysics);
		float over = PlayerPassiveAbiritySave.OverHPAbirity(false, isPhysics);
		// The low- and high-HP passives scale defence by a percentage.
		resist += resist * (under + over) / 100f;

		float total = result - resist;
		float minimum = result * _skill.UseChar.GetStates().ActorStates.MinimamDamageMagni;
		// Damage never drops below the attacker's minimum share: power 100, defence 120 and ratio
		// 0.1 give 10 instead of -20.
		result = minimum > total ? minimum : total;

		// クリティカル
		float critPer = _skill.UseChar.GetStates().ActorStates.CritProbability;
		// Crit chance is a whole percent and CritMagni is a percentage, so 150 adds half.
		if (UnityEngine.Random.Range(0, 100) < (int)critPer)
		{
			result += result * (_skill.UseChar.GetStates().ActorStates.CritMagni / 100f - 1f);
			_crit = true;
		}

		// A ±10 % spread is applied, then a floor of 1, then truncation.
		result += result * UnityEngine.Random.Range(-0.1f, 0.1f);
		if (result < 1f)
		{
			result = 1f;
		}
		return (int)result;
	}

	/// <summary>
	/// のけぞり・倒れ・吹き飛び（攻撃の来た方向と逆へ動く）
	/// </summary>
	void StartReaction(DamageMove _move, Vector3 _hitPos, string _motion, bool _isDown)
	{
		StopSkills();
		AnimationPlay(_motion, true, true);
		// Pushed away from the hit point; a hit at the centre pushes backward.
		Vector3 dir = Trans.position - _hitPos;
		dir.y = 0f;
		if (dir.sqrMagnitude < 0.0001f)
		{
			dir = -Trans.forward;
		}
		EtcCRs.Add(StartCoroutine(ReactionCR(_move, dir.normalized, _isDown)));
	}

	IEnumerator ReactionCR(DamageMove _move, Vector3 _dir, bool _isDown)
	{
		IsDown = _isDown;
		float past = 0f;
		// Time is at least 0.01 s to avoid dividing by zero, and the full Distance is covered over
		// that time.
		float time = Mathf.Max(_move.Time, 0.01f);
		while (past < time)
		{
			MoveBy(_dir * (_move.Distance / time) * Time.deltaTime);
			past += Time.deltaTime;
			yield return null;
		}
		if (_isDown)
		{
			// Down reactions add a 1-second stay on the ground.
			yield return new WaitForSeconds(DOWN_TIME);
		}
		IsDown = false;
		AnimationPlay("Init", true, true);
	}
	#endregion

	#region 死亡・復活
	void Death()
	{
		// Alive flag and HP are set first, so checks made during the cleanup already see the
		// character as dead.
		_IsAlive = false;
		CurrentHitPoint = 0f;
		StopSkills();
		StopEtcCR();
		UnsetVirtualPadMove();
		StopAutoMove();
		IsGuard = false;
		AnimationPlay("IsDeath", true, true);
		if (PlayerMyCollider != null)
		{
			PlayerMyCollider.enabled = false;
		}
		UpdateHUDGauge();

		// Only the owning client decides the switch or the wipeout.
		if (PlayerCtrler == null || !PView.isMine)
		{
			return;
		}
		// 操作中のキャラが倒れたら生きているキャラへ交代、全員倒れたら全滅
		if (PlayerCtrler.CurrentActivePlayer == this && !ThisAlly)
		{
			if (!PlayerCtrler.ChangePlayerToAliveOne())
			{
				PlayerCtrler.StartCoroutine(PlayerCtrler.OnWipedout(FFOPhotonClient.IsOnlinePlaying));
			}
		}
	}

	public void DebugDeath()
	{
		OnLifeControl(-CurrentHitPoint, false, true);
	}

	/// <summary>
	/// 復活（HP と MP は最大値まで）
	/// </summary>
	public void Reborn(float _hp, float _mp)
	{
		RebornNoMotion(_hp, _mp);
		AnimationPlay("Init", true, true);
	}

	public void RebornNoMotion(float _hp, float _mp)
	{
		_IsAlive = true;
		IsDown = false;
		IsSkillPlaying = false;
		IsNormalAttackPlaying = false;
		// Reborn HP is at least 1 and at most the maximum; MP is clamped from 0; the guard gauge
		// is refilled.
		CurrentHitPoint = Mathf.Clamp(_hp, 1f, MaxHitPoint);
		CurrentMagicPoint = Mathf.Clamp(_mp, 0f, MaxMagicPoint);
		CurrentGuardPoint = PlayerStatus.ActorStates.MaxGuardBreak;
		IsGuardBreak = false;
		if (PlayerMyCollider != null)
		{
			PlayerMyCollider.enabled = true;
		}
		DamageReaction.SetReactionHp(MaxHitPoint);
		UpdateHUDGauge();
	}

	public void RebornEffect()
	{
		ActorEffectManager.SpawnEffect(Trans.position, Trans.rotation, "eff_reborn");
		AudioController.Play("Action_Reborn");
	}
	#endregion

	#region 交代
	/// <summary>
	/// 前に出ていたキャラから状態を引き継ぐ
	/// </summary>
	public void ChangePlayer(ActorPlayer _before, bool _arive)
	{
		// Target and lock carry over from the outgoing character.
		TargetEnemy = _before.TargetEnemy;
		LockTarget = _before.LockTarget;
		MoveState = MoveStates.None;
		// Clearing STANDBY marks this character as on the field; the outgoing one sets it in
		// ChangeOutPlayerStateAliment.
		PlayerStateAliment &= ~(int)AbilityNames.ABILITY_NAMES.STANDBY;
		IsSkillPlaying = false;
		NextSkillID = -1;
		ComboStatus.ClearBuffer();
		// Auto camera rotation is only switched on here, never off.
		if (_before.IsAutoRotatingCamera)
		{
			IsAutoRotatingCamera = true;
		}
	}

	public void ChangeOutPlayerMotion()
	{
		AnimationPlay("IsChangeOut", true, true);
	}

	public void ChangeInPlayerMotion(bool _arive)
	{
		AnimationPlay(_arive ? "IsChangeIn" : "Init", true, true);
		ActorEffectManager.SpawnEffect(Trans.position, Trans.rotation, "eff_chara_change");
	}

	public void ChangeInPlayerNonMotion(bool _arive)
	{
		AnimationPlay("Init", true, true);
	}

	/// <summary>
	/// 控えに回る（状態を控えにして、スキルとガードをやめる）
	/// </summary>
	public void ChangeOutPlayerStateAliment()
	{
		PlayerStateAliment |= (int)AbilityNames.ABILITY_NAMES.STANDBY;
		IsGuard = false;
		UnsetVirtualPadMove();
		ComboStatus.ClearBuffer();
	}

	/// <summary>
	/// 出しているスキルと、予定していた動き（当たり判定、のけぞり、回避）を止める
	/// </summary>
	public void StopEtcCR()
	{
		foreach (Coroutine cr in EtcCRs)
		{
			if (cr != null)
			{
				StopCoroutine(cr);
			}
		}
		// The coroutine list is emptied only here.
		EtcCRs.Clear();
		foreach (Collider col in WeaponCollider)
		{
			if (col != null)
			{
				col.enabled = false;
			}
		}
		StopSkills();
		IsDown = false;
		SkillInvincible(false);
	}

	void StopSkills()
	{
		// A copy is iterated so removals during the stops cannot disturb the loop.
		foreach (int viewID in PlaySkillIDs.ToArray())
		{
			ActorSkillManager.StopSkillCR(viewID);
		}
		PlaySkillIDs.Clear();
		SetActorSkill(null);
		IsSkillPlaying = false;
		IsNormalAttackPlaying = false;
		NextSkillID = -1;
		ComboStatus.ClearBuffer();
	}
	#endregion

	#region 通信
	/// <summary>
	/// マスタークライアントが替わった（切断したプレイヤーのキャラはマスターが動かす）
	/// </summary>
	public void ChangePhotonMaster(int _photonID)
	{
		// Only auto or ally characters move to the new master.
		if (PlayerAutoMode || ThisAlly)
		{
			PView.ownerId = _photonID;
		}
	}

	/// <summary>
	/// 操作者が切断したのでマスターがオートで動かす
	/// </summary>
	public void DisconnectedPlayer(int _photonID)
	{
		PView.ownerId = _photonID;
		PlayerAutoMode = true;
	}

	public int GetCtrPView()
	{
		// Falls back to the character's own view id when it has no controller.
		return PlayerCtrler != null ? PlayerCtrler.PView.viewID : PView.viewID;
	}
	#endregion

	#region 状態異常（パッシブ）
	public ActorCharPassiveAbirity GetPassiveAbiritySave()
	{
		return PlayerPassiveAbiritySave;
	}

	public bool AddPassiveAbiritySaveCheck(int _abirityID, float _magni)
	{
		StatusAilmentDB.Data data = DataSocket.Instance.GetStatusAilmentSkillData(_abirityID);
		return data != null && AddPassiveAbiritySaveCheck(data.skill_label, _magni);
	}

	/// <summary>
	/// 状態異常が付くか（耐性で確率が下がる）
	/// </summary>
	public bool AddPassiveAbiritySaveCheck(string _abirityID, float _magni)
	{
		if (string.IsNullOrEmpty(_abirityID) || !IsAlive)
		{
			return false;
		}
		float resist = PlayerPassiveAbiritySave.ResistAbnormalStateCalc(_abirityID, PlayerStatus);
		// Resistance lowers the chance: 50 with 40 resist gives 30, and a roll of 0–99 below that
		// applies it.
		float patt = _magni - (_magni * resist / 100.0f);
		return UnityEngine.Random.Range(0, 100) < patt;
	}

	public void AddPassiveAbiritySave(SkillBase.AddPassiveAbirityState _pa, IActor _target, float _activateEffScale, float _hitEffScale)
	{
		if (_target == null)
		{
			return;
		}
		AddPassiveAbiritySave(_pa.AddPaName, _pa.AddPaLifeTime, _pa.AddPaKeepEffect, _target, _pa.AddEffectParentNum, _pa.AddPaKeepOffset, _activateEffScale,
			_pa.AddPaActivateEffect, _pa.AddEffectParentNum, _pa.AddPaActivateOffset, _hitEffScale, _pa.PaActivateSE, _pa.PaLoopSE,
			_pa.AddPaGeneral1, _pa.AddPaGeneral2, _pa.AddPaGeneral3, _pa.AddPaGeneral4, _pa.AddPaGeneral5, _pa.AddPaGeneral6, _pa.AddPaGeneral7, _pa.AddPaGeneral8);
	}

	/// <summary>
	/// 状態異常（パッシブ）を付ける。_isLocal はこの端末だけ（全端末で同じ処理をする装備・職業のパッシブ）
	/// </summary>
	public void AddPassiveAbiritySave(string _abirityID, float _endTime, string _effectName, IActor _target, int _parentNum,
		Vector3 _offset, float _scale, string _effectHitName, int _parentHitNum, Vector3 _hitOffset, float _hitScale, string _activeSe, string _LoopSe,
		float _gene1 = 0.0f, float _gene2 = 0.0f, float _gene3 = 0.0f, float _gene4 = 0.0f, float _gene5 = 0.0f, float _gene6 = 0.0f, float _gene7 = 0.0f, float _gene8 = 0.0f, bool _isLocal = false)
	{
		if (string.IsNullOrEmpty(_abirityID))
		{
			return;
		}
		// With no target, or a target that is not a player, the ailment goes on this character.
		ActorPlayer target = _target != null ? _target.GetActorPlayer : null;
		if (target == null)
		{
			target = this;
		}

		if (!string.IsNullOrEmpty(_effectHitName) && !target.PlayerPassiveAbiritySave.PassiveAbirityByAdnormalityCheck(_abirityID))
		{
			int effID = ActorEffectManager.GetEffectIDisName(_effectHitName);
			if (effID != -1)
			{
				ActorEffectManager.SpawnEffect(_hitOffset, Quaternion.identity, _hitScale, effID, 1.0f, target, _parentHitNum, true, -1);
			}
		}
		if (!string.IsNullOrEmpty(_activeSe))
		{
			AudioController.Play(_activeSe);
		}

		// Applied here first; the others get a buffered RPC, so members joining later receive it
		// too.
		target.AddPassiveAbiritySaveRPC(_abirityID, _endTime, _effectName, _parentNum, _offset, _scale, _LoopSe, _gene1, _gene2, _gene3, _gene4, _gene5, _gene6, _gene7, _gene8);
		if (!_isLocal && FFOPhotonClient.IsOnlinePlaying)
		{
			target.PView.RPC("AddPassiveAbiritySaveRPC", PhotonTargets.OthersBuffered,
				new object[] { _abirityID, _endTime, _effectName, _parentNum, _offset, _scale, _LoopSe, _gene1, _gene2, _gene3, _gene4, _gene5, _gene6, _gene7, _gene8 });
		}
	}

	[PunRPC]
	public void AddPassiveAbiritySaveRPC(string _abirityID, float _endTime, string _effectName, int _parentNum, Vector3 _offset, float _scale, string _LoopSe,
		float _gene1, float _gene2, float _gene3, float _gene4, float _gene5, float _gene6, float _gene7, float _gene8)
	{
		StatusAilmentDB.Data data = DataSocket.Instance.GetStatusAilmentSkillData(_abirityID);
		// Unknown labels and dead characters are ignored.
		if (data == null || !IsAlive)
		{
			return;
		}
		PlayerPassiveAbiritySave.AddPassiveAbility(data, _endTime, _effectName, this, _parentNum, _offset, _scale, _LoopSe, _gene1, _gene2, _gene3, _gene4, _gene5, _gene6, _gene7, _gene8);
	}

	public void ReleasePassiveAbirity(string _abirityID)
	{
		if (string.IsNullOrEmpty(_abirityID))
		{
			return;
		}
		// The label is turned into its numeric id, which is what the RPC sends.
		int id = DataSocket.Instance.GetStatusAilmentSkillIDByLabel(_abirityID);
		if (id == -1)
		{
			return;
		}
		ReleasePassiveAbirityRPC(id);
		if (FFOPhotonClient.IsOnlinePlaying)
		{
			PView.RPC("ReleasePassiveAbirityRPC", PhotonTargets.OthersBuffered, new object[] { id });
		}
	}

	[PunRPC]
	public void ReleasePassiveAbirityRPC(int _abirityID)
	{
		PlayerPassiveAbiritySave.EndPassiveAbility(_abirityID);
	}

	/// <summary>
	/// 状態異常の種類をビットで持つ（SLOW から順に）
	/// </summary>
	void UpdateStateAliment()
	{
		// STANDBY is kept, while every ailment bit is rebuilt from scratch each frame.
		int standby = PlayerStateAliment & (int)AbilityNames.ABILITY_NAMES.STANDBY;
		int state = 0;
		foreach (ActorCharPassiveAbirity.CharAbirityData data in PlayerPassiveAbiritySave.PassiveAbirityList)
		{
			if (!data.IsPaActiveFlag || data.GetPattern != (int)ActorCharPassiveAbirity.PassiveAbirityCategory.ADNORMALITY)
			{
				continue;
			}
			// The bit is pattern minus SLOW, kept only for bits 0–11, so SLOW+3 sets value 8;
			// offsets 4, 5 and 6 set CANT_ATTACK, CANT_DEFFECE and CANT_CHANGE_CHAR.
			int kind = data.GetGeneral(1) - (int)ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SLOW;
			if (kind >= 0 && kind < 12)
			{
				state |= 1 << kind;
			}
		}
		PlayerStateAliment = standby | state;
	}

	public void SetCharSwoonState(bool _on)
	{
		IsSwoon = _on;
		// Swoon is set as a bool parameter rather than played directly.
		AnimationPlay("IsSwoon", _on, false);
		if (_on)
		{
			StopSkills();
			UnsetVirtualPadMove();
		}
	}
	#endregion

	#region アニメーション
	/// <summary>
	/// モーション再生。_directPlay ならそのモーションを再生、そうでなければフラグを設定
	/// </summary>
	public void AnimationPlay(string _motionName, bool _flag = false, bool _directPlay = true)
	{
		if (Anim == null || string.IsNullOrEmpty(_motionName))
		{
			return;
		}
		if (_directPlay)
		{
			Anim.Play(_motionName);
		}
		else
		{
			Anim.SetBool(_motionName, _flag);
		}
	}

	public Animator GetMyAnimator()
	{
		return Anim;
	}

	public void SetAnimationSpeed(float ratio, bool reserved = false)
	{
		// Speed 0 freezes the character: CanAct, pad movement and auto movement all need a speed
		// above 0.
		AnimationSpeed = ratio;
		if (Anim != null)
		{
			Anim.speed = ratio;
		}
	}

	public float GetAnimationSpeed()
	{
		return AnimationSpeed;
	}

	public void RevertAnimationSpeed(bool reserved = false)
	{
		SetAnimationSpeed(1f, reserved);
	}

	public void SetInvinsibleSpeed(float _magni)
	{
		InvinsibleSpeed = _magni;
	}

	public float GetInvinsibleSpeed()
	{
		return InvinsibleSpeed;
	}
	#endregion

	#region IActor
	public ActorPlayer GetActorPlayer { get { return this; } }
	public ActorEnemy GetActorEnemy { get { return null; } }
	public ActorEnemyBase GetActorEnemyBase { get { return null; } }
	public ActorEnemyParts GetActorEnemyParts { get { return null; } }

	public Transform GetTrans()
	{
		return Trans;
	}

	public Transform GetTrans(int _num)
	{
		// Effect-point numbers out of range fall back to the root.
		if (_num >= 0 && _num < EffectParentTrans.Count)
		{
			return EffectParentTrans[_num];
		}
		return Trans;
	}

	public ActorCharStatus GetStates()
	{
		return PlayerStatus;
	}

	public Rigidbody GetRigidbody()
	{
		return GetComponent<Rigidbody>();
	}

	public float GetRigidbodyMass()
	{
		Rigidbody body = GetRigidbody();
		return body != null ? body.mass : 0f;
	}
	#endregion
}
