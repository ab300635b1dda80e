/*
 * Skill state that adds a list of integers, LocalSkillSave, to SkillStateBase.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill_Double_State : SkillStateBase
{
    public List<int> LocalSkillSave { get; set; }
}
