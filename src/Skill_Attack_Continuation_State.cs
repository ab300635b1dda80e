using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skill_Attack_Continuation_Stateクラス
/// </summary>
public class Skill_Attack_Continuation_State : SkillStateBase
{
	/// <summary>
	/// _MySphereCollider プロパティ
	/// 武器側で持っていないのはキャラ固有のため攻撃判定武器が違うので
	/// </summary>
		
	public SphereCollider MySphereCollider{
		get;
		set;
	}
	
	/// <summary>
	/// DictChildObj プロパティ
	/// </summary>
		
	public Dictionary<int, GameObject> DictChildObj{
		get;
		set;
	}
}
