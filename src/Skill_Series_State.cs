/*
 * Holds the IDs of locally spawned skills for a series-fired physical skill.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 単発物理（複数が時間をずらして発射される）
 * 
 */
public class	Skill_Series_State : SkillStateBase
{
	public	List<int>			LocalSkillSave { get; set; }
}
