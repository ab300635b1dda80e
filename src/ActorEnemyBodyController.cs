/*
 * Holds the serialized list of a boss's parts, each pairing a part component with its intact and
 * broken renderers and a break effect. Init must run after ParentEnemy is set. It hands each part
 * the enemy and its list index, copies back the part's child id and type, resets the dead, broken
 * and reward flags, and shows the intact model again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ボスの部位(パーツ)の一覧.部位ごとに壊れる前後のモデルと、破壊演出を持つ.
/// </summary>
public class ActorEnemyBodyController : MonoBehaviour
{
	[System.Serializable]
	public class EnemyBodyParts
	{
		public ActorEnemyParts EnemyParts;
		public Renderer OffParts;		// 壊れる前
		public Renderer ONParts;		// 壊れた後
		public LocalEffectController effectController;	// 破壊演出

		public int childID { get; set; }
		public ActorEnemyParts.PartsTypes PartsType { get; set; }
		public bool IsDead { get; set; }
		public bool IsBreak { get; set; }
		public bool GetReward { get; set; }
	}

	[SerializeField]
	private List<EnemyBodyParts> _EnemyBodyPartsList = new List<EnemyBodyParts>();
	public List<EnemyBodyParts> EnemyBodyPartsList
	{
		get { return _EnemyBodyPartsList; }
	}

	public ActorEnemy ParentEnemy { get; set; }

	/// <summary>
	/// 各部位を本体に登録して、壊れる前の状態に戻す.
	/// </summary>
	public void Init()
	{
		for (int i = 0; i < EnemyBodyPartsList.Count; i++)
		{
			EnemyBodyParts parts = EnemyBodyPartsList[i];
			parts.EnemyParts.ParentEnemy = ParentEnemy;
			parts.EnemyParts.Init(this, i);
			parts.childID = parts.EnemyParts.MyChildID;
			parts.PartsType = parts.EnemyParts.PartsType;
			parts.IsDead = false;
			parts.IsBreak = false;
			parts.GetReward = false;
			// A missing renderer is skipped; after the reset only the intact model is enabled.
			if (parts.OffParts != null)
			{
				parts.OffParts.enabled = true;
			}
			if (parts.ONParts != null)
			{
				parts.ONParts.enabled = false;
			}
		}
	}

	public EnemyBodyParts GetBodyPartsByChildID(byte _childID)
	{
		// Returns the first part with that child id, or null; it relies on the ids copied in Init,
		// so before Init every part reads 0.
		return EnemyBodyPartsList.Find(_p => _p.childID == _childID);
	}
}
