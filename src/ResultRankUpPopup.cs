/*
 * Rank-up result popup. Show opens an OK dialog, writes the old and new rank into every label, and
 * adds one list row for each facility that gains a level between the two ranks. The scroll view
 * stays disabled until DialogShow re-enables it, just before the base show runs.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ResultRankUpPopup : PopUpBase
{
	[SerializeField]
	private GameObject NoneObj;
	[SerializeField]
	private GameObject ActiveObj;

	[SerializeField]
	private GameObject BaseText;

	[SerializeField]
	private Text[] PrevLevels;
	[SerializeField]
	private Text[] NextLevels;
	[SerializeField]
	private ScrollRect ScrollRect;



	private bool isInitialized;

	private System.Collections.IEnumerator Start ()
	{
		isInitialized = false;

		isInitialized = true;
		yield break;
	}

	private void Update ()
	{
		if (!isInitialized) return;

	}


	public void Show(int _prevRank, int _nextRank)
	{
		PopUpBase.SetCenterPoint();
		ScrollRect.enabled = false;
		DispGenericDialog_OK(true,PopUpBase.ShowStyle.Scale);

		bool res = false;

		foreach(var item in(LocalMasterDataManager.MasterFacilities.Items))
		{
			// These are the levels unlocked by this rank-up, those with available_rank in (prev,
			// next]. For example, prev 3 and next 5 keep ranks 4 and 5 but not rank 3.
			var param = Array.FindAll(item.facility_parameters,(_ret)=>{return ((_prevRank < _ret.available_rank) && (_ret.available_rank <= _nextRank));});
			if(param != null && param.Length > 0)
			{
				// A row is added only when the facility already had a level at the previous rank.
				// The last match in each array is shown as the old and new level, so the rows are
				// correct only when facility_parameters ascend by rank.
				var nowParams = Array.FindAll(item.facility_parameters,(_ret)=>{return (_prevRank >= _ret.available_rank);});
				if(nowParams != null && nowParams.Length >0)
				{
					var obj = Instantiate(BaseText);
					obj.transform.SetParent(ScrollRect.content,false);
					var view = obj.GetComponent<ResultRankUpItem>();
					view.Name = item.name;
					view.NextLevel = param[param.Length-1].lv.ToString();
					view.PrevLevel = nowParams[nowParams.Length-1].lv.ToString();
					res = true;
				}
			}
		}

		foreach(var item in PrevLevels)
		{
			item.text = _prevRank.ToString();
		}

		foreach(var item in NextLevels)
		{
			item.text = _nextRank.ToString();
		}

		// When no facility qualifies, the empty-state object is shown instead of the list.
		ActiveObj.SetActive(res);
		NoneObj.SetActive(!res);


	}

	protected override void DialogShow()
	{
		ScrollRect.enabled = true;
		base.DialogShow();
	}
}
