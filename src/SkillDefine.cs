/*
 * Holds the tuning data for one skill as a Unity ScriptableObject asset and drives each use of the
 * skill: setup, start, per-frame updates, hits, damage numbers, sound and teardown. The serialized
 * SkillBase is cloned once on first access, and every setup, start, update, hit and release step
 * hands the per-use SkillState or its SkillStateData to that clone. InitSkill builds a fresh
 * SkillState for normal skills, while InitPoolSkill fills the ActorSkill's existing one from enemy
 * slash data; one of them must run before StartSkill, UpdateSkill or HitSkill use the state. For
 * pool skills the type, offensive type, depend state and flags are read from the SkillState,
 * otherwise from the asset fields, whose type and blow flag InitSkill restores to their first-seen
 * values. Sounds played for a use are kept in its LoopSeObjList so they can be stopped by name or
 * all at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキルの定義用
/// </summary>
public class SkillDefine : ScriptableObject {
   /// <summary>
   /// Added to the user's MP through OnMagicControl each time a local hit on an enemy or enemy part
   /// is accepted by OnDamaged and the user's transform carries an ActorPlayer component.
   /// </summary>
   private const float MP_HEAL_POINT = 0.05f;		// MP回復ポイント
   public const float DESTROY_MP_HEAL_POINT = 1.0f;	// 物破壊MP回復ポイント
 
	/// <summary>
	/// Serialized original; this class never calls into it directly, it is only cloned by the
	/// PlayerSkillData getter.
	/// </summary>
	[SerializeField]
	private SkillBase _PlayerSkillData;				//!< スキルの処理クラス

	/// <summary>
	/// Every SkillBase call in this class goes through the PlayerSkillData property and so reaches
	/// this one clone, not the serialized original.
	/// </summary>
	private SkillBase _PlayerSkillCopy;				//!< 処理用スキルクラスコピー
	
	/// <summary>
	/// Returns null when no SkillBase is serialized; otherwise the first read clones it through
	/// FFO.Instantiate and later reads return the same cached copy.
	/// </summary>
	public SkillBase PlayerSkillData {
		get {
			if (_PlayerSkillData == null) {
				return null;
			}
			if (_PlayerSkillCopy == null) {
				_PlayerSkillCopy = FFO.Instantiate<SkillBase>(_PlayerSkillData);
			}
			return _PlayerSkillCopy;
		}
		private set{
			_PlayerSkillCopy = value;
		}
	}

	/// <summary>
	/// Asset default; the value REFERENCE means InitSkill and InitPoolSkill replace it with the
	/// user's attack type.
	/// </summary>
	[SerializeField]
	private UserType _SkillType;					//!< スキルの算出式タイプ @see UserType	
	/// <summary>
	/// Nullable so that null marks the value as not yet captured; InitSkill fills it from
	/// _SkillType on its first run and copies it back on every later run.
	/// </summary>
	private UserType? _BaseSkillType;				//!< 初期化前の算出式タイプ
	/// <summary>
	/// Pool skills keep their own type in PlaySkillState.SkillStateData.SkillState, so this
	/// overload is the one that sees a pool skill's resolved type; the parameterless overload
	/// always reads the asset field.
	/// </summary>
	public UserType GetSkillType(ActorSkill _skill) {
		if (_skill.IsPoolSkill) {
			return _skill.PlaySkillState.SkillStateData.SkillState.SkillType;
		}
		return _SkillType;
	}
	public UserType GetSkillType() {
		return _SkillType;
	}
	/// <summary>
	/// Writes the asset field only for non-pool skills; pool skills keep the value in their own
	/// SkillState.
	/// </summary>
	public void SetSkillType(ActorSkill _skill, UserType _UserType) {
		if (_skill.IsPoolSkill) {
			_skill.PlaySkillState.SkillStateData.SkillState.SkillType = _UserType;
		} else {
			_SkillType = _UserType;
		}
	}

	/// <summary>
	/// Only an exact empty string makes InitSkill and InitPoolSkill copy the user's CharRace into
	/// FixSkillTrive; null or any other text leaves FixSkillTrive untouched there.
	/// </summary>
	[SerializeField]
	private string _SkillTypeAttribute;				//!< 属性(デフォルト：上記 _SkillType) 
	public string SkillTypeAttribute {
		get{return _SkillTypeAttribute;}
		set{_SkillTypeAttribute = value;}
	}

	[SerializeField]
	private SkillOffensiveType _OffensiveType;		//!< 攻撃種別(通常) @see SkillOffensiveType
	public SkillOffensiveType GetOffensiveType(ActorSkill _skill) {
		if (_skill.IsPoolSkill) {
			return _skill.PlaySkillState.SkillStateData.SkillState.OffensiveType;
		}
		return _OffensiveType;
	}
	public SkillOffensiveType GetOffensiveType() {
		return _OffensiveType;
	}
	/// <summary>
	/// Writes the SkillState for pool skills and, unlike SetSkillType, also writes the asset field
	/// in every case, so a pool-skill call changes what GetOffensiveType() returns.
	/// </summary>
	public void SetOffensiveType(ActorSkill _skill, SkillOffensiveType _SkillOffensiveType) {
		if (_skill.IsPoolSkill) {
			_skill.PlaySkillState.SkillStateData.SkillState.OffensiveType = _SkillOffensiveType;
		}
		_OffensiveType = _SkillOffensiveType;
	}

	[SerializeField]
	private SkillDependState _DependState;			//!< 物理依存タイプ(算出に使うパラメータ) @see SkillDependState
	public SkillDependState GetDependState(ActorSkill _skill) {
		if (_skill.IsPoolSkill) {
			return _skill.PlaySkillState.SkillStateData.SkillState.DependState;
		}
		return _DependState;
	}
	/// <summary>
	/// Same pattern as SetOffensiveType: pool skills get the value in their SkillState, and the
	/// asset field is written either way.
	/// </summary>
	public void SetDependState(ActorSkill _skill, SkillDependState _SkillDependState) {
		if (_skill.IsPoolSkill) {
			_skill.PlaySkillState.SkillStateData.SkillState.DependState = _SkillDependState;
		}
		_DependState = _SkillDependState;
	}

	/// <summary>
	/// HitSkill, HitDamage and CalcSummonDamage read this through the ActorSkill's PlaySkillDef as
	/// base power while SkillDBUseFlag is off; with the flag on they use SkillDBData.attack divided
	/// by 1000. In HitSkill a negative value is handled as a heal.
	/// </summary>
	[SerializeField]
	private float _Power;							//!< 攻撃力　
	public float Power {
		get{return _Power;}
		set{_Power = value;}
	}

	[SerializeField]
	private float _AbsorptionHp;				   	//!< HP割合吸収力
	public float AbsorptionHp {
		get{return _AbsorptionHp;}
		set{_AbsorptionHp = value;}
	}

	[SerializeField]
	private float _AbsorptionMp;				   	//!< MP割合吸収力
	public float AbsorptionMp {
		get{return _AbsorptionMp;}
		set{_AbsorptionMp = value;}
	}


	[SerializeField]
	private float _BlowPower;						//!< のぞけぞり値
	public float BlowPower {
		get{return _BlowPower;}
		set{_BlowPower = value;}
	}

	/// <summary>
	/// While IngameTutorialManager.IsAbilityOnly is set, HitDamage zeroes the damage of skills
	/// whose cost is 0 or less when they hit an enemy or enemy part.
	/// </summary>
	[SerializeField]
	private float _UsedMp;							//!< 消費mp
	public float UsedMp {
		get{return _UsedMp;}
		set{_UsedMp = value;}
	}

	[SerializeField]
	private float _RecastTime;						//!< 再詠唱時間
	public float RecastTime {
		get{return _RecastTime;}
		set{_RecastTime = value;}
	}

	[SerializeField]
	private float _ReactionDist;					//!< 反応範囲
	public float ReactionDist {
		get{return _ReactionDist;}
		set{_ReactionDist = value;}
	}

	[SerializeField]
	private float _JustGuardTiming;					//!< ジャストガードタイミング
	public float JustGuardTiming {
		get{return _JustGuardTiming;}
		set{_JustGuardTiming = value;}
	}

	/// <summary>
	/// StartSkill adds this to every live, non-boxed enemy's hate toward the user when a local
	/// player starts the skill.
	/// </summary>
	[SerializeField]
	private float _ActionHate;				   		//!< スキル発動で稼ぐヘイト
	public float ActionHate {
		get{return _ActionHate;}
		set{_ActionHate = value;}
	}

	[SerializeField]
	private float _ActionHateCoefficient = 1.0f;	//!< スキル発動で稼ぐヘイトの係数
	public float ActionHateCoefficient {
		get{return _ActionHateCoefficient;}
		set{_ActionHateCoefficient = value;}
	}

	[SerializeField]
	private float _DamegeHateCoefficient = 1.0f;	//!< ダメージで稼ぐヘイトの係数
	public float DamegeHateCoefficient {
		get{return _DamegeHateCoefficient;}
		set{_DamegeHateCoefficient = value;}
	}

	/// <summary>
	/// Launch sound; StartSkill, InitPoolSkill and PlaySeSkill(SkillState) play it and StopSeSkill
	/// stops it by name. As with every sound name here, an empty string, null or "None" plays
	/// nothing.
	/// </summary>
	[SerializeField]
	private string _PlaySe;							//!< 再生するSE
	public string PlaySe {
		get {return _PlaySe;}
		set {_PlaySe = value;}
	}

	[SerializeField]
	private float _PlaySeDelay;						//!< Seの発動遅延
	public float PlaySeDelay {
		get {return _PlaySeDelay;}
		set {_PlaySeDelay = value;}
	}

	/// <summary>
	/// Delays go straight to AudioController.Play; an end time of 0 or less keeps the sound until a
	/// StopSe call, a positive one stops it after that many seconds, scaled when ChangeSeLifeTime
	/// is set.
	/// </summary>
	[SerializeField]
	private float _PlaySeEndTime;					//!< Seの発動終了
	public float PlaySeEndTime {
		get {return _PlaySeEndTime;}
		set {_PlaySeEndTime = value;}
	}




	[SerializeField]
	private string _ActivateSe;						//!< 再生するSE
	public string ActivateSe {
		get {return _ActivateSe;}
		set {_ActivateSe = value;}
	}

	[SerializeField]
	private float _ActivateSeDelay;					//!< Seの発動遅延
	public float ActivateSeDelay {
		get {return _ActivateSeDelay;}
		set {_ActivateSeDelay = value;}
	}

	[SerializeField]
	private float _ActivateSeEndTime;				//!< Seの発動終了
	public float ActivateSeEndTime {
		get {return _ActivateSeEndTime;}
		set {_ActivateSeEndTime = value;}
	}

	[SerializeField]
	private string _HitSe;							//!< ヒットした時のSE
	public string HitSe {
		get {return _HitSe;}
		set {_HitSe = value;}
	}

	[SerializeField]
	private float _HitSeDelay;						//!< ヒットしたSEの発動遅延
	public float HitSeDelay {
		get {return _HitSeDelay;}
		set {_HitSeDelay = value;}
	}
	
	[SerializeField]
	private float _HitSeEndTime;						//!< ヒットしたSEの発動終了
	public float HitSeEndTime {
		get {return _HitSeEndTime;}
		set {_HitSeEndTime = value;}
	}


	/// <summary>
	/// Played by HitSkillToEnemy only when power is positive, by HitSkillToPlayer after an accepted
	/// hit, and by HitSkillToEnemyParts on every call.
	/// </summary>
	[SerializeField]
	private string _EnemHitSe;						//!< エネど当たり時のSE
	public string EnemHitSe {
		get {return _EnemHitSe;}
		set {_EnemHitSe = value;}
	}

	[SerializeField]
	private float _EnemHitSeDelay;					//!< エネど当たりSEの発動遅延
	public float EnemHitSeDelay {
		get {return _EnemHitSeDelay;}
		set {_EnemHitSeDelay = value;}
	}
	
	[SerializeField]
	private float _EnemHitSeEndTime;				//!< エネど当たりSEの発動終了
	public float EnemHitSeEndTime {
		get {return _EnemHitSeEndTime;}
		set {_EnemHitSeEndTime = value;}
	}


	[SerializeField]
	private string _BombSe;							//!< 爆発した時のSE
	public string BombSe {
		get {return _BombSe;}
		set {_BombSe = value;}
	}

	[SerializeField]
	private float _BombSeDelay;						//!< 爆発したSEの発動遅延
	public float BombSeDelay {
		get {return _BombSeDelay;}
		set {_BombSeDelay = value;}
	}
	
	[SerializeField]
	private float _BombSeEndTime;					//!< 爆発したSEの発動終了
	public float BombSeEndTime {
		get {return _BombSeEndTime;}
		set {_BombSeEndTime = value;}
	}

	/// <summary>
	/// "None" and empty both mean no effect. HitSkillToEnemy and HitSkillToPlayer spawn it with the
	/// target passed in, the enemy-part path spawns it at the collider's position and rotation, and
	/// all of them only for a local state.
	/// </summary>
	[SerializeField]
	private string _HitEfectiveName    = "None";    //!< ヒット時のエフェクト
	public string HitEfectiveName {
		get {return _HitEfectiveName;}
		set {_HitEfectiveName = value;}
	}

	/// <summary>
	/// Spawned at the user's position and rotation on a local hit, under the same "None" or empty
	/// rule as HitEfectiveName.
	/// </summary>
	[SerializeField]
	private string _HitMyEfectiveName  = "None";    //!< ヒット時のエフェクト
	public string HitMyEfectiveName {
		get {return _HitMyEfectiveName;}
		set {_HitMyEfectiveName = value;}
	}

	/// <summary>
	/// When true, EndPlaySeSkill divides each timed sound's end time by the user's animation speed,
	/// so faster attacks cut timed sounds sooner.
	/// </summary>
	[SerializeField]
	private bool _ChangeSeLifeTime = false;		    //!< Se時間を攻撃速度の影響を受けるか 
	public bool ChangeSeLifeTime {
		get {return _ChangeSeLifeTime;}
		set {_ChangeSeLifeTime = value;}
	}

	/// <summary>
	/// Chooses the physics layer given to the skill object in InitSkill and InitPoolSkill, which
	/// kinds count as heals in InitSkill and HitDamage, and which colliders IsHitSkillValid accepts
	/// for player users.
	/// </summary>
	public enum TargetLayerKind {
		OTHER_LAYER		= 0,	//!< 相手
		SAME_LAYER		= 1,	//!< 味方
		PLAYER			= 2,	//!< プレイヤー
		ENEMY			= 3,	//!< エネミー
		MY				= 4,	//!< 自分
		ALL_LAYER		= 5,	//!< 全て
		MAP_WALL		= 6,	//!< マップの壁
		NONE			= 7,	//!< 無し
		PLAYER_MIN_HP	= 8,	//!< 最小HPのプレイヤー
	}

	[SerializeField]
	private TargetLayerKind _TargetLayer;		    //!< 対象Layer種類
	public TargetLayerKind TargetLayer {
		get {return _TargetLayer;}
		set {_TargetLayer = value;}
	}

	[SerializeField]
	private bool _IsTargetUS;		    			//!< 使用者のみが対象か
	public bool IsTargetUS {
		get {return _IsTargetUS;}
		set {_IsTargetUS = value;}
	}

	[SerializeField]
	private SkillState _MySkillState;				//!< スキル状態

	public SkillState MySkillState {
		get {return _MySkillState;}
		set {_MySkillState = value;}
	}

	[SerializeField]
	private string	_VoiceName = "None";			//!< 再生するボイス
	public string VoiceName {
		get {return _VoiceName;}
		set {_VoiceName = value;}
	}

	[SerializeField]
	private float _VoiceDelay;					    //!< ボイスの発動遅延
	public float VoiceDelay {
		get {return _VoiceDelay;}
		set {_VoiceDelay = value;}
	}

	[SerializeField]
	private bool _BlowFlag;							//!< 吹き飛ぶフラグ
	/// <summary>
	/// Captured from _BlowFlag on the first InitSkill and written back on every InitSkill, so the
	/// melee override there does not carry over to the next use.
	/// </summary>
	private bool? _BaseBlowFlag;					//!< 初期化前の吹き飛ぶフラグ
	public bool GetBlowFlag(ActorSkill _skill) {
		if (_skill.IsPoolSkill) {
			return _skill.PlaySkillState.SkillStateData.SkillState.BlowFlag;
		}
		return _BlowFlag;
	}
	public bool GetBlowFlag() {
		return _BlowFlag;
	}
	/// <summary>
	/// Writes only the asset field; pool skills get BlowFlag on their SkillState in InitPoolSkill
	/// instead.
	/// </summary>
	public void SetBlowFlag(bool _blowFlag) {
		_BlowFlag = _blowFlag;
	}

	[SerializeField]
	private bool _NonReactionFlag;					//!< 怯まないフラグ

	/// <summary>
	/// Pool skills read the flag InitPoolSkill derived from the slash BlowPower; others read the
	/// asset field.
	/// </summary>
	public bool NonReactionFlag(ActorSkill _skill) {
		if (_skill.IsPoolSkill) {
			return _skill.PlaySkillState.SkillStateData.SkillState.NonReactionFlag;
		}
		return _NonReactionFlag;
	}


	[SerializeField]
	private float _DamageAgainTime = 1.0f;		    //!< 複数ヒットで2回目のダメージの受付時間
	public float DamageAgainTime {
		get {return _DamageAgainTime;}
		set {_DamageAgainTime = value;}
	}
	

	public enum SkillAttackKind {
		ATTACK			= 0,	//!< 通常攻撃
		TRAP			= 1,	//!< ワナ生成
		TARGET_ME		= 2,	//!< 自己ながらせん攻撃
		TARGET_PT		= 3,	//!< パーティ対象　
		TARGET_MEMBER	= 4		//!< パーティメンバー対象　
	}
	
	[SerializeField]
	private SkillAttackKind _SkillKind;			   	//!< スキル対象種類 @see SkillAttackKind
	public SkillAttackKind SkillKind {
		get {return _SkillKind;}
		set {_SkillKind = value;}
	}

	[SerializeField]
	private int _ABType;							//!< AbilityType
	public int ABType {
		get {return _ABType;}
		set {_ABType = value;}
	}

	[SerializeField]
	private bool _DbTypeNotUsedFlag;				//!< AbilityTypeを使うか@see SkillBase.StateData._SkillDBUseFlag
	public bool DbTypeNotUsedFlag {
		get {return _DbTypeNotUsedFlag;}
		set {_DbTypeNotUsedFlag = value;}
	}



	/// <summary>
	/// ゲーム中での生成&初期化
	/// </summary>
	/// <param name="_act">ゲーム中で生成されているアクタースキル</param>
	/// <returns></returns>
	public SkillState InitSkill(ActorSkill _act) {
		// Every call builds a new SkillState, so a state made here is never shared between two
		// ActorSkills.
		SkillState lSkillState = new SkillState ();
		lSkillState.SkillMagni = 1.0f;
		lSkillState.actSkill = _act;
		// The sphere collider, when the object has one, starts disabled; objects without one skip
		// this step.
		SphereCollider lSphereCol = _act.Trans.GetComponent<SphereCollider> ();
		if (lSphereCol != null) {
			lSphereCol.enabled = false;
		}
		lSkillState.SkillDestroyFlag = false;
		lSkillState.IsLocal = _act.IsLocal;
		lSkillState.UsedCharActor = _act.UseChar;

		// ここから 残留思念 用に同じ処理を行うAwake で作っていたものを行う。
		lSkillState.TargetChar = _act.TargetChar;

		// The shared asset's own type comes back before each use, so REFERENCE is resolved per user.
		if (_BaseSkillType == null) {
			_BaseSkillType = _SkillType;
		}
		_SkillType = _BaseSkillType.Value;
		// GenerateStateInstance runs on the clone after the asset type is restored but before
		// REFERENCE is resolved and before the layer is chosen.
		lSkillState.SkillStateData = PlayerSkillData.GenerateStateInstance (lSkillState);
		// The passive attack type is used twice: it replaces a REFERENCE skill type, and a MELEE
		// or SYNCHRO_MELEE value later forces the blow flag on for non-heal skills.
		UserType FactorType = _act.UseChar.GetPassiveAbiritySave().PassiveAbirityTypeAttack();
		//属性の補正
		if(GetSkillType(_act) == UserType.REFERENCE)
		{
			// Resolution order is the passive attack type first, then, if that is also REFERENCE,
			// the character's own CharAttackType; a REFERENCE skill with a REFERENCE passive and
			// character type T ends as T.
			SetSkillType(_act, FactorType);
			if (GetSkillType(_act) == UserType.REFERENCE)
			{
				SetSkillType(_act, _act.UseChar.GetStates().ActorStates.CharAttackType);	//キャラの持つ攻撃属性
			}
		}

		//"特性"がデフォルトならば使用者の"種族"を" Attribute "に適応
		if (SkillTypeAttribute == string.Empty) {
			ActorCharStatus lStatus = _act.UseChar.GetStates();
			lSkillState.SkillStateData.FixSkillTrive = lStatus.ActorStates.CharRace;
		}
		// Cleared below for SAME_LAYER, MY and PLAYER_MIN_HP, which stops the melee blow override
		// for those kinds.
		bool bHeal = true;  //攻撃か回復か を判別する

		//レイヤー名を変える
		switch (TargetLayer) {
		case TargetLayerKind.PLAYER:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer ("EnemyAttack");
			break;
		case TargetLayerKind.ENEMY:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer ("PlayerAttack");
			break;
		case TargetLayerKind.SAME_LAYER:
		case TargetLayerKind.MY:
		case TargetLayerKind.PLAYER_MIN_HP:
			ActorPlayer lActorPlayer = _act.UseChar.GetTrans().GetComponent<ActorPlayer>();
			if(lActorPlayer != null) {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("PlayerHeal");
			}else {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("EnemyHeal");
			}

			bHeal = false;       //回復などの場合
			break;
		case TargetLayerKind.OTHER_LAYER:
			ActorPlayer lActorPlayer0 = _act.UseChar.GetTrans().GetComponent<ActorPlayer>();
			if(lActorPlayer0 != null) {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("PlayerAttack");
			}else {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("EnemyAttack");
			}
			break;
		case TargetLayerKind.ALL_LAYER:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("Default");
			break;
		case TargetLayerKind.MAP_WALL:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("AttackWall");
			break;
		}

		//属性がメレーの場合、吹っ飛びがありの設定をする
		if (_BaseBlowFlag == null) {
			_BaseBlowFlag = _BlowFlag;
		}
		SetBlowFlag(_BaseBlowFlag.Value);
		// The check uses FactorType, the passive attack type, not the resolved skill type; the int
		// casts compare the enum values directly.
		if ((int)FactorType == (int)UserType.MELEE || (int)FactorType == (int)UserType.SYNCHRO_MELEE) {
			//回復以外の場合
			if (bHeal) {
				// Sets the flag on the shared asset for this use; the next InitSkill restores the
				// original value first.
				SetBlowFlag(true);
			}
		}

		return lSkillState;
	}

	/// <summary>
	/// プールスキル生成&初期化
	/// </summary>
	/// <param name="_act">ゲーム中で生成されているアクタースキル</param>
	/// <returns></returns>
	public SkillState InitPoolSkill(ControllerBase.SlashParam _slashParam, ActorSkill _act, ControllerBase.EnemySkill _skillData) {
		// Unlike InitSkill, this reuses the ActorSkill's existing PlaySkillState and overwrites
		// its fields, so anything this method does not set keeps its earlier value.
		SkillState lSkillState = _act.PlaySkillState;

		//スキルの種類
		lSkillState.SkillType = _skillData.SkillType;

		//攻撃種別
		lSkillState.OffensiveType = _skillData.OffensiveType;

		//主参照ステータス
		lSkillState.DependState = _skillData.DependState;

		// ブローパワーが負の場合吹っ飛びモードあり
		if(_slashParam.BlowPower < 0)
		{
			lSkillState.BlowFlag = true;
			lSkillState.NonReactionFlag = false;
		}
		else if(_slashParam.BlowPower == 1)
		{
			// Exactly 1 means no flinch without blow; any other non-negative value, such as 0.5 or
			// 2, clears both flags in the branch below.
			lSkillState.BlowFlag = false;
			lSkillState.NonReactionFlag = true;
		}
		else
		{
			lSkillState.NonReactionFlag = false;
			lSkillState.BlowFlag = false;
		}
		

		// ToArray gives the state its own new array, so later changes to the EnemySkill's list do
		// not reach this state.
		lSkillState.AddPassive = _skillData.AddPassiveAbirityState.ToArray();
		lSkillState.SkillMagni = 1.0f;
		lSkillState.actSkill = _act;
		lSkillState.actSkill.SetCapsuleCollier.enabled = false;		//Skill生成時からCollider非アクティブ状態
		// Pool skills always count as local, so their hits run the local-only damage, MP and
		// effect steps in HitSkill.
		lSkillState.IsLocal = true;
		lSkillState.UsedCharActor = _act.UseChar;

		// ここから 残留思念 用に同じ処理を行うAwake で作っていたものを行う。
		lSkillState.TargetChar = _act.TargetChar;

		//ゲーム進行で使うデータをここで決定
		if(_slashParam.BulletName != string.Empty) {
		// Only the first entry of the named bullet's BulletsList is used; an empty BulletName
		// gives a default-constructed EnemyBulletMaster.Data instead.
		lSkillState.BulletData = lSkillState.UsedCharActor.GetActorEnemy.MasterDataPack.GetBulletDataByName(_slashParam.BulletName).BulletsList[0];
		}else {
			lSkillState.BulletData = new EnemyBulletMaster.Data();
		}
		lSkillState.SlashData = _slashParam;
		// GenerateStateInstance runs after SlashData and BulletData are set and before the
		// REFERENCE type is resolved.
		lSkillState.SkillStateData = PlayerSkillData.GenerateStateInstance (lSkillState);



		//属性に参照の場合使用者の属性の魔法になる
		if (GetSkillType(_act) == UserType.REFERENCE) {
			// For pool skills these calls write the SkillState filled above, so the resolved type
			// stays with this use and the asset field is left as it is.
			SetSkillType(_act, _act.UseChar.GetPassiveAbiritySave().PassiveAbirityTypeAttack());
			if (GetSkillType(_act) == UserType.REFERENCE) {
				SetSkillType(_act, _act.UseChar.GetStates().ActorStates.CharAttackType);	//キャラの持つ攻撃属性
			}
		}

		//"特性"がデフォルトならば使用者の"種族"を" Attribute "に適応
		if (SkillTypeAttribute == string.Empty) {
			ActorCharStatus lStatus = _act.UseChar.GetStates();
			lSkillState.SkillStateData.FixSkillTrive = lStatus.ActorStates.CharRace;
		}

		//レイヤー名を変える
		switch (TargetLayer) {
		case TargetLayerKind.PLAYER:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer ("EnemyAttack");
			break;
		case TargetLayerKind.ENEMY:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer ("PlayerAttack");
			break;
		case TargetLayerKind.SAME_LAYER:
		case TargetLayerKind.MY:
			ActorPlayer lActorPlayer = _act.UseChar.GetTrans().GetComponent<ActorPlayer>();
			if(lActorPlayer != null) {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("PlayerHeal");
			}else {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("EnemyHeal");
			}
			break;
		case TargetLayerKind.OTHER_LAYER:
			ActorPlayer lActorPlayer0 = _act.UseChar.GetTrans().GetComponent<ActorPlayer>();
			if(lActorPlayer0 != null) {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("PlayerAttack");
			}else {
				lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("EnemyAttack");
			}
			break;
		case TargetLayerKind.ALL_LAYER:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("Default");
		break;
		case TargetLayerKind.MAP_WALL:
			lSkillState.actSkill.gameObject.layer = LayerMask.NameToLayer("AttackWall");
		break;
		}
		// The launch sound and voice are played as the last step of pool setup.
		PlaySeSkill (lSkillState, PlaySe, PlaySeDelay, PlaySeEndTime);
		PlayVoiceSkill (lSkillState, VoiceName, VoiceDelay);

		return lSkillState;
	}

	/// <summary>
	/// スキルを実行
	/// @note 生成直後に呼び出される
	///  スキルコルーチン
	/// </summary>
	/// <returns></returns>
	/// <param name="_state">Skill state data</param>
	public IEnumerator StartSkill(SkillState _state) {
		while (_PlayerSkillData != null && _PlayerSkillCopy == null) {}
		// StartSkill has no yield, so its body runs at once when called; the coroutine from
		// StartSkillCR is created here and returned for the caller to run.
		IEnumerator coroutine = PlayerSkillData.StartSkillCR(_state.SkillStateData);
		
		//発射系の音
		PlaySeSkill (_state, PlaySe, PlaySeDelay ,PlaySeEndTime);
		PlayVoiceSkill (_state, VoiceName, VoiceDelay);

		//ヘイト加算
		if (_state.UsedCharActor.IsPlayer && _state.IsLocal) {
			int lPlayerId = _state.UsedCharActor.GetCtrPView ();
			AddActionHate (lPlayerId, ActionHate);
		}

		// SkillInvocation is called on the user after the sound, voice and hate steps.
		_state.SkillStateData.SkillState.UsedCharActor.SkillInvocation();
		return coroutine;
	}

	/// <summary>
	/// Both per-frame calls forward the use's SkillStateData to the clone, so they need a state
	/// built by InitSkill or InitPoolSkill.
	/// </summary>
	public void UpdateSkill(SkillState _state) {
		PlayerSkillData.UpdateSkill(_state.SkillStateData);
	}
	public void FixedUpdateSkill(SkillState _state) {
		PlayerSkillData.FixedUpdateSkill(_state.SkillStateData);
	}

	//スキルの効果が消えた時の終了処理
	public void ReleaseSkillAliment(SkillState _state) {
		// The destroy flag is raised first, then every sound in LoopSeObjList is stopped, before
		// the clone stops effects and releases the skill.
		_state.SkillDestroyFlag = true;
		StopSe(_state);
		PlayerSkillData.StopEffect (_state.SkillStateData);
		PlayerSkillData.ReleaseSkillAliment (_state.SkillStateData);
	}


	// hit diamage
	public void HitSkill(SkillState _state, Collider _other, Collider _atkCol = null) {
		// When IsHitSkillValid rejects the hit, nothing below runs, PlayerSkillData.HitSkill
		// included.
		if (!IsHitSkillValid(_state, _other, _atkCol)) return;

		// Power 0.8 with the database off gives 0.8; with SkillDBUseFlag on and attack 1500 it
		// gives 1.5. Below zero, the enemy path skips damage and the player path skips its whole
		// damage block.
		float power = _state.actSkill.PlaySkillDef.Power;
		if (_state.SkillStateData.SkillDBUseFlag) {
			power = _state.SkillStateData.SkillDBData.attack / 1000.0f;
		}

		// ターゲットの種類によってそれぞれ攻撃方法を変更します。
		bool playHit = false; // ヒット音用
		// A collider may carry more than one of ActorEnemy, ActorPlayer and ActorEnemyParts; each
		// one found is handled in turn and hitActor ends as the last one found.
		IActor hitActor = null;

		ActorEnemy enemy = _other.GetComponent<ActorEnemy> ();
		if (enemy != null) {
            // A dead, boxed or not-playing enemy ends the whole hit here, so the hit sound, HIT
            // passives and PlayerSkillData.HitSkill are all skipped.
            if (!enemy.IsAlive) return;
			if (enemy.IsInbox) return;
			if (!enemy.IsPlaying()) return;
            playHit = true;
			hitActor = enemy;
            // The callback runs synchronously inside HitSkillToEnemy, so its write to playHit is
            // seen at the check below.
            HitSkillToEnemy(_state, enemy, hitActor, power, () => {
                if (_state.IsLocal && power >= 0.0f) {	// ヒールの場合は killHateもしないし...
                    HitDamage(_state, _other, _atkCol, true);
                    if (enemy.OnDamaged(_state)) {	// Enemyに対ダメージ
                        // プレイヤーの場合MPを回復
                        ActorPlayer lPlayer = _state.UsedCharActor.GetTrans().GetComponent<ActorPlayer> ();
                        if (lPlayer != null) {
						    lPlayer.OnMagicControl(MP_HEAL_POINT, false,false, true);
                        }
                    } else {
                        // OnDamaged refusing the hit cancels the hit sound and HIT passives for
                        // this collider.
                        playHit = false;
                    }
                }
            } );
        }

		ActorPlayer player = _other.GetComponent<ActorPlayer> ();
		if (player != null) {
			playHit = true;
			hitActor = player;
			// playHit takes HitSkillToPlayer's result, which is false when a MY skill touches
			// someone other than its user, a Pattern 10 skill touches its own user, or OnDamaged
			// refuses it.
			playHit = HitSkillToPlayer(_state, player, hitActor, power, _other, _atkCol, () => {
                if (_state.SlashData != null) {
                    if (_state.SlashData.HitSe.Length != 0) {
                        PlaySeSkill(_state, _state.SlashData.HitSe, _state.SlashData.HitSeDelay, 0f);
                    }
                }
			});
		}

		ActorEnemyParts enemyParts = _other.GetComponent<ActorEnemyParts> ();
		if (enemyParts != null) {
			playHit = true;
			hitActor = enemyParts;
            // Unlike the enemy branch, enemy parts take damage on any local hit, heals included,
            // and their effects are spawned here at the collider instead of inside the helper.
            HitSkillToEnemyParts(_state, enemyParts, hitActor, power, () => {
                if (_state.IsLocal) {
                    HitDamage(_state, _other, _atkCol, true);
                    if (enemyParts.OnDamaged(_state)) {	// Enemyに対ダメージ
                        //エフェクトを再生するのは攻撃した本人のみ
                        if (_state.IsLocal && HitEfectiveName != "None" && !string.IsNullOrEmpty(HitEfectiveName)) {
                            ActorEffectManager.SpawnEffect(_other.transform.position, _other.transform.rotation, HitEfectiveName);
                        }
                        //使用者にエフェクト
                        if (_state.IsLocal && HitMyEfectiveName != "None" && !string.IsNullOrEmpty(HitMyEfectiveName) && _state.UsedCharActor != null) {
                            ActorEffectManager.SpawnEffect(_state.UsedCharActor.GetTrans().position, _state.UsedCharActor.GetTrans().rotation, HitMyEfectiveName);
                        }

                        // プレイヤーの場合MPを回復
                        ActorPlayer lPlayer = _state.UsedCharActor.GetTrans().GetComponent<ActorPlayer> ();
                        if (lPlayer != null) {
                            lPlayer.OnMagicControl(MP_HEAL_POINT, false,false, true);
                        }
                    } else {
                        playHit = false;
                    }
                }
            } );
		}

		// The HIT-timing passive effects follow the hit sound and go only to the last actor found.
		if (playHit) {
			PlaySeSkill(_state, HitSe, HitSeDelay, HitSeEndTime);
			PlayerSkillData.PassiveEffect(_state.SkillStateData, hitActor, SkillBase.PassiveAbirityAddTiming.HIT);
		}

		// スキルに当たった情報を渡す。
		PlayerSkillData.HitSkill(_state.SkillStateData, _other, hitActor);
	}

	/// <summary>
	/// Checks the collider for ActorPlayer, then ActorEnemy, then ActorEnemyParts. Only when the
	/// user is an ActorPlayer and the target layer is SAME_LAYER, PLAYER or MY must the target's
	/// exact type be ActorPlayer; a subclass or no actor fails. Every other case, a null user
	/// included, passes.
	/// </summary>
	bool IsHitSkillValid(SkillState _state, Collider _other, Collider _atkCol) {
		IActor hitActor = _other.GetComponent<ActorPlayer>();
		if( hitActor == null ){ hitActor =_other.GetComponent<ActorEnemy>(); }
		if( hitActor == null ){ hitActor =_other.GetComponent<ActorEnemyParts>(); }

		if( _state.actSkill.UseChar != null ){
			bool isPlayer = _state.actSkill.UseChar is ActorPlayer;
			//Trap or Bullet  to player
			if( isPlayer ){
				if (_state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.SAME_LAYER
					|| _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.PLAYER
					|| _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.MY) 
				{
					if (hitActor == null || hitActor.GetType() != typeof(ActorPlayer))
					{
						return false;
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Sound and effects need positive power, so zero or heal power only runs the callback. The hit
	/// effect is spawned with a zero position and rotation and the enemy passed in.
	/// </summary>
	void HitSkillToEnemy(SkillState _state, ActorEnemy _enemy, IActor _iactor, float _power, Action _PthomAction = null) {
		if( _enemy == null ){ return; }

		if( _power > 0 ){
			PlaySeSkill(_state, EnemHitSe, EnemHitSeDelay, EnemHitSeEndTime);

			//エフェクトを再生するのは攻撃した本人のみ
			if (_state.IsLocal && HitEfectiveName != "None" && !string.IsNullOrEmpty(HitEfectiveName)) {
				ActorEffectManager.SpawnEffect( new Vector3(), Quaternion.Euler(new Vector3()), HitEfectiveName, 1.0f, _enemy);
			}

			//使用者にエフェクト
			if (_state.IsLocal && HitMyEfectiveName != "None" && !string.IsNullOrEmpty (HitMyEfectiveName) && _state.UsedCharActor != null) {
				ActorEffectManager.SpawnEffect (_state.UsedCharActor.GetTrans().position, _state.UsedCharActor.GetTrans().rotation, HitMyEfectiveName);
			}
		}

		if (_PthomAction != null) {
			_PthomAction();
		}
	}

	// 攻撃スキルがプレイヤーに当たった場合 成功"True" 失敗"False"
	bool HitSkillToPlayer(SkillState _state, ActorPlayer _player, IActor _iactor, float _power, Collider _other, Collider _atkCol ,Action _PthomAction = null) {
		// Negative power skips everything but the callback and still returns true. With power 0 or
		// more, HitDamage stores FixSkillPower first, with _isAtkPlayer false, before the checks
		// that may reject the hit.
		if( _player == null ){ return false; }
		if( _power >= 0 ){
			if (TargetLayer == TargetLayerKind.MY && _state.actSkill.UseChar != _iactor) {
				return false;
			}
			HitDamage(_state, _other, _atkCol, false);
			if(_state.actSkill.PlaySkillState.SkillStateData != null && _state.actSkill.PlaySkillState.SkillStateData.SkillDBData != null
			   && _state.actSkill.PlaySkillState.SkillStateData.SkillDBData.Pattern == 10) {
				ActorPlayer lcp = _state.UsedCharActor.GetActorPlayer;
				if(_player == lcp) {
					return false;
				}
			}
			// PLAYER_MIN_HP does not call OnDamaged, so the hit always counts and goes on to sound
			// and effects.
			if (_TargetLayer == TargetLayerKind.PLAYER_MIN_HP) {
			} else {
				if (!_player.OnDamaged(_state)) {
					return false;
				}
			}
			PlaySeSkill(_state, EnemHitSe, EnemHitSeDelay, EnemHitSeEndTime);

			//エフェクトを再生するのは攻撃した本人のみ
			if (_state.IsLocal && HitEfectiveName != "None" && !string.IsNullOrEmpty(HitEfectiveName)) {
 				ActorEffectManager.SpawnEffect( new Vector3() ,Quaternion.Euler( new Vector3()), HitEfectiveName, 0.0f, 1.0f, _player);
			}

			//使用者にエフェクト
			if (_state.IsLocal && HitMyEfectiveName != "None" && !string.IsNullOrEmpty (HitMyEfectiveName) && _state.UsedCharActor != null) {
				ActorEffectManager.SpawnEffect (_state.UsedCharActor.GetTrans().position, _state.UsedCharActor.GetTrans().rotation, HitMyEfectiveName);
			}
		}
		if (_PthomAction != null) {
			_PthomAction();
		}
		return true;
	}

	/// <summary>
	/// Enemy parts have no power check; the enemy-hit sound plays on every call, then the callback
	/// runs.
	/// </summary>
	void HitSkillToEnemyParts(SkillState _state, ActorEnemyParts _enemyParts, IActor _iactor, float _power, Action _PthomAction = null) {
		if( _enemyParts == null ){ return; }

		PlaySeSkill(_state, EnemHitSe, EnemHitSeDelay, EnemHitSeEndTime);

		if (_PthomAction != null) {
			_PthomAction();
		}
	}



	/// <summary>
	/// ブレイク処理
	/// </summary>
	/// <returns></returns>
	public bool SkillGuardBreakCheck() {
		// Reads the asset's offensive type through the parameterless getter, so a pool skill's
		// SkillState OffensiveType is not read here.
		bool ret = false;

		//ブレイク攻撃
		if ((GetOffensiveType() == SkillOffensiveType.BREAK_PHYSICS) 
		    || (GetOffensiveType() == SkillOffensiveType.BREAK_MAGIC))
		{
			ret = true;
		}
		return ret;
	}




	/// <summary>
	/// Stores a hit's damage in the acting skill's FixSkillPower, with the hit point and collider.
	/// HitSkill passes _isAtkPlayer true for hits on enemies and enemy parts and false for hits on
	/// players.
	/// </summary>
	public void HitDamage(SkillState _state, Collider _other, Collider _atkCol, bool _isAtkPlayer) {
		if( _other != null ){
			float Val = 0;
			// Fixed damage takes Power unchanged and returns before stats, multipliers, the hit
			// point and the collider are stored.
			if( GetOffensiveType() == SkillOffensiveType.FIXED_DALMAGE ){
				_state.actSkill.PlaySkillState.SkillStateData.FixSkillPower = _state.actSkill.PlaySkillDef.Power;
				return;
			}
			// プレイヤーへの攻撃で Pattern10 のスキルはダメージ無し
			if( !_isAtkPlayer && _state.actSkill.PlaySkillState.SkillStateData != null
			   && _state.actSkill.PlaySkillState.SkillStateData.SkillDBData != null
			   && _state.actSkill.PlaySkillState.SkillStateData.SkillDBData.Pattern == 10) {
					_state.actSkill.PlaySkillState.SkillStateData.FixSkillPower = 0;
					return;
			}

			// Stat value is the STATE_ category matching the depend state, from
			// GetStatusUpCategory, times AlterSTR; each stat case uses AlterSTR. The ally target
			// kinds flip the sign so the result is a heal.
			ActorCharStatus lStatus = _state.actSkill.UseChar.GetPassiveAbiritySave().StatusUpAbirity();
			ActorCharStatus ActorStatus = _state.actSkill.UseChar.GetStates();
			switch (_state.actSkill.PlaySkillDef.GetDependState(_state.actSkill)) {
			case SkillDependState.STR:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_ATK, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				//レイヤー:味方の場合
				if (_state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.SAME_LAYER 
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.PLAYER_MIN_HP
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.MY) {
					Val *= -1.0f;
				}

				break;
			case SkillDependState.MSTR:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_MATK, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				//レイヤー:味方の場合
				if (_state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.SAME_LAYER 
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.PLAYER_MIN_HP
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.MY) {
					Val *= -1.0f;
				}
			
				break;
			case SkillDependState.DEF:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_DEF, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				//レイヤー:味方の場合
				if (_state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.SAME_LAYER 
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.PLAYER_MIN_HP
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.MY) {
					Val *= -1.0f;
				}

				break;
			case SkillDependState.MDEF:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_MDEF, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				//レイヤー:味方の場合
				if (_state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.SAME_LAYER 
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.PLAYER_MIN_HP
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.MY) {
					Val *= -1.0f;
				}

				break;
			// NONE leaves Val at 0, so FixSkillPower ends as 0 after the multiplies.
			case SkillDependState.NONE:
				break;
			case SkillDependState.NOT_DEPENDENT:
				// NOT_DEPENDENT uses Power in place of a stat; Power then enters again as dbvalue
				// below unless SkillDBUseFlag is on.
				Val = _state.actSkill.PlaySkillDef.Power;
				//レイヤー:味方の場合
				if (_state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.SAME_LAYER 
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.PLAYER_MIN_HP
				    || _state.actSkill.PlaySkillDef.TargetLayer == TargetLayerKind.MY) {
					Val *= -1.0f;
				}

				break;
			}

			// DBの数値を適応する
			// DBがなければ元々入ってる値を使う
			float dbvalue = _state.actSkill.PlaySkillDef.Power;
			if( _state.SkillStateData.SkillDBUseFlag ){
				dbvalue = _state.SkillStateData.SkillDBData.attack/1000.0f;
			}
			// Stat 200 with database attack 1500 gives dbvalue 1.5; with SkillMagni 1 power is
			// 0.015 and Val becomes 3.0.
			float power = dbvalue * _state.SkillMagni/100.0f;
			Val *= power;

			// Heals grow by the user's HealMagicUpAbirity percent: Val -3 with 20 gives -3.6.
			if( Val < 0.0f ){ Val += Val * _state.actSkill.UseChar.GetPassiveAbiritySave().HealMagicUpAbirity() / 100.0f; }

			if (_isAtkPlayer) {
				Val *= InGameHUD.PlayerAttackMagni;
			} else {
				Val *= InGameHUD.PlayerDamageMagni;
			}

			// Mathf.Ceil rounds toward positive infinity, so 3.2 becomes 4 but the heal -3.6
			// becomes -3.
			_state.actSkill.PlaySkillState.SkillStateData.FixSkillPower = Mathf.Ceil(Val);
			
			if (_atkCol != null) {
				_state.HitContact = _atkCol.transform.position;
			} else {
				_state.HitContact = _state.actSkill.Trans.position;
			}
			_state.HitColSave = _other;
			
			//指南中は攻撃力を0にする
			if (IngameTutorialManager.IsAbilityOnly) {
				if (_state.actSkill.PlaySkillDef.UsedMp <= 0 && _isAtkPlayer) {
					_state.actSkill.PlaySkillState.SkillStateData.FixSkillPower = 0;
				}
			}
		}
	}

	/// <summary>
	/// Static stat lookup for regeneration values, with no sign flip, database power or HUD
	/// multiplier. Stat 200 and _power 50 give 100, then a random -10% to +10% gives 90 to 110
	/// before Ceil. NONE and NOT_DEPENDENT use 1, so _power 50 gives 0.45 to 0.55, which Ceil turns
	/// into 1.
	/// </summary>
	public static float RejenePowerCal(SkillState _state, float _power) {
		
		float Val = 0;

			ActorCharStatus lStatus = _state.actSkill.UseChar.GetPassiveAbiritySave().StatusUpAbirity();
			ActorCharStatus ActorStatus = _state.actSkill.UseChar.GetStates();
			switch (_state.actSkill.PlaySkillDef.GetDependState(_state.actSkill)) {
			case SkillDependState.STR:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_ATK, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				break;
			case SkillDependState.MSTR:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_MATK, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				break;
			case SkillDependState.DEF:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_DEF, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				break;
			case SkillDependState.MDEF:
				Val += _state.actSkill.UseChar.GetPassiveAbiritySave().GetStatusUpCategory(ActorCharPassiveAbirity.PassiveAbirityCategory.STATE_MDEF, ActorStatus, lStatus) * _state.actSkill.UseChar.GetStates().ActorStates.AlterSTR;
				break;
			case SkillDependState.NONE:
			case SkillDependState.NOT_DEPENDENT:
				Val = 1.0f;
				break;
			}

		float power = _power / 100.0f;
		Val *= power;
		float junby = UnityEngine.Random.Range(-0.1f, 0.1f);
		Val += Val * junby;
		return Mathf.Ceil(Val);
	}

	// ヘイト加算
	public void AddActionHate(int _AttackedPlayerPhotonID, float _hetaNum) {
		// Finds the controller by Photon id, then adds the same amount to each enemy, skipping
		// null, dead, boxed and EneState-less ones.
		PlayerController lPlayer = ActorManager.FindPlayerControllerFromPhotonID (_AttackedPlayerPhotonID);

		foreach( KeyValuePair<int, ActorEnemy> cene in ActorManager.Enemies ){
			if( cene.Value == null ) continue;		// null@
			if( !cene.Value.IsAlive) continue;		// 生きていない
			if( cene.Value.IsInbox) continue;		// 報酬待ちのため無効

			if( cene.Value.EneState == null ) continue;
			cene.Value.EneState.ForceAddHate( lPlayer, _hetaNum );
		}
	}

	/// <summary>
	/// Same enemy filter as the id overload, for callers that already hold the PlayerController.
	/// </summary>
	public void AddActionHate(PlayerController _AttackedPlayer, float _hetaNum) {
		foreach( KeyValuePair<int, ActorEnemy> cene in ActorManager.Enemies ){
			if( cene.Value == null ) continue;		// null@
			if( !cene.Value.IsAlive ) continue;		// 生きていない
			if( cene.Value.IsInbox) continue;		// 報酬待ちのため無効

			if( cene.Value.EneState == null ) continue;
			cene.Value.EneState.ForceAddHate( _AttackedPlayer, _hetaNum );
		}
	}



	#region スキル実行時のSE
	/// <summary>
	/// 実行時の音
	/// </summary>
	/// <param name="_state"></param>
	public void PlaySeSkill(SkillState _state, string _name, float _delay, float _end) {
		// Null, empty and "None" names are ignored. Each played sound goes into LoopSeObjList so
		// StopSe can find it later by name or stop them all.
		if (_name == string.Empty || _name == "None" || _name == null) {
			return;
		}
		AudioObject lAudio = AudioController.Play (_name, 1, _delay);
		_state.LoopSeObjList.Add(lAudio);
		// A positive end time schedules a stop through NORVIRIX.CoroutineManager; zero or less
		// leaves the sound playing until a StopSe call.
		if (_end > 0) {
			//終了したら消す;
			NORVIRIX.CoroutineManager.StartCR(EndPlaySeSkill(_state, _name, _end));
		}
	}
	//指定時間たったら消す
	public IEnumerator EndPlaySeSkill (SkillState _state, string _name, float _end) {

			//攻撃スピードにあわせて持続時間を変える
		float animSpd = 1.0f;
		if (ChangeSeLifeTime) {
				animSpd = _state.UsedCharActor.GetAnimationSpeed ();
			}

		// End 2 s with animation speed 1.5 waits about 1.33 s; with ChangeSeLifeTime off the speed
		// stays 1 and the wait is 2 s.
		yield return new WaitForSeconds (_end / animSpd);
		StopSe (_state, _name);
	}
	

	/// <summary>
	/// Works like PlaySeSkill with no end time: the voice stays in LoopSeObjList until a StopSe
	/// call stops it.
	/// </summary>
	public void PlayVoiceSkill (SkillState _state, string _name, float _delay) {
		if (_name == string.Empty || _name == "None" || _name == null) {
			return;
		}
		AudioObject lAudio = AudioController.Play (_name, 1, _delay);
		_state.LoopSeObjList.Add(lAudio);
	}

	/// <summary>
	/// This and the pairs below play or stop one configured sound through the general PlaySeSkill
	/// and the name-based StopSe.
	/// </summary>
	public void PlaySeSkill(SkillState _state) {
		PlaySeSkill(_state, PlaySe, PlaySeDelay, PlaySeEndTime);
	}

	public void StopSeSkill(SkillState _state) {
		StopSe(_state, PlaySe);
	}

	/// <summary>
	/// 起動音
	/// </summary>
	/// <param name="_state"></param>
	public void ActivePlaySeSkill(SkillState _state) {
		PlaySeSkill (_state, ActivateSe, ActivateSeDelay, ActivateSeEndTime);
	}

	public void ActiveStopSeSkill(SkillState _state) {
		StopSe (_state, ActivateSe);
	}

	/// <summary>
	/// 当たった時の音
	/// </summary>
	/// <param name="_state"></param>
	public void BombPlaySeSkill(SkillState _state) {
		PlaySeSkill (_state, BombSe, BombSeDelay, BombSeEndTime);
	}

	public void BombStopSeSkill(SkillState _state) {
		StopSe (_state, BombSe);
	}
	
	public void HitPlaySeSkill(SkillState _state) {
		PlaySeSkill (_state, HitSe, _HitSeDelay,HitSeEndTime);
	}
	
	public void HitStopSeSkill(SkillState _state) {
		StopSe (_state, HitSe);
	}
	
	/// <summary>
	/// Stops every non-null entry but leaves them in the list; a null state or list is ignored.
	/// </summary>
	public void StopSe(SkillState _state) {
		if (_state != null && _state.LoopSeObjList != null) {
			foreach (AudioObject lAudio in _state.LoopSeObjList) {
				if (lAudio != null) {
					lAudio.Stop();
				}
				
			}
		}
	}

	/// <summary>
	/// Stops only the first entry whose audioItem.Name matches and then returns, so two live copies
	/// of one sound need two calls; entries without an audioItem are skipped.
	/// </summary>
	public void StopSe(SkillState _state, string _name) {
		if (_state.LoopSeObjList == null || string.IsNullOrEmpty(_name)) {
			return;
		}
		foreach (AudioObject lAudio in _state.LoopSeObjList) {
			if (lAudio == null) {
				continue;
			}
			if (lAudio.audioItem == null) {
				continue;
			}
			if (lAudio.audioItem.Name == _name) {
				lAudio.Stop();
				return;
			}
		}
	}


	#endregion
	
	//サモンの攻撃力を計算
	private float CalcSummonDamage(SkillState _state) {
		// Base value as in HitDamage: Power, or database attack divided by 1000 when
		// SkillDBUseFlag is on.
		float attackValue = _state.actSkill.PlaySkillDef.Power;
		if( _state.SkillStateData.SkillDBUseFlag ){
			attackValue = _state.SkillStateData.SkillDBData.attack/1000.0f;
		}
		
			//オンライン時
			if (FFOPhotonClient.IsOnlinePlaying)
			{
	
				// Online, the summon belongs to the player whose id
				// ActorSkillManager.CallPlayerIdSummon holds; if no controller matches, an error
				// is logged and the local player's summon power multiplies the base value without
				// the /1000 scaling.
				int lPlayerId = ActorSkillManager.CallPlayerIdSummon;
				PlayerController lPlayer = ActorManager.FindPlayerControllerFromPhotonID(lPlayerId);
				
				if (lPlayer == null)
				{
					Debug.LogError("SklillDefine::CalcSummonDamage \n PlayerController is Null");
					
					//自分のサモン攻撃力を使う
					attackValue *= ActorManager.MyPlayerController.SummonInfo.power;
					return attackValue;
				}
				//サモンパラメータ
				float lSummonParam = lPlayer.SummonInfo.power;
				
				//応援バフ係数を求める
				int lCheerCount = 0;
				// The cheer count is the sum of SupportCount over all support entries and selects
				// the cheer parameter.
				for (int lCnt = 0; lCnt < ActorSkillManager.SupportUserCount.Count; ++lCnt) {
					lCheerCount += ActorSkillManager.SupportUserCount[lCnt].SupportCount;
				}
				
				// Summon power 1200, attack 1.5 and cheer parameter 1100 give 1.2 × 1.5 × 1.1 =
				// 1.98.
				float lCheerParam = lPlayer.SummonInfo.GetCheerParameterCheer1(lCheerCount);
				
				//サモンの攻撃力に応援バフを掛け算
				attackValue = (lSummonParam / 1000.0f) * attackValue * (lCheerParam / 1000.0f);
				
			}
			else {
				
				//自分のサモン攻撃力を使う
				float lSummonParam = ActorManager.MyPlayerController.SummonInfo.power;
				// Offline the raw summon power multiplies attackValue, without the division by
				// 1000 used online.
				attackValue = lSummonParam * attackValue;
			}
		return attackValue;
	}

	// 使用しているスキルのエフェクト名取得
	public List<string> GetSkillEffectName() {
		// Both names are returned as stored, "None" included.
		return new List<string>() { HitEfectiveName, HitMyEfectiveName };
	}

	//自分のスキルの中に繋げれるものがあるかどうか（入力が必要な物）
	public ActorSkill GetNextSkill() {
		// Asks the cloned SkillBase for a follow-up skill.
		return PlayerSkillData.GetNexSkill();
	}
}
