/*
 * Fills a unit header panel from a server Unit and the local master data: name, gender, rarity,
 * level, limit-over icon and gauge, thumbnail, tribe attack icons, the job's weapon types, job
 * icon and job text. SetUnit is the single entry point and calls the private helpers in turn. The
 * job icon, job text, attack and equipment fields are null-checked and skipped when unassigned;
 * the rest must be set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;


public class MenuUnitHeader : MonoBehaviour
{

	[SerializeField]
	RawImage Thumnail;
	[SerializeField]
	Text UnitName;
	[SerializeField]
	Image GenderIcon;

	[SerializeField]
	Image LimitOverIcon;
	[SerializeField]
	Image LimitOverGauge;
		
	[SerializeField]
	RarityIcon Rarity;
	[SerializeField]
	Text Level;

	[SerializeField]
	Image[] EquipmentIcon;

	[SerializeField]
	Image[] AttackIconList;

	[SerializeField]
	GameObject NonAttackText;

	[SerializeField]
	Image JobDescriptionIcon;

	[SerializeField]
	Text JobText;

	[SerializeField]
	CommonButton _PowerUpButton;
	[SerializeField]
	CommonButton _EquipmentButton;
	[SerializeField]
	CommonButton _AbilityButton;
	[SerializeField]
	CommonButton _LimitOverButton;


	/// <summary>
	/// Only getters are exposed, so other code can reach the buttons but cannot replace them.
	/// </summary>
	public CommonButton PowerUpButton { get{ return _PowerUpButton;} }
	public CommonButton EquipmentButton { get{ return _EquipmentButton;} }
	public CommonButton AbilityButton { get{ return _AbilityButton;} }
	public CommonButton LimitOverButton { get{ return _LimitOverButton;} }


	public void SetUnit(Unit _unit) {

		var lo_LocalUnit = LocalMasterDataManager.GetUnit (_unit.id);
		var lo_limitCount = LocalMasterDataManager.GetLimitoverMax().point;
		var lo_limitParm = LocalMasterDataManager.GetLimitoverParameters(_unit.limitover);

		UnitName.text = lo_LocalUnit.name;
		GenderIcon.sprite = MenuIconManager.GetGenderIcon(lo_LocalUnit.gender);
		Rarity.SetIcon(lo_LocalUnit.rarity, RarityIcon.RariytPositioning.Right, 30f);
		Level.text = MainMenuUtility.GetUnitLevel(_unit).ToString();

		var lo_limitIcon = MenuIconManager.GetLimitOverIcon(_unit.limitover);

		if (lo_limitIcon != null)
		{
			LimitOverIcon.sprite = lo_limitIcon;
			LimitOverIcon.gameObject.SetActive(true);
		}
		else
		{
			LimitOverIcon.gameObject.SetActive(false);
		}

		// Fill is this level's point over the maximum point, e.g. 3 of 5 gives 0.6; level 0 is
		// then forced to an empty gauge whatever its point value.
		LimitOverGauge.fillAmount = (float)lo_limitParm.point/ (float)lo_limitCount;

		if (_unit.limitover == 0)
		{
			LimitOverGauge.fillAmount = 0f;		//覚醒してない場合
		}

		SetSprite(lo_LocalUnit.thumbnail_id);
		SetAttack(_unit);
		SetEquipment(lo_LocalUnit.job_id);

		if (JobDescriptionIcon != null)
		{
			JobDescriptionIcon.sprite = MenuIconManager.GetJobIcon(lo_LocalUnit.job_id);
		}
		if (JobText != null) {
			FFO_LocalMaster.jobsJob lo_JobAblility = null;
			// The loop does not stop at the first match, so if several jobs share the id the last
			// one wins; only the first label of that job is used to look up the text.
			for (int i = 0; i < LocalMasterDataManager.Jobs.Items.Length; i++)
			{
				if (LocalMasterDataManager.Jobs.Items[i].id == lo_LocalUnit.job_id)
				{
					lo_JobAblility = LocalMasterDataManager.Jobs.Items[i];
				}
			}
			if (lo_JobAblility != null)
			{
				StatusAilmentDB.Data lo_SupportAbil = MainMenuUtility.GetSuppoutAbilityDataByLabel(lo_JobAblility.labels[0].label);
				if (lo_SupportAbil != null)
				{
					JobText.text = lo_SupportAbil.text;
				}
			}
		}
	}

	void SetSprite(string _image_path)
	{
		// The thumbnail loads asynchronously, so the callback rechecks Thumnail, which may have
		// been destroyed before it runs.
		AssetBundleManager.LoadThumbnail(_image_path, t =>
		{
			if (Thumnail != null)
			{
				Thumnail.texture = t;
				Thumnail.gameObject.SetActive(true);
			}
		});
	}

	void SetAttack(Unit _unit) {


		if (AttackIconList == null || NonAttackText == null) {
			return;
		}
		var lo_List = MainMenuUtility.GetTribeAttackForUnit(_unit);
		// Every icon is hidden first, then the tribes fill slots from index 0; the list must have
		// no more entries than AttackIconList, or indexing past the end throws.
		foreach (var attack in AttackIconList) {
			attack.gameObject.SetActive(false);
		}
		if (lo_List.Count == 0) {
			NonAttackText.gameObject.SetActive (true);
			return;
		} else {
			NonAttackText.gameObject.SetActive (false);
			var lo_Index = 0;
			foreach (var lo_Tribe in lo_List) {
				AttackIconList [lo_Index].sprite = MenuIconManager.GetEnemyIcon (lo_Tribe);
				AttackIconList [lo_Index].gameObject.SetActive (true);
				++lo_Index;
			}
			for (; lo_Index < AttackIconList.Length; ++lo_Index) {
				AttackIconList [lo_Index].gameObject.SetActive (false);
			}
		}
	}

	void SetEquipment(int _jobId) {
		if (EquipmentIcon == null) {
			return;
		}
		var lo_List = MainMenuUtility.GetJobWeaponEquipmentList (_jobId);
		int lo_Index = 0;
		// Types beyond the array length are counted but not shown, and the trailing loop hides
		// unused icons, e.g. 2 types and 4 icons show icons 0 and 1 and hide 2 and 3.
		foreach (var lo_EquipmentType in lo_List) {
			if (lo_Index < EquipmentIcon.Length) {
				EquipmentIcon [lo_Index].sprite = MenuIconManager.GetEquipmentIcon (lo_EquipmentType.equipment_type_id);
				EquipmentIcon [lo_Index].gameObject.SetActive (true);
			}
			++lo_Index;
		}
		for (; lo_Index < EquipmentIcon.Length; ++lo_Index) {
			EquipmentIcon [lo_Index].gameObject.SetActive (false);
		}
	}
}
