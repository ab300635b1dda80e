/// <summary>
/// 単発攻撃スキルのステート
/// </summary>
public class Skill_Attack_Once_State : SkillStateBase
{
}
