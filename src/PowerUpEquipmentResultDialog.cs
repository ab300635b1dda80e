using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/*==========================================================================*/
/*! 
@file	PowerUpEquipmentResultDialog.cs 
@brief	強化結果ダイアログ
*/
/*==========================================================================*/ 
/*==========================================================================*/
/*! 
@class		PowerUpEquipmentResultDialog
@brief		強化結果ダイアログ
  
@date	2015/07/01		*/
/*==========================================================================*/ 
public class PowerUpEquipmentResultDialog : PopUpBase
{
	[SerializeField] Text			PreLevel;									//前回レベル
	[SerializeField] Text			Level;									//レベル
	[SerializeField] Text			PhysicsStatusName;						//物理ステータス名
	[SerializeField] Text			MagicStatusName;						//魔法ステータス名	
	[SerializeField] Text			PrePhysicsStatusNum;					//前回物理ステータス数
	[SerializeField] Text			PreMagicStatusNum;						//前回魔法ステータス数
	[SerializeField] Text			PhysicsStatusNum;						//物理ステータス数
	[SerializeField] Text			MagicStatusNum;							//魔法ステータス数
	[SerializeField] Slider			ExpSlider;								//経験値のスライダー
	[SerializeField] Text			NextExp;								//次のレベルアップまでの経験値
	[SerializeField] GameObject		LevelArrowObj;							//レベル用矢印オブジェクト
	[SerializeField] GameObject		PhysicsArrowObj;						//物理用矢印オブジェクト
	[SerializeField] GameObject		MagicArrowObj;							//魔法用矢印オブジェクト

	bool							isInitialized;

	IEnumerator Start()
	{
		isInitialized = false;
		isInitialized = true;
		yield break;
	}
	
	void Update()
	{
		if (!isInitialized)
		{
			return;
		}
	}

	/*==========================================================================*/
	/*! 
	@brief			表示
	  
	@param[in]		int	_preLevel	：前回レベル
	@param[in]		int	_level		：レベル
	@param[in]		int	_prePhysic  ：前回物理ステータス
	@param[in]		int	_preMagic	：前回魔法ステータス
	@param[in]		int	_Physic		：物理ステータス
	@param[in]		int	_Magic		：魔法ステータス
	@param[in]		float _expRatio	：経験値割合
	@param[in]		int _nextExp	：次のレベルまでの経験値
	@param[in]		MenuEnums.EQUIPMENT_CATEGORY _cate	：装備種類による項目名変更
	@return			なし
	@date			2015/07/23	*/
	/*==========================================================================*/ 
	public void Show(int _preLevel,int _level, int _prePhysic, int _preMagic, int _Physic, int _Magic, float _expRatio, int _nextExp, MenuEnums.EQUIPMENT_CATEGORY _cate)
	{
		//種類によって項目名を変更
		if(_cate == MenuEnums.EQUIPMENT_CATEGORY.ARMOR)
		{
			PhysicsStatusName.text = TextManager.GetOutGameTextByLabel("wrd_p_DEF");
			MagicStatusName.text = TextManager.GetOutGameTextByLabel("wrd_p_MDEF");
		}
		else
		{
			PhysicsStatusName.text = TextManager.GetOutGameTextByLabel("wrd_p_ATK");
			MagicStatusName.text = TextManager.GetOutGameTextByLabel("wrd_p_MATK");
		}
		//前回のレベルと違う場合は表記変更
		if(_preLevel != _level)
		{
			PreLevel.text = _preLevel.ToString();
			Level.text = _level.ToString();
			PrePhysicsStatusNum.text = _prePhysic.ToString();
			PreMagicStatusNum.text = _preMagic.ToString();
			PhysicsStatusNum.text = _Physic.ToString();
			MagicStatusNum.text = _Magic.ToString();
			LevelArrowObj.SetActive(true);
			PhysicsArrowObj.SetActive(true);
			MagicArrowObj.SetActive(true);
		}
		else
		{
			// With the level unchanged, only the current values are written and the arrows hidden;
			// Level, PrePhysicsStatusNum and PreMagicStatusNum keep whatever text they already
			// had.
			PreLevel.text = _level.ToString();
			PhysicsStatusNum.text = _Physic.ToString();
			MagicStatusNum.text = _Magic.ToString();
			LevelArrowObj.SetActive(false);
			PhysicsArrowObj.SetActive(false);
			MagicArrowObj.SetActive(false);
		}
		// Slider clamps this to its min and max. With a 0 to 1 range, a ratio of 0.25 fills a
		// quarter of the bar.
		ExpSlider.value = _expRatio;
		NextExp.text = _nextExp.ToString();		
    	// This is called last, so every text, arrow and the slider are set before the dialog is
    	// shown.
    	DispGenericDialog_Close(true, PopUpBase.ShowStyle.Scale, null);
	}
}
