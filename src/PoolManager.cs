/*
 * Pools for effects, keyed by name, and for enemy attack skills cloned from one prefab. A spawn
 * reuses an inactive pooled object or creates one, then places and activates it. The matching
 * PoolReturn call reparents the object under this manager and deactivates it, and that is what
 * frees it again. Attack skills are registered with ActorSkillManager under a new view ID, and
 * coroutines here time their collider windows and move bullets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 使い回すエフェクトと敵の攻撃スキル（斬撃・弾）のプール
/// </summary>
public class PoolManager : SingletonMonoBehaviourFast<PoolManager>
{
	// 敵の攻撃判定のスキル（Skills/ 以下のプレハブ名）
	const string AttackSkillName = "Skill_Enemy_AttackPool";
	// 弾の大きさ
	const float BulletRadius = 0.5f;

	// エフェクトのプール（名前ごと）
	Dictionary<string, List<ActorEffect>> EffectPool = new Dictionary<string, List<ActorEffect>>();
	// 敵の攻撃スキルのプール
	List<ActorSkill> SkillPool = new List<ActorSkill>();
	// 攻撃スキルのプレハブ
	GameObject AttackSkillPrefab;

	#region エフェクト

	/// <summary>
	/// エフェクトをプールから出して指定位置で指定時間再生する
	/// </summary>
	public ActorEffect SpawnEffect(string _name, Vector3 _pos, float _time)
	{
		List<ActorEffect> pool;
		if (!EffectPool.TryGetValue(_name, out pool))
		{
			pool = new List<ActorEffect>();
			EffectPool.Add(_name, pool);
		}

		// An entry counts as free only while its GameObject is inactive; destroyed entries are
		// skipped but stay in the list.
		ActorEffect effect = pool.Find((ActorEffect _e) => { return _e != null && !_e.GObj.activeSelf; });
		if (effect == null)
		{
			GameObject prefab = null;
			// The prefab is read right after this call, so only a callback that runs before the
			// call returns supplies it; otherwise an empty GameObject gets an added ActorEffect.
			AssetBundleManager.LoadEffectModel(_name, (_g) => { prefab = _g; });
			GameObject obj = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
			obj.name = _name;
			obj.transform.SetParent(transform, false);
			effect = obj.GetComponent<ActorEffect>();
			if (effect == null)
			{
				effect = obj.AddComponent<ActorEffect>();
			}
			effect.IsPoolEffect = true;
			pool.Add(effect);
		}

		effect.Trans.position = _pos;
		effect.GObj.SetActive(true);
		effect.Init(_time);
		return effect;
	}

	/// <summary>
	/// エフェクトをプールへ戻す
	/// </summary>
	public void PoolReturnEffect(ActorEffect _effect)
	{
		if (_effect == null)
		{
			return;
		}
		_effect.Trans.SetParent(transform, false);
		_effect.GObj.SetActive(false);
	}

	#endregion

	#region 敵の攻撃スキル

	/// <summary>
	/// 敵の斬撃の当たり判定を出す（敵の武器の位置、データの時間だけ判定を出す）
	/// </summary>
	public void SpawnAttackSkill(ControllerBase.SlashParam _slashParam, ActorEnemy _enemy)
	{
		ActorSkill skill = TakePoolSkill(_slashParam, _enemy);
		if (skill == null)
		{
			return;
		}

		// 武器の当たり判定の位置と形に合わせる
		Transform parent = _enemy.Trans;
		CapsuleCollider capsule = skill.SetCapsuleCollier;
		// The weapon index must lie within WeaponColliders and point to a non-null collider.
		// Otherwise the skill follows the enemy root, and the capsule keeps the shape it already
		// has.
		if (_enemy.WeaponColliders != null && _slashParam.WeaponID >= 0 && _slashParam.WeaponID < _enemy.WeaponColliders.Count && _enemy.WeaponColliders[_slashParam.WeaponID] != null)
		{
			Collider weapon = _enemy.WeaponColliders[_slashParam.WeaponID];
			parent = weapon.transform;
			CapsuleCollider weaponCapsule = weapon as CapsuleCollider;
			SphereCollider weaponSphere = weapon as SphereCollider;
			if (weaponCapsule != null)
			{
				capsule.center = weaponCapsule.center;
				capsule.radius = weaponCapsule.radius;
				capsule.height = weaponCapsule.height;
				capsule.direction = weaponCapsule.direction;
			}
			else if (weaponSphere != null)
			{
				capsule.center = weaponSphere.center;
				capsule.radius = weaponSphere.radius;
				// A sphere is copied as a capsule of height zero, which Unity treats as a sphere
				// of that radius.
				capsule.height = 0f;
			}
		}
		// With worldPositionStays false and zeroed local position and rotation, the hitbox sits
		// exactly on the weapon's (or enemy's) pivot and follows it.
		skill.Trans.SetParent(parent, false);
		skill.Trans.localPosition = Vector3.zero;
		skill.Trans.localRotation = Quaternion.identity;

		StartPoolSkill(skill, _slashParam, _enemy);
	}

	/// <summary>
	/// 敵の弾を出す（敵の正面へ飛ぶ）
	/// </summary>
	public void SpawnBulletSkill(ControllerBase.SlashParam _slashParam, ActorEnemy _enemy, Vector3 _offset, bool _isFixStartPos)
	{
		SpawnBulletSkill(_slashParam, _enemy, _offset, 0f, _isFixStartPos);
	}

	/// <summary>
	/// 敵の弾を出す（敵の正面から _direction 度回した向きへ飛ぶ）
	/// </summary>
	public void SpawnBulletSkill(ControllerBase.SlashParam _slashParam, ActorEnemy _enemy, Vector3 _offset, float _direction, bool _isFixStartPos)
	{
		ActorSkill skill = TakePoolSkill(_slashParam, _enemy);
		if (skill == null)
		{
			return;
		}

		// 目標地点固定の弾は目標地点から出る
		Vector3 origin = _isFixStartPos ? _enemy.BulletTargetPos : _enemy.Trans.position;
		// Example: _direction 30 turns the flight 30 degrees about the up axis from the enemy's
		// facing. The offset is also rotated by the enemy, so it is given in the enemy's local
		// frame.
		Quaternion rot = _enemy.Trans.rotation * Quaternion.AngleAxis(_direction, Vector3.up);
		skill.Trans.SetParent(transform, false);
		skill.Trans.position = origin + _enemy.Trans.rotation * _offset;
		skill.Trans.rotation = rot;

		CapsuleCollider capsule = skill.SetCapsuleCollier;
		capsule.center = Vector3.zero;
		capsule.radius = BulletRadius;
		capsule.height = 0f;

		StartPoolSkill(skill, _slashParam, _enemy);
		// Fixed-start bullets stay where they appear; other bullets move for the collider start
		// time plus the hold time.
		if (!_isFixStartPos)
		{
			StartCoroutine(BulletMoveCR(skill, _enemy.Bullet.Speed, _slashParam.ColliderStartTime + _slashParam.ColliderHoldTime));
		}
	}

	/// <summary>
	/// 攻撃スキルをプールへ戻す
	/// </summary>
	public void PoolReturnSkill(ActorSkill _skill)
	{
		if (_skill == null)
		{
			return;
		}
		// Stops the skill and drops its view-ID registration before deactivating it, because
		// deactivation is what lets TakePoolSkill hand it out again.
		_skill.StopSkill();
		ActorSkillManager.RemoveSkill(_skill);
		_skill.SetCapsuleCollier.enabled = false;
		_skill.Trans.SetParent(transform, false);
		_skill.GObj.SetActive(false);
	}

	/// <summary>
	/// プールから空いている攻撃スキルを取り出して、使う敵とデータを設定する
	/// </summary>
	ActorSkill TakePoolSkill(ControllerBase.SlashParam _slashParam, ActorEnemy _enemy)
	{
		ActorSkill skill = SkillPool.Find((ActorSkill _s) => { return _s != null && !_s.GObj.activeSelf; });
		if (skill == null)
		{
			// The prefab load is retried on each call while the prefab is missing. A failed load,
			// or a prefab without ActorSkill, logs an error and returns null, and then both
			// callers spawn nothing.
			if (AttackSkillPrefab == null)
			{
				AssetBundleManager.LoadSkillModel(AttackSkillName, (_g) => { AttackSkillPrefab = _g; });
			}
			if (AttackSkillPrefab == null || AttackSkillPrefab.GetComponent<ActorSkill>() == null)
			{
				Debug.LogError("攻撃スキルがありません:" + AttackSkillName);
				return null;
			}
			GameObject obj = (GameObject)Object.Instantiate(AttackSkillPrefab);
			obj.name = AttackSkillName;
			obj.SetActive(false);
			skill = obj.GetComponent<ActorSkill>();
			// 威力はスキルごとに変わるので定義は個別に持つ
			skill.PlaySkillDef = Object.Instantiate(skill.PlaySkillDef);
			skill.IsPoolSkill = true;
			if (skill.SetCapsuleCollier == null)
			{
				obj.AddComponent<CapsuleCollider>().isTrigger = true;
			}
			SkillPool.Add(skill);
		}

		ControllerBase.EnemySkill skillData = null;
		// Without master data or a skill name, or when the lookup finds nothing, an empty
		// EnemySkill is used, and its passive-ability list is made non-null before it is passed
		// on.
		if (_enemy.MasterDataPack != null && !string.IsNullOrEmpty(_slashParam.UseSkillName))
		{
			skillData = _enemy.MasterDataPack.GetSkillDataByName(_slashParam.UseSkillName);
		}
		if (skillData == null)
		{
			skillData = new ControllerBase.EnemySkill();
		}
		if (skillData.AddPassiveAbirityState == null)
		{
			skillData.AddPassiveAbirityState = new List<SkillBase.AddPassiveAbirityState>();
		}

		skill.UseChar = _enemy;
		skill.TargetChar = _enemy.CurTargetActor;
		skill.IsLocal = true;
		skill.IsCreateChild = false;
		skill.PlaySkillDef.Power = _slashParam.Power;
		skill.PlaySkillDef.BlowPower = _slashParam.BlowPower;
		if (skill.PlaySkillState == null)
		{
			skill.PlaySkillState = new SkillState();
		}
		skill.PlaySkillState.SkillDestroyFlag = false;
		skill.PlaySkillState.IsUseEnemy = true;
		skill.PlaySkillState = skill.PlaySkillDef.InitPoolSkill(_slashParam, skill, skillData);
		skill.ViewID = ActorSkillManager.NewViewID();
		// Registered under the new view ID so the skill can be found by that ID; PoolReturnSkill
		// calls RemoveSkill for it.
		ActorSkillManager.Skills[skill.ViewID] = skill;
		return skill;
	}

	/// <summary>
	/// 取り出した攻撃スキルを開始する
	/// </summary>
	void StartPoolSkill(ActorSkill _skill, ControllerBase.SlashParam _slashParam, ActorEnemy _enemy)
	{
		_skill.GObj.SetActive(true);
		_skill.StartSkill();
		StartCoroutine(ColliderCR(_skill, _slashParam.ColliderStartTime, _slashParam.ColliderHoldTime, _enemy.GetAnimationSpeed()));
	}

	/// <summary>
	/// 当たり判定を開始時間から保持時間だけ出す
	/// </summary>
	IEnumerator ColliderCR(ActorSkill _skill, float _start, float _hold, float _animSpd)
	{
		// Both times are divided by the enemy's animation speed, e.g. start 0.3 at speed 1.5 waits
		// 0.2 seconds; a speed of zero or less counts as 1.
		if (_animSpd <= 0f)
		{
			_animSpd = 1f;
		}
		yield return new WaitForSeconds(_start / _animSpd);
		// If the skill was returned to the pool during the wait, its collider is not turned on.
		if (_skill == null || !_skill.GObj.activeSelf)
		{
			yield break;
		}
		_skill.SetCapsuleCollier.enabled = true;
		yield return new WaitForSeconds(_hold / _animSpd);
		if (_skill != null)
		{
			_skill.SetCapsuleCollier.enabled = false;
		}
	}

	/// <summary>
	/// 弾を向きのまま一定速度で動かす
	/// </summary>
	IEnumerator BulletMoveCR(ActorSkill _skill, float _speed, float _time)
	{
		float past = 0f;
		while (past < _time && _skill != null && _skill.GObj.activeSelf)
		{
			// Scaled delta time, so bullets stop when Time.timeScale is zero. Example: speed 10
			// over 0.5 seconds covers about 5 units along the skill's forward.
			_skill.Trans.position += _skill.Trans.forward * _speed * Time.deltaTime;
			past += Time.deltaTime;
			yield return null;
		}
	}

	#endregion
}
