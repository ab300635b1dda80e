/*
 * Keeps a singleton reference to the menu text definition asset, loading it from Resources in
 * Awake and exposing both the asset and its dataList.
 */
using UnityEngine;
using NORVIRIX;
using System.Collections;
using System.Collections.Generic;

public class MenuTextLoader : SingletonMonoBehaviourFast<MenuTextLoader>
{
	[SerializeField]
	MenuTextDefine _MenuTextDefine;

	[SerializeField]
	List<MenuTextDefine.Data> _MenuTextDefineList;




	public MenuTextDefine MenuTextDefine { get{ return _MenuTextDefine;} set{ _MenuTextDefine = value;} }
	public List<MenuTextDefine.Data> MenuTextDefineList { get{ return _MenuTextDefineList;} set{ _MenuTextDefineList = value;} }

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


	protected override void Awake()
	{
		// Resources.Load returns null when no asset of this type exists at the path, and reading
		// dataList two lines down then throws.
		var lo_File = DefineDataSystem.DataObjectFolderName + "/MenuTextDefineAsset";
		this.MenuTextDefine = Resources.Load<MenuTextDefine>(lo_File);
		MenuTextDefineList = this.MenuTextDefine.dataList;
	}
}
