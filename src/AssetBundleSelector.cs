using UnityEngine;

/// <summary>
/// The tester's choice on the title screen: which bundle set to load and which server to use.
/// </summary>
public class AssetBundleSelector : SingletonMonoBehaviourFast<AssetBundleSelector>
{
	public enum SelectBundleSlot
	{
		Slot0,
		Slot1,
		Slot2,
	}

	public enum ServerSelect
	{
		DEVC,
		PROD,
		NEXT,
	}

	//選べるバンドルの一覧
	public SelectLoadData selectLoadData;

	public SelectBundleSlot selectBundleSlot;

	public ServerSelect serverSelect;
}
