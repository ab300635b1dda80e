using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Audio bundles: the bundle group of each audio prefab.
/// </summary>
[System.Serializable]
public class AudioAssetBundleMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.AudioAssetBundleMaster {
	}
}
