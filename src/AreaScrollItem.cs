/*
 * Shows one row in the area list. Init parents the row, stores the area id and tap callback, and
 * fills in the area name plus a chapter label built by inserting the id into a localized template.
 * A tap returns the stored id.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AreaScrollItem : MonoBehaviour
{	
	[SerializeField]
	Text Name;

	[SerializeField]
	Text ChapterName;

	[SerializeField]
	Sprite SelectBG;

	[SerializeField]
	Image Frame;

	int AreaId;

	System.Action<int> SelfTapCallBack;

	#region Unity lifecycle methods
	bool	isInitialized;
	
	/// <summary>Use this for initialization.</summary>
	IEnumerator Start()
	{
		isInitialized = false;
		
		isInitialized = true;
		
		yield break;
	}
	//============================================
	/// <summary>This function is called every frame, if the MonoBehaviour is enabled.</summary>
	void Update()
	{
		if( !isInitialized )	return;
	}
	
	#endregion
	
	#region public methods

	public void Init(Transform _parent, int _areaId, System.Action<int> _TapCallBack)
	{
		// Passing false keeps the prefab's local layout values under the list content.
		transform.SetParent(_parent, false);
		
		SelfTapCallBack = _TapCallBack;
		
		AreaId = _areaId;
		
		FFO_LocalMaster.areasArea Area = LocalMasterDataManager.GetAreas(_areaId);
		// A missing master entry leaves the prefab text in place, but the id and callback are
		// already stored, so the row still reports taps.
		if(Area == null){return;}
		Name.text = Area.name;
		string AreaNameRaw = TextManager.GetOutGameTextByLabel("wrd_b_Area");
		ChapterName.text = TextManager.InsertValue(AreaNameRaw, _areaId.ToString());
	}

	public void SetSelectSprite(Sprite _sprite)
	{
		Frame.sprite = _sprite;
	}

	public void OnTapSelf()
	{
		if(SelfTapCallBack != null)
		{
			SelfTapCallBack.Invoke(AreaId);
		}
	}

	#endregion
}
