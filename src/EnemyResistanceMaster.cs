using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy resistances to each status ailment, and the least damage rate.
/// </summary>
[System.Serializable]
public class EnemyResistanceMaster : ScriptableObject {
	public List<Data> dataList = new List<Data>();

	[System.Serializable]
	public class Data {
		public float ResistSlow;
		public float ResistStop;
		public float ResistSwoon;
		public float ResistPoison;
		public float ResistCantAttack;
		public float ResistCantDeffence;
		public float ResistCantPtChange;
		public float ResistMajicDeath;
		public float ResistBlind;
		public float ResistParametersDown;
		public float MinimamDamageMagni;
	}
}
