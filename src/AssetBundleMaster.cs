using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy prefab bundles: the bundle group of each enemy prefab.
/// </summary>
[System.Serializable]
public class AssetBundleMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.AssetBundleMaster {
	}
}
