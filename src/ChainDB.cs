using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chain (combo) steps: row i is step i + 1 (DataSocket.GetCainDBByStep).
/// </summary>
[System.Serializable]
public class ChainDB : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data : CustomDataFormat.ChainDB {
	}
}
