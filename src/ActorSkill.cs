/*
 * Runs one spawned skill instance by passing each Unity callback to its SkillDefine, along with
 * the SkillState that definition created. Start begins the skill unless it came from the pool; for
 * pooled instances, the pool calls StartSkill itself each time it takes the instance out. Update,
 * FixedUpdate, trigger hits and weapon hits reach the definition only after the start and while a
 * state exists. StopSkill halts the skill for return to the pool, and OnDestroy takes it out of
 * ActorSkillManager's list.
 */
using UnityEngine;

/// <summary>
/// ゲーム中に生成されたスキルの実体。スキル定義（SkillDefine）を持ち、
/// 生成されると処理を開始し、当たり判定をスキル定義へ渡す
/// </summary>
public class ActorSkill : Photon.MonoBehaviour
{
	[SerializeField]
	private SkillDefine _PlaySkillDef = null;		//!< スキルの定義
	public SkillDefine PlaySkillDef
	{
		get { return _PlaySkillDef; }
		set { _PlaySkillDef = value; }
	}

	/// <summary>
	/// 実行中のステート（生成時に InitSkill で作る）
	/// </summary>
	public SkillState PlaySkillState { get; set; }

	public IActor UseChar { get; set; }			// 使用者
	public IActor TargetChar { get; set; }		// 対象
	public int SkillID { get; set; }			// スキルID
	public int ViewID { get; set; }				// 生成ID
	public int SkillIndex { get; set; }			// スキルボタン番号（リキャスト用）
	public bool IsLocal { get; set; }			// 自分で生成したスキルか
	public bool IsCreateChild { get; set; }		// 他のスキルから生成されたスキルか
	public bool IsChildSkill { get; set; }		// 子スキルか（無敵を操作しない）
	public bool IsPoolSkill { get; set; }		// プールから取り出したスキルか

	// 開始済み
	bool isStarted = false;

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

	Collider __Col;
	public Collider Col
	{
		get
		{
			// The collider is cached on first use; Unity's null test makes a destroyed or missing
			// collider get looked up again on the next access.
			if (__Col == null)
			{
				__Col = GetComponent<Collider>();
			}
			return __Col;
		}
	}

	/// <summary>
	/// プールスキルの当たり判定
	/// </summary>
	public CapsuleCollider SetCapsuleCollier
	{
		get { return GetComponent<CapsuleCollider>(); }
	}

	void Start()
	{
		if (IsPoolSkill)
		{
			return;
		}
		StartSkill();
	}

	/// <summary>
	/// スキルの処理を開始する（プールスキルは取り出す度に呼ぶ）
	/// </summary>
	public void StartSkill()
	{
		if (!IsPoolSkill)
		{
			// Pool instances keep the state they already hold, so PlaySkillState must be set
			// before StartSkill runs for them.
			PlaySkillState = PlaySkillDef.InitSkill(this);
		}
		isStarted = true;
		StartCoroutine(PlaySkillDef.StartSkill(PlaySkillState));
	}

	void Update()
	{
		if (!isStarted || PlaySkillState == null)
		{
			return;
		}
		PlaySkillDef.UpdateSkill(PlaySkillState);
	}

	void FixedUpdate()
	{
		if (!isStarted || PlaySkillState == null)
		{
			return;
		}
		PlaySkillDef.FixedUpdateSkill(PlaySkillState);
	}

	void OnTriggerEnter(Collider _other)
	{
		// ActorSkillManager.DestroySkill sets SkillDestroyFlag, so hits stop reaching the
		// definition as soon as destruction is requested, even while a delayed Destroy is pending.
		if (!isStarted || PlaySkillState == null || PlaySkillState.SkillDestroyFlag)
		{
			return;
		}
		PlaySkillDef.HitSkill(PlaySkillState, _other, Col);
	}

	/// <summary>
	/// 武器（SendMessageWeapon）の当たり判定から呼ばれる
	/// </summary>
	public void HitWeapon(Collider _other, Collider _weaponCol)
	{
		if (!isStarted || PlaySkillState == null || PlaySkillState.SkillDestroyFlag)
		{
			return;
		}
		PlaySkillDef.HitSkill(PlaySkillState, _other, _weaponCol);
	}

	/// <summary>
	/// 物理攻撃か
	/// </summary>
	public bool SkillTypeIsPhysics()
	{
		SkillOffensiveType type = PlaySkillDef.GetOffensiveType(this);
		return type == SkillOffensiveType.PHYSICS || type == SkillOffensiveType.BREAK_PHYSICS;
	}

	/// <summary>
	/// プールに戻す時に処理を止める
	/// </summary>
	public void StopSkill()
	{
		// Clearing isStarted first makes Update, FixedUpdate and hits return at once, before the
		// coroutines end.
		isStarted = false;
		StopAllCoroutines();
	}

	void OnDestroy()
	{
		ActorSkillManager.RemoveSkill(this);
	}
}
