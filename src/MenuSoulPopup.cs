/*
 * Shows a popup of soul icons grouped by color, with an owned count on each. Show turns scrolling
 * off and requests the owned soul list; the response replaces MainMenu.SoulList, and
 * SetSoulInfomation then builds any missing icons from master data and writes the counts.
 * Scrolling comes back on in the DialogShow override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFOAPI;
using NORVIRIX;

public class MenuSoulPopup : PopUpBase 
{
	[SerializeField]
	List<SoulParentObj> SoulParentTranList;

	[SerializeField]
	ScrollRect SoulScroll;


	private bool isInitialized;

	private IEnumerator Start()
	{
		isInitialized = false;

	       
		isInitialized = true;

		yield break;

	}

	private void Update()
	{
		if (isInitialized == false)
			return;

	}

	public void Show()
	{
		SoulScroll.enabled = false;

		GetSoulListAPI();

		this.DispGenericDialog_Close();
	}


	void GetSoulListAPI()
	{
		HttpLitJsonRequest.SoulList(( _r )=> {
			MainMenu.SoulList.Clear();

			MainMenu.SoulList.AddRange(_r.souls);

			SetSoulInfomation();
		});
	}

	void SetSoulInfomation()
	{
		foreach( var lo_Soul in LocalMasterDataManager.GetSouls() )
		{
			// Souls whose color has no configured parent are skipped, and an icon already present
			// for the same id is kept, so calling this again adds no duplicates.
			var lo_ParentObj = SoulParentTranList.Find( _r => _r.ColorID == lo_Soul.color );

			if( lo_ParentObj == null )
			{
				continue;
			}

			var lo_Icon = lo_ParentObj.SoulIconList.Find( (_s) => _s.SoulId == lo_Soul.id );

			if( lo_Icon != null )
			{
				continue;
			}

			var lo_Cloneds = SoulIcon.Create(lo_ParentObj.Parent, Vector2.zero, lo_Soul.id, 0, 0);

			lo_Cloneds.SetShowHaveNum(0);

			lo_ParentObj.SoulIconList.Add(lo_Cloneds);
		}



		foreach( var lo_Soul in MainMenu.SoulList )
		{
			var lo_StorageData = LocalMasterDataManager.GetSoul(lo_Soul.soul_id);

			if( lo_StorageData == null )
			{
				continue;
			}

			var lo_ParentObj = SoulParentTranList.Find( _r => _r.ColorID == lo_StorageData.color );

			if( lo_ParentObj == null )
			{
				continue;
			}

			// Indexes the color's icon list by lv - 1, so a level 3 soul updates the third icon;
			// this only lines up if that list was filled in level order starting at level 1.
			lo_ParentObj.SoulIconList[lo_StorageData.lv -1].SetShowHaveNum(lo_Soul.count);
		}
	}


	protected override void DialogShow()
	{
		SoulScroll.enabled = true;
	}



	//=====================================
	[System.Serializable]
	public class SoulParentObj
	{
		public RectTransform Parent;
		public int ColorID;
		public List<SoulIcon> SoulIconList = new List<SoulIcon>();
	}

}
