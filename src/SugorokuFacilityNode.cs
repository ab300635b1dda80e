/*
 * Fills one row of a facility list with its name, level, description, upgrade cost and icons, and
 * wires its level-up button to the given action. The button is interactable only when the caller
 * passes true for the level-up flag. With no cost sprite, the cost image is made transparent and
 * the cost text moves to x -32, taking the icon's place.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SugorokuFacilityNode : MonoBehaviour
{
	[SerializeField]
	private Text Name;

	[SerializeField]
	private Text Level;

	[SerializeField]
	private Text Comment;

	[SerializeField]
	private Text UpgradeCost;

	[SerializeField]
	private Image IconImage;

	[SerializeField]
	private Image FacilityTable;

	[SerializeField]
	private int FacilityId;

	[SerializeField]
	private Image UpCostImage;

	[SerializeField]
	private Button LevelUpButton;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Init(string _facilityName, int _level, string _comment, int _facilityId, string _upgradeCost, Sprite _icon, Sprite _table, Sprite _upcost, bool _isLvUp, UnityAction _action)
	{
		Name.text = _facilityName;
		Level.text = TextManager.GetOutGameTextByLabel("wrd_p_Lv1") + _level;
		Comment.text = _comment;
		FacilityId = _facilityId;
		UpgradeCost.text = _upgradeCost;
		if (_upcost == null)
		{
			UpCostImage.color = Color.clear;
			Vector3 localPosition = UpgradeCost.gameObject.transform.localPosition;
			localPosition.x = -32f;
			UpgradeCost.gameObject.transform.localPosition = localPosition;
		}
		else
		{
			UpCostImage.sprite = _upcost;
			UpCostImage.color = Color.white;
		}
		LevelUpButton.onClick.AddListener(_action);
		// A null icon or table sprite keeps whatever sprite the prefab already holds.
		if (_icon != null)
		{
			IconImage.sprite = _icon;
		}
		if (_table != null)
		{
			FacilityTable.sprite = _table;
		}
		LevelUpButton.interactable = _isLvUp;
	}
}
