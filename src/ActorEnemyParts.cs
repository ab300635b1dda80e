/*
 * Models one damageable part of a larger enemy: it keeps its own hit and armour points but relies
 * on a parent ActorEnemy for damage rules, registration and death. Init copies the parent's
 * defenses and arms the part. Init with a body controller registers the part as a child, taking
 * its child ID and view ID from the parent. Each frame after Init, the part fades its damage
 * flash, and it goes dead with its collider off once the parent is no longer alive.
 */
using UnityEngine;

public class ActorEnemyParts : ActorEnemyBase
{
	public enum PartsTypes
	{
		/// <summary>
		/// パーツを破壊すると死亡.
		/// 本体と死亡タイミングは同じだが、死体はパーツだけは残る.
		/// </summary>
		BREAK_DEATH,
		/// <summary>
		/// パーツ破壊を許容するが、破壊してしばらく経つとパーツが復活する.
		/// </summary>
		BREAK_REBORN,
		/// <summary>
		/// パーツ別のダメージは処理するが.
		/// パーツを破壊しても特殊な処理は発生しない.
		/// </summary>
		DAMAGE_ONLY,
		NORMAL
	}

	/// <summary>
	/// ダメージ時のフラッシュにかかる時間.
	/// </summary>
	private const float FlashTime = 0.2f;

	public PartsTypes PartsType;
	private ActorEnemyBodyController _ActerEnemyBodyController;
	public ActorEnemyBodyController BodyController
	{
		get { return _ActerEnemyBodyController; }
		set { _ActerEnemyBodyController = value; }
	}

	[SerializeField]
	private ActorEnemy _ParentEnemy;
	public ActorEnemy ParentEnemy
	{
		get { return _ParentEnemy; }
		set { _ParentEnemy = value; }
	}

	private bool isInitialized = false;
	[SerializeField]
	private EnemyPartsState _PartsState;
	public EnemyPartsState PartsState
	{
		get { return _PartsState; }
		set { _PartsState = value; }
	}

	[SerializeField]
	private float _CurrentHitPoint = 0.0f;
	[SerializeField]
	private float _CurrentArmorPoint = 0.0f;

	public bool IsDamaged { get; private set; }
	public float CurrentHitPoint
	{
		get { return _CurrentHitPoint; }
		set { _CurrentHitPoint = value;}
	}
	public float CurrentArmorPoint
	{
		get { return _CurrentArmorPoint; }
		set { _CurrentArmorPoint = value; }
	}

	public int IndexID { get; set; }
	public float MaxHp { get; set; }
	public float MaxArmourPoint { get; set; }

	public void SetChildHitPoint(float _hp)
	{
		CurrentHitPoint = _hp;
	}
	public void InitChildHitPoint() {
		CurrentHitPoint = MaxHp;
	}

	public void SetChildArmorPoint(float _ap)
	{
		CurrentArmorPoint = _ap;
	}

	public void Init()
	{
		isInitialized = false;

		EnemyType = ActorEnemyBase.EnemyTypeProperty.Parts;

		// A zero MaxHp falls back to 300 with an error log, so the part can still take damage.
		if (MaxHp == 0.0f)
		{
			Debug.LogError("部位のHpがLocalMasterにありません。代用で300入れます");
			MaxHp = 300.0f;
		}

		CurrentHitPoint = MaxHp;
		CurrentArmorPoint = MaxArmourPoint;

		//親に合わせてパーツの防御力を設定する
		DynaParam.Def = ParentEnemy.DynaParam.Def;
		DynaParam.MDef = ParentEnemy.DynaParam.MDef;

		IsAlive = true;
		IsDamaged = false;
		Col.enabled = true;

		// Set last, so Update stays idle until every field above is ready.
		isInitialized = true;
	}

	private void Update()
	{
		if (isInitialized == false)
		{
			return;
		}

        UpdateDamageFlash();

		if (ParentEnemy != null && ParentEnemy.IsAlive == false)
		{
			IsAlive = false;
			Col.enabled = false;
		}
	}

	public void Init(ActorEnemyBodyController bodyController, int index)
	{
		BodyController = bodyController;
		this.IndexID = index;
		RegistChild();
		Col.enabled = true;
	}

	public void RegistChild()
	{
		// The parent hands out the child ID, and sharing the parent's ViewID makes the part report
		// the same network view as its owner.
		MyChildID = ParentEnemy.RegistChild(this);
		ViewID = ParentEnemy.ViewID;
	}

	public override ActorEnemyBase GetChildBase(byte _childIndex)
	{
		ActorEnemyBase result;
		result = ParentEnemy.GetChildBase(_childIndex);
		return (result);
	}

	public bool OnDamaged(SkillState _skill)
	{
		// The parent decides whether the hit counts. When it does, a part not flagged IsDamaged
		// flashes itself, and a flagged part flashes the parent instead.
		if (!ParentEnemy.DamagedParts(_skill, this))
		{
			return false;
		}

		if( !IsDamaged )
		{
			PartsDamageFlash();
		}
		else
		{
			ParentEnemy.DamageFlash();
		}

		return true;
	}

	private void UpdateDamageFlash()
	{
        // FlashElapsed rests at 1.0, so nothing runs until PartsDamageFlash sets it to 0. The fade
        // fraction is elapsed / 0.2, clamped to 0..1: after 0.1 s it is 0.5, and from 0.2 s it
        // stays at 1. The end value keeps being written until updates stop past 0.4 s.
        if (FlashElapsed > 0.4f) { return; }

        FlashElapsed += Time.deltaTime;

        float f = NORVIRIX.Fade.Lerp( 1.0f, 0.0f, Mathf.Clamp( FlashElapsed / FlashTime, 0.0f, 1.0f ), NORVIRIX.Easing.QuadOut);

		SetFlashColorToMaterial( f );
	}

	UnityEngine.Renderer ONPartsRenderer;
	UnityEngine.Renderer OFFPartsRenderer;

	private void SetFlashColorToMaterial( float _flash)
	{
		// The ON renderer is looked up once by child ID from the parent's body controller and then
		// cached.
		if( ONPartsRenderer == null && ParentEnemy.BodyController.GetBodyPartsByChildID( MyChildID ).ONParts != null ) {
			ONPartsRenderer = ParentEnemy.BodyController.GetBodyPartsByChildID( MyChildID ).ONParts;
		}

		if( ONPartsRenderer != null ) {
			// Renderer.material gives this renderer its own material instance, so only this part's
			// _FlashColor alpha changes.
			Material m = ONPartsRenderer.material;
			Color c = m.GetColor("_FlashColor");
			c.a = _flash;
			m.SetColor("_FlashColor", c);
			ONPartsRenderer.material = m;
		}
	}

	private float FlashElapsed = 1.0f;
	private void PartsDamageFlash()
	{
        FlashElapsed = 0.0f;
	}

	/// <summary>
	/// 本体クラスのTargetedを呼んでもらうために親子制度を記憶する.
	/// </summary>
	/// <param name="_isTarget"></param>
	public override void OnTargeted( bool _isTarget ) {
		ParentEnemy.OnTargeted(_isTarget);
	}

	public void CheckArmorParts(Vector3 _AttackPosition, float _AttackBlowPower)
	{
		//何もしない
	}

	public void CheckDeathParts()
	{
		// Notifies the parent only when HP is at or below zero and the part still counts as alive;
		// this method does not change IsAlive itself.
		if( CurrentHitPoint > 0 )
		{
			return;
		}

		if( IsAlive == false )
		{
			return;
		}

		ParentEnemy.OnDeadBodyParts(MyChildID);
	}
}
