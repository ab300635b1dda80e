/*
 * Holds the shared state and IActor behaviour of an enemy unit, used both by whole enemies and by
 * ActorEnemyParts. Component lookups and the status, passive-ability and damage-reaction objects
 * are fetched or created on first access and then reused. Serialized fields carry each unit's
 * setup, such as base type, size, static physics values and bullet settings, while DynamicParam
 * holds values that change during play. A status ailment is first rolled in
 * AddPassiveAbiritySaveCheck, then stored through AddPassiveAbiritySave, which applies it locally
 * and, when online, repeats it on other clients through a buffered Photon RPC. Many IActor members
 * return fixed values so enemies can sit behind the same interface as players.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorEnemyBase : Photon.MonoBehaviour, IActor {
	//--------------------------------------------------------------------
	public enum UnitBaseType {
		BOSS,  	// ボス.
		SMALL_BOSS,	// 小ボス.
		ZAKO,	// 雑魚.
		BOSSPARTS,    // ボスパーツ.
	};
	
	public enum UnitSizeType : byte {
		LARGE,
		MIDDLE,
		SMALL,
	};
	
	public enum EnemyTypeProperty {
		Normal,
		Parts,
		Treasure,
		Break_obj,
	}
	
	//--------------------------------------------------------------------
	// キャッシュ項目.
	private Transform	__Trans;
	/// <summary>
	/// The cache is filled on the first read where transform is non-null, so later reads skip the
	/// component lookup.
	/// </summary>
	public  Transform	Trans
	{
		get
		{
			if( __Trans == null && transform != null ) {
				__Trans = transform;
			}
			return __Trans;
		}
	}
	
	private GameObject	__GObj;
	/// <summary>
	/// Looks up gameObject once and returns the stored reference after that.
	/// </summary>
	public	GameObject	GObj {
		get {
			if( __GObj == null ) {
				__GObj = gameObject;
			}
			return __GObj; 
		}
	} // キャッシュ化した GameObject.

	[SerializeField]
	private NavMeshAgent _NmAgent=null;
	public  NavMeshAgent NmAgent {	// 自身の NavAgent.
		get { return _NmAgent; }
		set { _NmAgent = value; }
	}

	//
	// キャラクター同士が重ならないように、お互いに押し合う機能.
	//
	public	bool	IsInbox				   { get; set; }	// 壁に挟まる.

	// Collider関係.
	[SerializeField]public Collider				Col				{
		// When no collider was assigned, the first Collider found by GetComponent is used; a value
		// set through the setter replaces it for all later reads.
		get {
			if( _Col == null ) {
				_Col = GetComponent<Collider>();
			}
			return			_Col;
		}
		set { _Col = value; }
	}
	
	Collider			_Col;

	[SerializeField]float							_ColliderRad			= 0.0f;
	public  float									ColliderRad { get { return _ColliderRad;  } set { _ColliderRad = value;	}		}

	// 武器Collider.
	[SerializeField]List<Collider>					_WeaponColliders		= null;
	public  List<Collider>							WeaponColliders {
		get { return _WeaponColliders; }
		set { _WeaponColliders = value; }
	}

	Transform[] _EffectParentTrans;
	public Transform[] EffectParentTrans {
		get {
			return _EffectParentTrans;
		}
	}

/// <summary>
/// 攻撃に反応(武器Colliderから拾う).
/// </summary>
/// <returns></returns>
	[SerializeField]List<SendMessageWeapon>			_WeaponColMessages		= null;
	public  List<SendMessageWeapon>					WeaponColMessages {  
		get { return _WeaponColMessages; }
		set { _WeaponColMessages = value; }
	}

	Rigidbody __Rbody;
	/// <summary>
	/// The lookup goes through Trans. While no Rigidbody exists the cache stays null, so each read
	/// searches again, and GetRigidbodyMass relies on that null result.
	/// </summary>
	public Rigidbody Rbody {
		get {
			if (__Rbody == null) {
				__Rbody = Trans.GetComponent<Rigidbody>();
			}
			return __Rbody;
		}
	}
					
	// 個体パラメータ(ゲーム中に変動).
	[System.Serializable] public class DynamicParam {
		private UserType   _Type;          // タイプ.
		private UserRace   _Race;          // 種族.

		public List< AIMasterData.CardBREAKOFF > CardBREAKOFFList = null;	// 改造が可能なカードのリスト.

		/// <summary>
		/// Unlike StaticParamData, these values change in play; ActorEnemyParts copies Def and MDef
		/// from its parent's instance when it initializes.
		/// </summary>
		public float	MaxHitPoint		{ get; set;}		// 最大HP.
		public float	MaxArmourPoint	{ get; set;}		// 最大アーマー値.
		
		public float	Str				{ get; set;}		// 物理攻撃力.
		public float	MStr			{ get; set;}		// 魔法攻撃力.

		public float	Def				{ get; set;}		// 物理防御力.
		public float	MDef			{ get; set;}		// 魔法防御力.
		
		public float	Luck			{ get; set;}		// ラック.
		public float	Critical		{ get; set;}		// クリフィルレーション.

		public  UserType   Type {								// タイプ.
			get { return _Type; }
			set { _Type = value; }
		}
		public  UserRace   Race {								// 種族.
			get { return _Race; }
			set { _Race = value; }
		}

		// ステータス変動系.
		public float	AlterSTRState	{ get; set;}		// 状態異常補正[拮抗].
		public float	AlterSTRBase	{ get; set;}		// 種族等補正.

		public float	AlterSpeed		{ get; set;}		// 速度補正値.
		public float	AlterTimeRate	{ get; set;}			//秒数補正値.

		public float	TmpAlterSpeed	{ get; set;}		// 一時変更速度
	};

	/// <summary>
	/// Each actor starts with its own instance. The setter swaps the whole object, so a reference
	/// taken earlier from DynaParam no longer tracks this actor afterwards.
	/// </summary>
	DynamicParam _DynaParam = new DynamicParam();
	public DynamicParam DynaParam {
		get { return _DynaParam; }
		set { _DynaParam = value; }
	}
	public	float pastTime { get; set; }
	public	float tmpShotTime { get; set; }
	public	float tmpStartTime { get; set; }

	// 固有データ(ゲーム中に不変).
	[System.Serializable] public class StaticParamData {
		public int  ArchID;

		public float  RigidBodyMass;
		public float  RigidBodyAngularDrag; //回転減衰
		public float  RigidBodyDrag;		//移動減衰

		[SerializeField] float _UnitScale;
		public float	UnitScale {
			get { return _UnitScale; }
			set { _UnitScale = value; }
		}

		[SerializeField] float				_BlowResist;
		public  float						BlowResist {
			get { return _BlowResist; }
			set { _BlowResist = value; }
		}

		/// <summary>
		/// Defaults to 1.5 and has no setter, so only serialized data can change it.
		/// </summary>
		[SerializeField] float				_DeathTime = 1.5f;
		public  float						DeathTime { get { return _DeathTime; } }
	};
	[SerializeField] UnitBaseType		_UnitBase;	// 各ユニットタイプ.
	public UnitBaseType UnitBase {
		get { return _UnitBase; }
		set { _UnitBase = value; }
	}
	[SerializeField] UnitSizeType		_UnitSize;	// ユニットサイズ.
	public UnitSizeType UnitSize {
		get { return _UnitSize; }
		set { _UnitSize = value; }
	}
	[SerializeField] StaticParamData	_StaticParam = new StaticParamData();// 静的パラメータ.
	public StaticParamData StaticParam {
		get { return _StaticParam; }
		set { _StaticParam = value; }
	}
	
	// バレットデータ.
	[System.Serializable] public class BulletParam{
		public AttackController.BulletType  BulletType;
		public float						Speed;
		public Vector3						TargetPoint; //飛ばしたいオブジェクトが向かう座標
		public float						StartHeight; //オブジェクトの打ち出す高さ

		public float						VHSpeedRate;
		public float						gravity;
		public float						following;
		public float						Randomizer;
		public float						setV;

	};

	/// <summary>
	/// カスタムバレットパラメータ
	/// </summary>
	[SerializeField]
	BulletParam _BulletParam = new BulletParam();
	/// <summary>
	/// バレットパラメータ.
	/// </summary>
	/// <value>The bullet.</value>
	public  BulletParam Bullet {
		get { return _BulletParam; }
		set { _BulletParam = value; }
	}

	/// <summary>
	/// Reads and writes go straight through to StaticParam, so assigning a new StaticParam also
	/// changes what UnitScale reports.
	/// </summary>
	public float					UnitScale	  {
		get { return StaticParam.UnitScale; }
		set { StaticParam.UnitScale = value; }
	}

	// 行動.
	[SerializeField] EnemyTypeProperty _EnemyType;
	/// <summary>
	/// ActorEnemyParts.Init sets this to Parts.
	/// </summary>
	public EnemyTypeProperty EnemyType {
		get { return _EnemyType; }
		set { _EnemyType = value; }
	}

	/// <summary>
	/// Twenty slots used by SetEtcCR; a slot counts as free only while it holds a negative value.
	/// </summary>
	protected	int[] PlaySkillSave = new int[20];	  // 使用Skill.

	
	[SerializeField] byte _MyChildID;
	public byte MyChildID {
		get {
			return _MyChildID;
		}
		set {
			_MyChildID = value;
		}
	}

	/// <summary>
	/// The base returns null, so no child is found unless a subclass overrides this;
	/// ActorEnemyParts forwards the lookup to its parent.
	/// </summary>
	public virtual ActorEnemyBase GetChildBase(byte _childIndex) {
		return null;
	}


	[SerializeField] int _ViewID;
	public int ViewID {
		get { return _ViewID; }
		set { _ViewID = value; }
	}
	/// <summary>
	/// ステイタス付加有りスキル
	/// </summary>
	ActorCharComboStatusAilment _EnemyStatusAliment;
	public ActorCharComboStatusAilment EnemyStatusAliment {
		get {
			if (_EnemyStatusAliment == null) {
				_EnemyStatusAliment = new ActorCharComboStatusAilment();
			}
			return(_EnemyStatusAliment);
		}
	}

	/// <summary>
	/// 自身の状態.
	/// </summary>
	ActorCharStatus _EnemyStatus;
	/// <summary>
	/// Built on first read and prepared with ActorStateInit before it is handed out; an object
	/// assigned through the setter is returned as-is, without that call.
	/// </summary>
	public ActorCharStatus EnemyStatus {
		get {
			if (_EnemyStatus == null) {
				_EnemyStatus = new ActorCharStatus();
				_EnemyStatus.ActorStateInit();
			}
			return _EnemyStatus;
		}
		set { _EnemyStatus = value; }
	}

	/// <summary>
	/// パッシブ保存.
	/// </summary>
	ActorCharPassiveAbirity _EnemyPassiveAbiritySave;
	public ActorCharPassiveAbirity EnemyPassiveAbiritySave {
		get
		{
			if (_EnemyPassiveAbiritySave == null) {
				_EnemyPassiveAbiritySave = new ActorCharPassiveAbirity();
			}
			return _EnemyPassiveAbiritySave;
		}
	}

	/// <summary>
	/// Resets only a save that already exists. If it was never read, nothing is created here, and
	/// the next read builds a fresh one.
	/// </summary>
	public void InitEnemyPassiveAbiritySave() {
		if (_EnemyPassiveAbiritySave != null) {
			_EnemyPassiveAbiritySave.ResetPassiveSkill(true);
		}
	}

	/// <summary>
	/// ダメージ計算用.
	/// </summary>
	ActorDamageReaction _EnemyDamageReaction;
	public ActorDamageReaction EnemyDamageReaction {
		get
		{
			// A reaction with 100 HP and float.MaxValue as the second limit is built on first
			// access and kept after that.
			if (_EnemyDamageReaction == null) {
				_EnemyDamageReaction = new ActorDamageReaction();
				_EnemyDamageReaction.SetReactionHp(100.0f, float.MaxValue);
			}
			return _EnemyDamageReaction; }
		set
		{
			if (_EnemyStatus == null) {
				_EnemyDamageReaction = new ActorDamageReaction();
				_EnemyDamageReaction.SetReactionHp(100.0f, float.MaxValue);
			}
			_EnemyDamageReaction = value; }
	}

	/// <summary>
	/// 他のスキルスイッチタイミングで呼ぶスキル.
	/// </summary>
	/// <returns>The ETCC.</returns>
	public int SetEtcCR(int _id) {
		// Scans from index 0, writes _id into the first negative slot and returns that index, or
		// returns -1 when every slot is zero or positive. Example: with slots {5, -1, -1, ...},
		// the call stores _id at index 1 and returns 1, and the next call uses index 2.
		int result = -1;
		for (int loop = 0; loop < this.PlaySkillSave.Length; loop++) {
			if (this.PlaySkillSave[loop] < 0) {
				this.PlaySkillSave[loop] = _id;
				result = loop;
				break;
			}
		}
		return result;
	}

	
	/// <summary>
	/// //敵に指定されたプレイヤー.
	/// </summary>
	/// <value>The current target actor.</value>
	[SerializeField]
	ActorPlayer _CurTargetActor = null;
	public ActorPlayer CurTargetActor
	{
		get		{ return _CurTargetActor; }
		set		{ _CurTargetActor = value; }
	}

	// IActor.
	public bool IsPlayer { get { return false; } }
	public ActorPlayer	   GetActorPlayer	    { get { return null; } }
	/// <summary>
	/// These as-casts return null when the object is not of that subclass, so an ActorEnemyParts
	/// reports a null GetActorEnemy and callers must check for null.
	/// </summary>
	public ActorEnemy	   GetActorEnemy	    { get { return this as ActorEnemy; } }
	public ActorEnemyBase  GetActorEnemyBase    { get { return this; } }
	public ActorEnemyParts GetActorEnemyParts   { get { return this as ActorEnemyParts; } }
	public bool			   IsAlive				{ get; set; }
	public bool			   IsDeathMotionEnd		{ get; set; }

	/// <summary>
	/// ActorSkillによるスキルの結果を武器に設定する.
	/// </summary>
	/// <param name="_actSkill"></param>
	public void SetActorSkill( ActorSkill _actSkill) {

		// Hands the skill result to every weapon message component in the serialized list, so the
		// list must be assigned before this is called.
		foreach( SendMessageWeapon m in WeaponColMessages ) {
			m.SetUsedActorSkill( _actSkill );
		}
	}


	public void SetActorSkill( Collider _col, ActorSkill _actSkill ) {
		Debug.LogWarning( "### 実装チェックB :" );

		// スキルのダメージを武器に設定する.
		SendMessageWeapon m = _col.GetComponent< SendMessageWeapon >();
		// Only the collider's own SendMessageWeapon is updated; a collider without one is skipped
		// without notice.
		if ( m != null ) {
			m.SetUsedActorSkill( _actSkill );
		}
	}

	/// <summary>
	/// スキル発動時処理.
	/// </summary>
	/// <param name="_isActive">If set to <c>true</c> is active.</param>
	/// <param name="_isDamage">If set to <c>true</c> is damage.</param>
	public void SkillActive( bool _isActive, bool _isDamage ) {
		if ( _isDamage ) {
		}
	}

	/// <summary>
	/// 無敵化.
	/// </summary>
	/// <param name="_isActive"></param>
	public  void SkillInvincible( bool _isActive ) {
	}

	/// <summary>
	/// 現在が無敵状態ならtrue
	/// </summary>
	/// <returns></returns>
	public bool GetInvincible() {
		// Returns a constant false, so enemies never report invincibility through IActor, whatever
		// SkillInvincible was given.
		return (false);
	}


	public Collider GetWeaponColliderByName( string _name ) {
		// Returns the first collider whose object name matches exactly. When none matches, it logs
		// an error and returns null, so callers must handle null.
		foreach( Collider col in WeaponColliders ) {
			if ( col.name == _name ) {
				return col;
			}
		}

		Debug.LogError( "指定されたコライダはありません :" + _name );
		return null;
	}


	/// <summary>
	/// バリアを除外するために、併用スクリプトで書き換えます.
	/// </summary>
	/// <param name="_weapon"></param>
	/// <param name="_holdTime"></param>
	/// <param name="_startTime"></param>
	public virtual void StartWeaponCol( Collider _col, float _holdTime, float _startTime ) {
	}


	public List<Collider> GetWeaponCol() {
		return WeaponColliders;
	}
	
	public virtual void CreateEndEffect( EnemyState _state ) {
	}

	public void PlaySe( string _name ) {
		// Treats null, an empty string and the literal "None" as meaning no sound; any other name
		// goes to AudioController.
		if (_name == string.Empty || _name == "None" || _name == null) {
			return;
		}
		// SE再生.
		AudioController.Play(_name);
	}


	/// <summary>
	/// //スキル使用時消費分動かす.
	/// </summary>
	/// <returns>スキル発動可能ならtrue.</returns>
	/// <param name="_point">Point.</param>
	public bool SkillUsedPrice( float _point ) {
		// Always reports that the skill can be used, since this class keeps no cost pool to check.
		return (true);
	}

	/// <summary>
	/// 現在のステータス参照不可の為対応不要.
	/// </summary>
	/// <param name="_point">Point.</param>
	/// <param name="_isSyncHP">If set to <c>true</c> is sync H.</param>
	/// <param name="_isDirectHP">If set to <c>true</c> is direct H.</param>
	/// <param name="_isSync">if set to <c>true</c> [issync].</param>
	public virtual void DirectHPControl( float _point, bool _isSyncHP=true, bool _isDirectHP=false, bool _isSync=false  ) {
	}
	public virtual void DirectMPControl( float _point, bool _isDirectMP=false , bool _isSync=false) {
	}

	/// <summary>
	/// コンボバッファー付加スキルに置いて、バッファーを付与する関数.
	/// </summary>
	/// <param name="_kind"></param>
	public void AddComboBuffer(ActorCharComboStatusAilment.STATUS_KIND _kind) {
	}

	public void ReleaseComboBuffer(ActorCharComboStatusAilment.STATUS_KIND _kind) {
	}

	public void GoNextSkill(int _nextSkill) {
	}

	/// <summary>
	/// コンボバッファー付加スキルに置いて,次のSkillに進めるか.
	/// </summary>
	/// <returns></returns>
	public bool GetGoComboBuff(ActorCharComboStatusAilment.STATUS_KIND _buff) {
		// Returns true in every case, so an enemy's combo never waits on a buffer.
		return true;
	}


	public void ReleaseSkillID( int _id ) {
	}

	public void ReleaseSkillObj( int _id ) {
	}

	/// <summary>
	/// 使用中のスキルを同期して次へ移管します.
	/// </summary>
	/// <returns></returns>
	public bool EndSkill() {
		return (false);
	}

	public int GetCtrPView() {
		// Expects this object to be an ActorEnemy, because GetActorEnemy is the as-cast above and
		// is null otherwise.
		return ( GetActorEnemy.PhotonViewID );
	}

	/// <summary>
	/// 指定したモーションを再生
	/// </summary>
	/// <param name="_motionName">Motion name.</param>
	/// <param name="_flag">If set to <c>true</c> flag.</param>
	/// <param name="_directPlay">If set to <c>true</c> direct play.</param>
	public void AnimationPlay( string _motionName, bool _flag, bool _directPlay ) {
	}

	public Animator GetMyAnimator() {
		return ( null );
	}

	public Transform GetTrans() {
		return ( Trans );
	}
	
	/// <summary>
	/// The index is ignored, and every part number resolves to the root transform.
	/// </summary>
	public Transform GetTrans(int _num) {
		return ( Trans );
	}

	public ActorCharStatus GetStates() {
		return EnemyStatus;
	}

	public ActorCharPassiveAbirity GetPassiveAbiritySave() {
		return EnemyPassiveAbiritySave;
	}

	/// <summary>
	/// 必要があれば付与チャンスがあるかの判定.
	/// </summary>
	/// <returns></returns>
	public bool AddPassiveAbiritySaveCheck(int _abirityID, float _magni) {
		return true;
	}
	/// <summary>
	/// 必要があれば付与チャンスがあるかの判定.
	/// </summary>
	/// <returns></returns>
	public bool AddPassiveAbiritySaveCheck(string _abirityID, float _magni) {
		// Rolls whether an ailment lands. The base chance _magni, in percent, is cut by the resist
		// percentage: patt = _magni × (1 − resist / 100). Random.Range(0, 100) yields an integer
		// from 0 to 99, and the roll succeeds when it is below patt. Example: _magni 80 with
		// resist 25 gives patt 60, so rolls 0 to 59 succeed, a 60% chance. _magni 100 with resist
		// 0 always succeeds, and resist 100 never does.
		bool result = false;
		if (string.IsNullOrEmpty(_abirityID)) {
			return (result);
		}

		// Returns false for an empty ID, and for any actor that is not an ActorEnemy with an AI
		// controller, such as a part.
		if ((GetActorEnemy==null)||(GetActorEnemy.aIController==null)) {
			return (result);
		}

		float resist;
		// A downed enemy computes resistance with the SWOON pattern; every other state uses NONE.
		if (GetActorEnemy.aIController.actState==AIController.ActState.Down) {
			resist = EnemyPassiveAbiritySave.ResistAbnormalStateCalc(_abirityID, EnemyStatus, ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SWOON);
		}
		else {
			resist = EnemyPassiveAbiritySave.ResistAbnormalStateCalc(_abirityID, EnemyStatus, ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.NONE);
		}
		float patt = _magni - ( _magni * resist / 100.0f);

		int ran = UnityEngine.Random.Range(0, 100);
		if (ran < patt) {
			result = true;
		}
		return (result);
	}
	/// <summary>
	/// 状態異常付加四則演算チェック有り情報保存.
	/// </summary>
	/// <param name="_abirityID"></param>
	/// <param name="_endTime"></param>
	/// <param name="_effectName"></param>
	/// <param name="_target"></param>
	/// <param name="_scale"></param>
	public void AddPassiveAbiritySave(SkillBase.AddPassiveAbirityState _pa, IActor _target, float _activateEffScale, float _hitEffScale) {
		// Unpacks the skill's ailment record into the long overload below. A null target is
		// dropped here, before that overload reads from it.
		if (_target!=null) {
			AddPassiveAbiritySave(	_pa.AddPaName,
				_pa.AddPaLifeTime,
				_pa.AddPaKeepEffect,
				_target,
				_pa.AddEffectParentNum,
				_pa.AddPaKeepOffset,
				_activateEffScale,
				_pa.AddPaActivateEffect,
				_pa.AddEffectParentNum,
				_pa.AddPaActivateOffset,
				_hitEffScale,
				_pa.PaActivateSE,
				_pa.PaLoopSE,
				_pa.AddPaGeneral1,
				_pa.AddPaGeneral2,
				_pa.AddPaGeneral3,
				_pa.AddPaGeneral4,
				_pa.AddPaGeneral5,
				_pa.AddPaGeneral6,
				_pa.AddPaGeneral7,
				_pa.AddPaGeneral8
			);
		}
	}
	/// <summary>
	/// 状態異常付加四則演算チェック有り情報保存.
	/// </summary>
	/// <param name="_abirityID"></param>
	/// <param name="_endTime"></param>
	/// <param name="_effectName"></param>
	/// <param name="_target"></param>
	/// <param name="_scale"></param>
	public void AddPassiveAbiritySave(string _abirityID, float _endTime, string _effectName, IActor _target, int _parentNum,
		Vector3 _offset, float _scale, string _effectHitName, int _parentHitNum, Vector3 _hitOffset, float _hitScale, string _activeSe, string _LoopSe,
		float _gene1=0.0f,float _gene2=0.0f,float _gene3=0.0f,float _gene4=0.0f,float _gene5=0.0f,float _gene6=0.0f,float _gene7=0.0f,float _gene8=0.0f)
	{
		if (string.IsNullOrEmpty(_abirityID)) {
			return;
		}

		// Resolves the target to a whole enemy, climbing from a part to its ParentEnemy, and
		// returns when neither can be found.
		ActorEnemy target = _target.GetActorEnemy;
		if (target == null) {
			ActorEnemyParts targetParts = _target.GetActorEnemyParts;
			if (targetParts == null) {
				return;
			}

			target = targetParts.ParentEnemy;
			if (target == null) {
				return;
			}
		}

		// The hit effect spawns only when a name is given, PassiveAbirityByAdnormalityCheck
		// returns false for this ability, and the effect manager knows the name (ID other than
		// -1).
		if (!string.IsNullOrEmpty( _effectHitName ) && !EnemyPassiveAbiritySave.PassiveAbirityByAdnormalityCheck( _abirityID)) {
			int effID = ActorEffectManager.GetEffectIDisName( _effectHitName );
			if ( effID != -1 && target != null ) {
				ActorEffectManager.SpawnEffect(	_hitOffset,					// 配置ＰＯＳ
											   	Quaternion.Euler( Vector3.zero ),	// 配置Rota
											 	_hitScale,							// 大きさ
											   	effID,								// エフェクトＩＤ
											   	1.0f,								// 発動時間
											    target,								// 対象アクター
											 	_parentHitNum,						// 発生させるオブジェクトの親となる部位ナンバー.
											    true								// ヒットした瞬間に打ち出す.
				);
			}
		}


		if (!string.IsNullOrEmpty( _activeSe )) {
			AudioController.Play( _activeSe );
		}

		// The record goes into this actor's own passive save, with the resolved target passed by
		// its Photon view ID. It is applied locally first. When online, OthersBuffered sends it to
		// the other players and keeps it in the room buffer, so players who join later receive it
		// as well. The object array must list the arguments in the same order as the RPC's
		// parameters.
		int tViewID = target.GetCtrPView();
		AddPassiveAbiritySaveRPC(_abirityID, _endTime, _effectName, tViewID, _parentNum, _offset,_scale, _effectHitName,  _parentHitNum, _hitOffset, _hitScale, _LoopSe,_gene1,_gene2,_gene3,_gene4,_gene5,_gene6,_gene7,_gene8);
		if (FFOPhotonClient.IsOnlinePlaying) {
			GetActorEnemy.EnemyPhotonView.RPC("AddPassiveAbiritySaveRPC", PhotonTargets.OthersBuffered, 
				new object[] { _abirityID, 
					_endTime, 
					_effectName, 
					tViewID, 
					_parentNum, 
					_offset,
					_scale,
					_effectHitName,
					_parentHitNum,
					_hitOffset,     
					_hitScale,      
					_LoopSe,
					_gene1,
					_gene2,
					_gene3,
					_gene4,
					_gene5,
					_gene6,
					_gene7,
					_gene8
			});
		}
	}
	[PunRPC]
	public void AddPassiveAbiritySaveRPC(string _abirityID, float _endTime, string _effectName, int _target, int _parentNum,
		Vector3 _offset, float _scale, string _effectHitName, int _parentHitNum, Vector3 _hitOffset, float _hitScale,string _LoopSe,
		float _gene1,float _gene2,float _gene3,float _gene4,float _gene5,float _gene6,float _gene7,float _gene8)
	{
		// Runs for the local call and on remote clients alike; it stores the data without further
		// checks, so all filtering happens in the sending overload.
		EnemyPassiveAbiritySave.AddPassiveAbility(_abirityID, _endTime, _effectName, _target, _parentNum, _offset, _scale, _effectHitName, _parentHitNum, _hitOffset, _hitScale,_LoopSe,
			_gene1,_gene2,_gene3,_gene4,_gene5,_gene6,_gene7,_gene8);
	}

	/// <summary>
	/// 状態異常解除.
	/// </summary>
	/// <param name="_abirityID"></param>
	public void ReleasePassiveAbirity(string _abirityID) {
		if (string.IsNullOrEmpty(_abirityID)) {
			return;
		}
		// Converts the label to a numeric ID before sending, so the RPC carries an int; an unknown
		// label (-1) ends the call with no effect.
		int id = SingletonMonoBehaviourFast< DataSocket >.Instance.GetStatusAilmentSkillIDByLabel( _abirityID );
		if ( id == -1 ) {
			return;
		}
		ReleasePassiveAbirityRPC(id);
		// Follows the same order as AddPassiveAbiritySave: apply locally, then send a buffered RPC
		// to the others when online.
		if (FFOPhotonClient.IsOnlinePlaying) {
			GetActorEnemy.EnemyPhotonView.RPC("ReleasePassiveAbirityRPC", PhotonTargets.OthersBuffered, new object[] { id });
		}
	}

	/// <summary>
	/// 状態異常解除RPC.
	/// </summary>
	/// <param name="_abirityID"></param>
	[PunRPC]
	public void ReleasePassiveAbirityRPC(int _abirityID) {
		EnemyPassiveAbiritySave.EndPassiveAbility(_abirityID);
	}

	/// <summary>
	/// 武器IDを取得.
	/// </summary>
	/// <returns></returns>
	public int GetWeaponID() {
		return 0;
	}

	public void SkillInvocation() {
	}

	/// <summary>
	/// アニメーションＳＴＯＰ.
	/// </summary>
	/// <param name="_flag">If set to <c>true</c> flag.</param>
	public virtual void SetAnimStop(bool _flag) {
		
	}

	/// <summary>
	/// アニメーションスピード設定.
	/// </summary>
	public virtual void SetAnimationSpeed(float ratio, bool reserved = false) {
		
	}

	/// <summary>
	/// アニメーションスピード取得.
	/// </summary>
	/// <returns></returns>
	public float GetAnimationSpeed() {
		// Reports the temporary speed stored in DynaParam; SetAnimationSpeed is virtual, so
		// subclasses decide what writes it.
		return DynaParam.TmpAlterSpeed;
	}


	/// <summary>
	/// アニメーションスピードを戻す.
	/// </summary>
	public virtual void RevertAnimationSpeed(bool reserved = false) {
		
	}
	
	/// <summary>
	/// 硬直速度ファクタ設定
	/// </summary>
	public void SetInvinsibleSpeed(float _magni) {
	}

	/// <summary>
	/// 硬直速度ファクタ取得.
	/// </summary>
	public float GetInvinsibleSpeed() {
		// Fixed at 1.0, and SetInvinsibleSpeed above stores nothing, so on this class the factor
		// never changes.
		return 1.0f;
	}
	
	public virtual void SetCharSwoonState(bool _on) {
	}

	public Rigidbody GetRigidbody() {
		return Rbody;
	}

	public float GetRigidbodyMass() {
		// Returns 0 when no Rigidbody exists, instead of failing.
		if( Rbody != null ) {
			return Rbody.mass;
		}
		return 0.0f;
	}
	
	public void SkillCounter( bool _start ) {
	}

	public bool SkillCounter() {
		return ( false );
	}

	public bool GetSkillCounterFlag() {
		return ( false );
	}

	public void SkillRecast(int _id, float _recast) {
	}

	/// <summary>
	/// 動いてるか?.
	/// </summary>
	/// <returns></returns>
	public void MoveStance(bool _move, float _ratio) {
	}

	/// <summary>
	/// Empty in the base. ActorEnemyParts overrides it so that targeting a part reaches the parent
	/// body.
	/// </summary>
	public virtual void OnTargeted( bool _isTarget ) {
		
	}


}
