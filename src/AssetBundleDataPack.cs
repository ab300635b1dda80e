using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy data pack bundles: the bundle group of each data pack.
/// </summary>
[System.Serializable]
public class AssetBundleDataPack : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.AssetBundleDataPack {
	}
}
