/*
 * Turns this object's collider on after a delay and off again after a hold time, one window at a
 * time. Starting a new window or calling StopWeapon cancels the running one and leaves the
 * collider off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 敵の武器コライダー.攻撃の開始時間から持続時間だけコライダーを有効にする.
/// </summary>
public class EnemyWeapon : MonoBehaviour
{
	Collider _WeaponCollider;
	Collider WeaponCollider
	{
		get
		{
			// The collider is looked up on first use, and looked up again on later reads while
			// none is found.
			if (_WeaponCollider == null)
			{
				_WeaponCollider = GetComponent<Collider>();
			}
			return _WeaponCollider;
		}
	}

	IEnumerator weaponCR;

	public void StartWeapon(float _startTime, float _holdTime)
	{
		StopWeapon();
		weaponCR = WeaponCR(_startTime, _holdTime);
		StartCoroutine(weaponCR);
	}

	IEnumerator WeaponCR(float _startTime, float _holdTime)
	{
		yield return new WaitForSeconds(_startTime);
		if (WeaponCollider != null)
		{
			WeaponCollider.enabled = true;
		}
		yield return new WaitForSeconds(_holdTime);
		if (WeaponCollider != null)
		{
			WeaponCollider.enabled = false;
		}
		// Cleared so that a later StopWeapon does not try to stop a coroutine that has already
		// ended.
		weaponCR = null;
	}

	public void StopWeapon()
	{
		if (weaponCR != null)
		{
			StopCoroutine(weaponCR);
			weaponCR = null;
		}
		if (WeaponCollider != null)
		{
			WeaponCollider.enabled = false;
		}
	}
}
