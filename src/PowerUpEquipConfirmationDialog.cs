/*
 * Fills a yes/no confirmation popup for an equipment power-up with the material count, the cost,
 * the gil held now and the gil left afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備強化の確認：素材の数と費用、強化の後の所持ギル
/// </summary>
public class PowerUpEquipConfirmationDialog : PopUpBase
{
	[SerializeField] private Text MaterialCount;
	[SerializeField] private Text CostGil;
	[SerializeField] private Text NowGil;
	[SerializeField] private Text NextGil;
	[SerializeField] private CommonButton YesButton;

	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}

	private void Update()
	{
		if (!isInitialized)
			return;
	}

	/// <summary>
	/// ギルが足りなければ「はい」は押せない
	/// </summary>
	public void Show<T>(Action _yesCallBack, Action _noCallBack, List<T> _materials, int _cost) where T : CommonMenuBase
	{
		DispGenericDialog_YesNo(true, ShowStyle.Scale, _yesCallBack, _noCallBack);
		MaterialCount.text = _materials.Count.ToString();
		CostGil.text = MainMenuUtility.ParameterCountLimit(_cost);
		NowGil.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil);
		NextGil.text = MainMenuUtility.ParameterCountLimit(MainMenu.Header.gil - _cost);
		// Yes is enabled only when gil covers the cost and at least one material is chosen.
		// Otherwise it stays disabled, while NextGil may already show a negative remainder.
		YesButton.IsActive = MainMenu.Header.gil >= _cost && _materials.Count > 0;
	}
}
