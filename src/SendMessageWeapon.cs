/*
 * Forwards trigger hits from a weapon's collider to the skill currently set on it, skipping the
 * character holding the weapon. When no skill is set, hits are ignored.
 */
using UnityEngine;

/// <summary>
/// 武器の当たり判定を、その時に使っているスキルへ伝える
/// </summary>
public class SendMessageWeapon : MonoBehaviour
{
	// 武器を持っているキャラクター
	public GameObject ParentCharctor;

	// 武器で出しているスキル
	ActorSkill UsedActorSkill;

	Collider __Col;
	Collider Col
	{
		get
		{
			if (__Col == null)
			{
				// The collider is looked up on first use and cached.
				__Col = GetComponent<Collider>();
			}
			return __Col;
		}
	}

	/// <summary>
	/// 武器で出しているスキルを設定する
	/// </summary>
	public void SetUsedActorSkill(ActorSkill _actSkill)
	{
		UsedActorSkill = _actSkill;
	}

	void OnTriggerEnter(Collider _other)
	{
		if (UsedActorSkill == null)
		{
			return;
		}
		// 持ち主には当てない
		if (ParentCharctor != null && _other.gameObject == ParentCharctor)
		{
			return;
		}
		UsedActorSkill.HitWeapon(_other, Col);
	}
}
