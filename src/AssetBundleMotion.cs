using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy motion bundles: the bundle group of each motion.
/// </summary>
[System.Serializable]
public class AssetBundleMotion : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.AssetBundleMotion {
	}
}
