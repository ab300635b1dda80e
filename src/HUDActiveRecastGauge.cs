/*
 * Drives a skill button's recast mask. Start binds a recast record, Update refreshes the fill each
 * frame while one is bound, and ResetMaskGauge unbinds it once the recast ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スキルボタンのリキャストゲージ（残り時間をマスクの量で見せる）
/// </summary>
public class HUDActiveRecastGauge : MonoBehaviour
{
	[SerializeField] private Image _MaskGauge;		// 残り時間のマスク

	// 表示中のリキャスト
	ActorCharActiveRecast.ActiveRecastData RecastData;

	/// <summary>
	/// ゲージを見せるか
	/// </summary>
	public bool IsShow
	{
		get { return _MaskGauge.gameObject.activeSelf; }
		set { _MaskGauge.gameObject.SetActive(value); }
	}

	/// <summary>
	/// リキャストの表示を始める
	/// </summary>
	public void Start(ActorCharActiveRecast.ActiveRecastData _recastData)
	{
		RecastData = _recastData;
		UpdateGauge();
	}

	public void ResetMaskGauge()
	{
		RecastData = null;
		_MaskGauge.fillAmount = 0f;
	}

	/// <summary>
	/// マスクの色をスキルの属性に合わせる
	/// </summary>
	public void SetMaskSprite(int _elementID)
	{
		_MaskGauge.sprite = SkillIconManager.GetAbilityElementIcon(_elementID);
	}

	void Update()
	{
		if (RecastData != null)
		{
			UpdateGauge();
		}
	}

	void UpdateGauge()
	{
		// A zero or negative RecastTime also resets, so the division below never runs with it.
		if (RecastData.IsFinish || RecastData.RecastTime <= 0f)
		{
			ResetMaskGauge();
			return;
		}
		// The fill shrinks from full to empty: with 2 of 8 seconds elapsed it is 1 - 0.25 = 0.75.
		_MaskGauge.fillAmount = 1f - Mathf.Clamp01(RecastData.ElapsedTime / RecastData.RecastTime);
	}
}
