using UnityEngine;

/// <summary>
/// Plain holder of integer IDs with no logic; every field defaults to zero until assigned.
/// </summary>
public class SetAbilitySkillData
{
	public int SkillID;
	public int SkillElementID;
	public int SkillIconID;
	public int SkillAbnormalIconID;
	public int SkillUseWeapon;
	public int SkillUseJob;
};

/// <summary>
/// Serializable so Unity can store the public ActorStates, JobID and WeaponID fields with the
/// object.
/// </summary>
[System.Serializable]
public class ActorCharStatus
{
	// アビリティ計算済みのステータス情報
	public struct ActorState
	{
		/// <summary>
		/// 最大HP
		/// </summary>
		public float MaxHp;

		/// <summary>
		/// 最大MP
		/// </summary>
		public float MaxMp;

		/// <summary>
		/// 最大離散ゲージ
		/// </summary>
		public float MaxGuardBreak;

		/// <summary>
		/// 離散ゲージ回復量
		/// </summary>
		public float GuardBreakRec;

		/// <summary>
		/// ちから
		/// </summary>
		public float Str;

		/// <summary>
		/// ちから（魔法攻撃）
		/// </summary>
		public float MStr;

		/// <summary>
		/// みのまもり
		/// </summary>
		public float Def;

		/// <summary>
		/// みのまもり（魔法攻撃）
		/// </summary>
		public float MDef;

		/// <summary>
		/// 攻撃属性
		/// </summary>
		public UserType CharAttackType;

		/// <summary>
		/// 防御属性
		/// </summary>
		public UserType CharDefenceType;

		/// <summary>
		/// キャラの種族
		/// </summary>
		public UserRace CharRace;

		/// <summary>
		/// スロウ反射確率
		/// </summary>
		public float ResistSlow;


		/// <summary>
		/// 封印反射確率
		/// </summary>
		public float ResistStop;

		/// <summary>
		/// たおれ反射確率
		/// </summary>
		public float ResistSwoon;


		/// <summary>
		/// 毒反射確率
		/// </summary>
		public float ResistPoison;

		/// <summary>
		/// 睡眠反射確率
		/// </summary>
		public float ResistCantAttack;

		/// <summary>
		/// 混乱反射確率
		/// </summary>
		public float ResistCantDeffence;

		/// <summary>
		/// 魅了反射確率
		/// </summary>
		public float ResistCantPtChange;

		/// <summary>
		/// 呪い（テンション減少）反射確率
		/// </summary>
		public float ResistMajicDeath;

		/// <summary>
		/// 暗闇反射確率
		/// </summary>
		public float ResistBlind;

		/// <summary>
		/// ステ減少反射確率
		/// </summary>
		public float ResistParametersDown;

		/// <summary>
		/// クリティカル確率
		/// </summary>
		public float CritProbability;

		/// <summary>
		/// クリティカルダメージ倍率
		/// </summary>
		public float CritMagni;

		/// <summary>
		/// みのまもり貫通
		/// </summary>
		public float MinimamDamageMagni;

		/// <summary>
		/// 攻撃補正倍率数値
		/// </summary>
		public float AlterSTR;
	};

	/// <summary>
	/// A struct field, so reading ActorStates into a local copies it; changes made to that copy do
	/// not reach this object.
	/// </summary>
	public ActorState ActorStates;

	public int JobID;
	public int WeaponID;

	/// <summary>
	/// Leaves every stat at its default of zero until ActorStateInit or ActorStateResetInit is
	/// called.
	/// </summary>
	public ActorCharStatus()
	{
		
	}

	/// <summary>
	/// ActorStateInit
	/// </summary>
	/// <returns>非</returns>
	public void ActorStateInit()
	{
		// HP
		ActorStates.MaxHp = 200.0f;
		// MP
		ActorStates.MaxMp = 200.0f;
		// 離散ゲージの最大値
		ActorStates.MaxGuardBreak = 500.0f;
		// 離散ゲージの回復量
		ActorStates.GuardBreakRec = 3.0f;
		// ちから
		ActorStates.Str = 10.0f;
		// ちから（魔法攻撃）
		ActorStates.MStr = 10.0f;
		// みのまもり
		ActorStates.Def = 0.0f;
		// みのまもり（魔法防御）
		ActorStates.MDef = 0.0f;
		// 種族
		ActorStates.CharRace = UserRace.NORMAL;
		// 攻撃属性
		ActorStates.CharAttackType = UserType.NORMAL;
		// 防御属性
		ActorStates.CharDefenceType = UserType.NORMAL;

		// 各状態の耐性
		// スロウ耐性
		ActorStates.ResistSlow = 0.0f;
		// 封印耐性
		ActorStates.ResistStop = 0.0f;
		// たおれ耐性
		ActorStates.ResistSwoon = 0.0f;
		// 毒耐性
		ActorStates.ResistPoison = 0.0f;
		// 睡眠耐性
		ActorStates.ResistCantAttack = 0.0f;
		// 混乱耐性
		ActorStates.ResistCantDeffence = 0.0f;
		// 魅了耐性
		ActorStates.ResistCantPtChange = 0.0f;
		// 呪い（テンション減少）耐性
		ActorStates.ResistMajicDeath = 0.0f;
		// 暗闇耐性
		ActorStates.ResistBlind = 0.0f;
		// ステ減少耐性
		ActorStates.ResistParametersDown = 0.0f;
		// クリティカル確率
		ActorStates.CritProbability = 5.0f;
		// クリティカル倍率
		ActorStates.CritMagni = 200.0f;
		// みのまもり貫通
		ActorStates.MinimamDamageMagni = 0.1f;
		// 攻撃補正倍率
		ActorStates.AlterSTR = 1.0f;

	}

	/// <summary>
	/// ActorStateResetInit
	/// </summary>
	/// <returns>非</returns>
	public void ActorStateResetInit(float _init = 0)
	{
		// HP最大値
		ActorStates.MaxHp = _init;
		// MP最大値
		ActorStates.MaxMp = _init;
		// 離散ゲージの最大値
		ActorStates.MaxGuardBreak = _init;
		// ちから
		ActorStates.Str = _init;
		// ちから
		ActorStates.MStr = _init;
		// みのまもり
		ActorStates.Def = _init;
		// みのまもり（魔法防御）
		ActorStates.MDef = _init;
		// 種族
		ActorStates.CharRace = UserRace.NORMAL;
		// 攻撃属性
		ActorStates.CharAttackType = UserType.NORMAL;
		// 防御属性
		ActorStates.CharDefenceType = UserType.NORMAL;

		// 各状態の耐性
		// スロウ耐性
		ActorStates.ResistSlow = _init;
		// 封印耐性
		ActorStates.ResistStop= _init;
		// たおれ耐性
		ActorStates.ResistSwoon = _init;
		// 毒耐性
		ActorStates.ResistPoison = _init;
		// 睡眠耐性
		ActorStates.ResistCantAttack = _init;
		// 混乱耐性
		ActorStates.ResistCantDeffence = _init;
		// 魅了耐性
		ActorStates.ResistCantPtChange = _init;
		// 呪い（テンション減少）耐性
		ActorStates.ResistMajicDeath = _init;
		// 暗闇耐性
		ActorStates.ResistBlind = _init;
		// ステ減少耐性
		ActorStates.ResistParametersDown = _init;
		// クリティカル確率
		ActorStates.CritProbability = _init;
		// クリティカル倍率
		ActorStates.CritMagni = _init;
		// みのまもり貫通
		ActorStates.MinimamDamageMagni = _init;
		// 攻撃補正倍率
		ActorStates.AlterSTR = _init;

	}

	/// <summary>
	/// 攻撃属性を取得
	/// </summary>
	/// <returns>UserType</returns>
	public int GetAttackElement()
	{
		// Returns the enum's underlying integer, so reordering or renumbering UserType changes
		// what callers receive.
		return (int)ActorStates.CharAttackType;
	}
	
	/// <summary>
	/// 状態異常への抵抗値取得
	/// </summary>
	/// <returns>抵抗値</returns>
	public float GetResistState(ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern _resist)
	{
		// Any pattern not listed below falls through to the default branch and reads as zero
		// resistance, so a new ailment type gets no resistance until it is mapped here.
		float ret = 0.0f;
		switch (_resist)
		{
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SLOW:
				ret = ActorStates.ResistSlow;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STOP:
				ret = ActorStates.ResistStop;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.SWOON:
				ret = ActorStates.ResistSwoon;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.POISON:
				ret = ActorStates.ResistPoison;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.CANT_ATTACK:
				ret = ActorStates.ResistCantAttack;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.CANT_DEFFECE:
				ret = ActorStates.ResistCantDeffence;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.CANT_PT_CHANGE:
				ret = ActorStates.ResistCantPtChange;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.MAJIC_DEATH:
				ret = ActorStates.ResistMajicDeath;
				break;
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.BLIND:
				ret = ActorStates.ResistBlind;
				break;
			// All four stat-down patterns share one resistance value, so raising
			// ResistParametersDown protects against attack, defence, magic attack and magic
			// defence drops together.
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_ATK_DOWN:
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_DEF_DOWN:
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MATK_DOWN:
			case ActorCharPassiveAbirity.PassiveAbirityAbnormalityPattern.STATE_MDEF_DOWN:
				ret = ActorStates.ResistParametersDown;
				break;
			default:
				break;
		}

		return ret;
	}
}
