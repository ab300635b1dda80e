/*
 * Fills an ability card UI from a skill record or a passive-ability record. Icons come from the
 * icon managers, and the name, description, recast time, MP cost and equipment labels are written
 * into Text fields. InitAction handles active skills. InitPassive handles passive ones and sets
 * only the icons, name and description.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;


public class EditorAbilityIcon : MonoBehaviour {
	
	[SerializeField]
	Text Name;
	[SerializeField]
	Text Text;
	[SerializeField]
	Text CostMP;
	[SerializeField]
	Text RecastTime;
	[SerializeField]
	Text Equipment;
	
	[SerializeField]
	Image IconBack;
	[SerializeField]
	Image IconElement;
	[SerializeField]
	Image IconAbnormal;
	
	
    private RectTransform __RectTrans;

	bool isInitialized;


    private RectTransform RectTrans
	{
		get
		{
			if(__RectTrans == null)
			{
				__RectTrans = GetComponent<RectTransform>();
			}
			return __RectTrans;
		}
	}
	
	IEnumerator Start () {
		
		isInitialized = false;
		
		isInitialized = true;
		yield break;
	}
	
	void Update () {
	    if(!isInitialized)
		{
			return;
		}
	}
	
	
	public void InitAction(Transform _parent, SkillDB.Data _abiltiy, FFO_LocalMaster.equipment_typesEquipment_type_data _equipment)
	{
		// Passing false keeps the card's local layout relative to the new parent rather than its
		// world position.
		transform.SetParent(_parent, false);
		
		//Icon背景
		IconBack.sprite = SkillIconManager.GetAbilityIcon(_abiltiy.icon_id);
		//Iconままるが属性
		IconElement.sprite = SkillIconManager.GetAbilityElementIcon(_abiltiy.element);
		//Iconまるばつ異常効果アリ
		if(_abiltiy.abnormal_id != 0)
		{
			// Reached only for a nonzero abnormal_id; a zero value hides the badge instead.
			IconAbnormal.sprite = SkillIconManager.GetAbilityAbnormalIcon(_abiltiy.abnormal_id);
			IconAbnormal.gameObject.SetActive(true);
		}else
		{
			IconAbnormal.gameObject.SetActive(false);
		}
		
        Name.text = _abiltiy.name;
        Text.text = _abiltiy.text;
		
		// Recast is divided by 1000 and shown with four decimals, so 2500 is displayed as 2.5000.
		float recast = _abiltiy.Recast / 1000.0f;
		RecastTime.text = "リキャストタイム:"+ recast.ToString("F4") + "秒";
		
		CostMP.text = "消費MP" + _abiltiy.mp / 1000;
		
		// With no equipment record, the Equipment label keeps whatever text it already had.
		if(_equipment != null)
		{
            //武器タイプ
            Equipment.text = _equipment.equipment_type_name + "専用";
		}
	}
	
	
	public void InitPassive(Transform _parent, StatusAilmentDB.Data _abiltiy)
	{
		transform.SetParent(_parent, false);
		
		
		Sprite _sprite = MenuIconManager.GetPassiveAbilityIcon(_abiltiy.icon_id);

		IconBack.sprite = _sprite;

		//Iconままるが属性
		IconElement.sprite = SkillIconManager.GetAbilityElementIcon(10);
		// Passive cards always use element icon 10 and never show the abnormal badge. The recast,
		// MP and equipment labels are left as they were.
		IconAbnormal.gameObject.SetActive(false);
		
		
		Name.text = _abiltiy.name;
		Text.text = _abiltiy.text;
	}

}
