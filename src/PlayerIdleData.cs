/*
 * A ScriptableObject asset with a list of PlayerAttackMotionData structs, each holding a Name, a
 * HasExitTime flag, and a transition duration and offset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CustomDataFormat;

[System.Serializable]
#region 定義部分
public class PlayerIdleData : ScriptableObject {
	public List<PlayerAttackMotionData> dataList = new List<PlayerAttackMotionData>();

	#region データクラス
	/// <summary>
	/// Because this is a struct, reading an element from dataList gives a copy. To change a field,
	/// assign the whole changed element back to its index.
	/// </summary>
	[System.Serializable]
	public struct PlayerAttackMotionData {
		public string Name;
		public bool HasExitTime;
		public float TranDuration;
		public float TranOffset;
	}
	#endregion

}
#endregion
