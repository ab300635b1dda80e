using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Additional effects of abilities: the effects and sounds each shows on a hit.
/// </summary>
[System.Serializable]
public class AdditionalEffectDB : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.AdditionalEffectDB {
	}
}
