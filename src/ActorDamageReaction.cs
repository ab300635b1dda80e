using UnityEngine;

// ダメージリアクション値の管理
public class ActorDamageReaction 
{
	// よろめく値
	private const float REACTION_FALTER = 0.3f;
	// 吹き飛ばされる値
	private const float REACTION_BLOW_OFF = 0.8f;
	// ダメージリアクションの回復値
	private const float REACTION_DAMAGE_HEAL_TIME = 0.1f;

	// ダメージリアクションの種類
	public enum DAMAGE_REACTION
	{
		NONE,			// 何もない
		FALTER,			// よろめく
		FALL_DOWN,		// 倒れる
		BLOW_OFF,		// 吹き飛ばされる
	};

	#region [PROPERTY]

	// ダメージリアクションの硬直値
	private float CurrentReactionHp { get; set; }
	// ダメージリアクション値の回復待ち時間
	private float ReactionDamageCureStandbyTime { get; set; }
	// ダメージリアクション値の回復待ち計測
	private float ReactionDamageTime { get; set; }

	#endregion

	/// <summary>
	/// SetReactionHp
	/// </summary>
	/// <returns>float</returns>
	/// <param name="_maxHp">Max hp.</param>
	/// <param name="_reactionHp">Reaction hp.</param>
	public float SetReactionHp(float _maxHp, float _reactionHp = float.MaxValue)
	{
		// With the default float.MaxValue argument the clamp below always applies, so the buffer
		// starts full.
		CurrentReactionHp = _reactionHp;

		// 最大値を超えたら最大値を設定
		if( CurrentReactionHp > (int)(_maxHp / 2.0f))
		{
			// The cap is half of max HP truncated to a whole number, e.g. max HP 201 gives 100,
			// not 100.5.
			CurrentReactionHp = (int)(_maxHp / 2.0f);
		}

		float ret = CurrentReactionHp;
		return ret;
	}

	/// <summary>
	/// AddReactionHp
	/// </summary>
	/// <param name="_maxHp"></param>
	/// <param name="_addHp"></param>
	public void AddReactionHp(float _maxHp, float _addHp)
	{
		// Only the upper bound is enforced here; a negative amount can push the buffer below zero.
		CurrentReactionHp += _addHp;

		// 最大値を超えたら最大値を設定
		if(CurrentReactionHp > (int)(_maxHp / 2.0f))
		{
			CurrentReactionHp = (int)(_maxHp / 2.0f);
		}
	}

	/// <summary>
	/// DamageReactionHpCureUpdate
	/// </summary>
	/// <param name="_maxHp"></param>
	private void DamageReactionHpCureUpdate(float _maxHp)
	{
		// 次の回復まで一秒の待つ秒数を用意
		float CURE_TIME_STANDBY = 1.0f;

		// Recovery waits at least one second after the last recorded hit; ReactionDamageTime is
		// refreshed on every hit, including resisted ones.
		if( Time.time - ReactionDamageTime < CURE_TIME_STANDBY )
		{
			return;
		}

		// ダメージリアクションの最大値
		float maxReactionHp = (int)(_maxHp / 2.0f);
		// Recovery is proportional to the whole time since the last hit, not to the time since the
		// previous update, so repeated calls keep adding. Example: max HP 200 gives a cap of 100,
		// and 2.1 s after a hit tempTime is 2.0 and heal is 10 × 2.0 = 20.
		float tempTime = Time.time - ReactionDamageTime - REACTION_DAMAGE_HEAL_TIME;
		if(tempTime > 0.0f )
		{
			// 体力割合から計算して全快まで10秒とする
			float heal = (maxReactionHp / 10.0f) * tempTime;
			// ダメージリアクションの回復
			AddReactionHp(_maxHp , heal);
		}
	}


	/// <summary>
	/// DamageReactionHp
	/// </summary>
	/// <returns>DAMAGE_REACTION</returns>
	/// <param name="_maxHp">Max hp.</param>
	/// <param name="_damageReactionHp">Damage reaction hp.</param>
	/// <param name="_blowResist">Blow resist.</param>
	public DAMAGE_REACTION DamageReactionHp(float _maxHp, float _damageReactionHp, bool _blowResist )
	{
		DAMAGE_REACTION ret = DAMAGE_REACTION.NONE;

		// 吹き飛ばされ耐性を所持していたら何もしない
		if(_blowResist)
		{
			// Resisted hits still restart the recovery wait, but the buffer itself is left
			// unchanged.
			ReactionDamageTime = Time.time;
			return ret;
		}

		// ダメージリアクションの最大値
		float maxReactionHp = (int)(_maxHp / 2.0f);

		// A negative amount forces a knock-away and refills the buffer to its cap, skipping the
		// threshold checks below.
		if( _damageReactionHp < 0.0f )
		{
			ReactionDamageTime = Time.time;
			CurrentReactionHp = maxReactionHp;
			ret = DAMAGE_REACTION.BLOW_OFF;
			return ret;
		}

		// ダメージリアクションの回復
		DamageReactionHpCureUpdate(_maxHp);


		// ダメージを受けたら回復猶予
		if( _damageReactionHp > 0.0f )
		{
			ReactionDamageTime = Time.time;
		}
		// Recovery is applied before damage is subtracted, so time passed since the previous hit
		// counts before this hit lands.
		CurrentReactionHp -= _damageReactionHp;

		if( CurrentReactionHp <= 0.0f )
		{
			CurrentReactionHp = 0.0f;
		}
		// よろめく値
		float atkFaltertRate		= maxReactionHp * REACTION_FALTER;
		// 吹き飛ばされる値
		float atkBlowOffRate		= maxReactionHp * REACTION_BLOW_OFF;
		// ダメージを受けていないので何もしない
		if( _damageReactionHp <= 0.0f )
		{
			ret = DAMAGE_REACTION.NONE;
		}else
		// 吹き飛ばす単発攻撃を受けたかどうかを判定
		if( _damageReactionHp >= atkBlowOffRate  )
		{
			ret = DAMAGE_REACTION.BLOW_OFF;
		}else
		// 連続攻撃などで０になっているかどうかを計測
		if( CurrentReactionHp <= 0.0f )
		{
			ret = DAMAGE_REACTION.FALL_DOWN;
		}else
		// よろけるかどうかを反映測
		if( _damageReactionHp >= atkFaltertRate )
		{
			ret = DAMAGE_REACTION.FALTER;
		}

		// 計測エラー回避用
		if( CurrentReactionHp <= 0.0f )
		{
			// An emptied buffer is refilled right away, so falling down only happens on the hit
			// that empties it and the next hit starts from full.
			CurrentReactionHp = maxReactionHp;
		}

		return ret;
	}

	/// <summary>
	/// ReactionHPUpdate
	/// </summary>
	/// <returns>非</returns>
	public void ReactionHPUpdate()
	{

	}

	/// <summary>
	/// リアクション値を返す
	/// </summary>
	/// <returns>float</returns>
	public float GetDamageReactionHP()
	{
		return CurrentReactionHp;
	}

	/// <summary>
	/// リアクション値の最大値を返す
	/// </summary>
	/// <returns>float</returns>
	/// <param name="_maxHp">Max hp.</param>
	public float GetDamageReactionMaxHP(float _maxHp)
	{
		// Must match the cap used in SetReactionHp, AddReactionHp and DamageReactionHp, or
		// reported maxima will disagree with the clamps.
		float ret = (int)(_maxHp / 2.0f);

		return ret;
	}


}
