/*
 * Shows one boss's name, HP gauge and ailment icons. Activate finds the boss by its Photon view ID
 * and stores it as TargetEnemy. UpdateHp and the panel's visibility follow that stored boss, and
 * the panel stays hidden while no boss is found.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// ボスの名前・HPゲージ・状態異常アイコン.
/// </summary>
public class HUDBossStatus : MonoBehaviour
{
	[SerializeField]
	private Text _BossName;
	[SerializeField]
	private Slider _HPSlider;
	[SerializeField]
	private InGameHUDStateAilmentIcon _StateAilmentIcon;

	private GameObject __GObj;
	private GameObject GObj
	{
		get
		{
			if (__GObj == null)
			{
				__GObj = gameObject;
			}
			return __GObj;
		}
	}

	/// <summary>
	/// 表示中のボス.
	/// </summary>
	public ActorEnemy TargetEnemy { get; private set; }

	/// <summary>
	/// If Activate has already set a boss before Start runs, the panel stays shown.
	/// </summary>
	IEnumerator Start()
	{
		// ボスが出るまでは表示しない.
		if (TargetEnemy == null)
		{
			GObj.SetActive(false);
		}
		yield break;
	}

	/// <summary>
	/// _bossIdはボスのViewID.
	/// </summary>
	public void Activate(int _bossId)
	{
		TargetEnemy = ActorManager.FindEnemyFromPhotonID(_bossId);
		if (TargetEnemy == null)
		{
			GObj.SetActive(false);
			return;
		}
		GObj.SetActive(true);
		_BossName.text = TargetEnemy.GetDispUnitName();
		// Fills the gauge at once, so the bar is right before the first HP change arrives.
		UpdateHp(TargetEnemy);
	}

	public void UpdateHp(ActorEnemy _act)
	{
		// Calls for any other enemy are ignored, so the gauge tracks only TargetEnemy.
		if (_act != TargetEnemy)
		{
			return;
		}
		_HPSlider.value = _act.CurrentHitPoint / _act.DynaParam.MaxHitPoint;
	}

	public void SetStateAilment(int _id, int _begine)
	{
		_StateAilmentIcon.SetAilmentIcon(_id, _begine);
	}

	public void ReleaseStateAilment(int _id, int _begine)
	{
		_StateAilmentIcon.ReleaseAilmentIcon(_id, _begine);
	}
}
