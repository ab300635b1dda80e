using System.Collections.Generic;

/// <summary>
/// スキル処理クラス（SkillBase）ごとの実行中ステートの基底
/// </summary>
public class SkillStateBase
{
	/// <summary>
	/// 使用者・対象・ヒット情報などの共通ステート
	/// </summary>
	public SkillState SkillState { get; set; }

	/// <summary>
	/// スキル DB のデータ（無ければ null でスキル定義の値を使う）
	/// </summary>
	public SkillDB.Data SkillDBData { get; set; }

	/// <summary>
	/// スキル DB の値で威力を出すか。DB のデータがあり、スキル定義が DB の種別を使う時
	/// </summary>
	public bool SkillDBUseFlag
	{
		get
		{
			if (SkillDBData == null)
			{
				return false;
			}
			return !(SkillState != null && SkillState.actSkill != null && SkillState.actSkill.PlaySkillDef.DbTypeNotUsedFlag);
		}
	}

	// 確定した威力（HitDamage で算出、受け手が防御等を計算する）
	public float FixSkillPower { get; set; }

	// 威力の種族（特性）
	public UserRace FixSkillTrive { get; set; }

	// 生成したエフェクトの ID
	List<int> _EffectIdSave = new List<int>();
	public List<int> EffectIdSave
	{
		get { return _EffectIdSave; }
	}

	public bool AttackStartFlag { get; set; }
	public bool IsNormalAttackFlag { get; set; }
	public bool ReleaseFlag { get; set; }
}
