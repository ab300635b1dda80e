using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy AI bundles: the bundle group of each AI data.
/// </summary>
[System.Serializable]
public class AssetBundleAI : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.AssetBundleAI {
	}
}
