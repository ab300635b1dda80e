/*
 * Bundles one enemy's attacks, moves, skills, bullets, effects, resistance and card hashes into a
 * ScriptableObject, with lookups by name. Each lookup scans its list in order and returns the
 * first match. A miss logs an error and returns null, or for bullets an empty default BulletData.
 */
using UnityEngine;
using System.Collections.Generic;


public class EnemyMasterDataPack : ScriptableObject
{
	//技の情報
	public List<ControllerBase.AttackMaster> AttackMaster;

	//動きの情報
	public List<ControllerBase.MoveMaster> MoveMaster;

	//エネミーデータ
	public EnemyDataPack.Data DataPack;

	//!使用するスキル一覧
	public List<ControllerBase.EnemySkill> SkillList;

	//使うエフェクト一覧
	public List<string> EffectList;

	//バレットデータ
	[System.Serializable]
	public struct BulletData
	{
		public string BulletName;
		public List<EnemyBulletMaster.Data> BulletsList;
	}

	public List<BulletData> BulletList;



	//耐性ボタン
	public EnemyResistanceMaster.Data resistanceMaster;

	//カードヘッドに定義しているカード名一覧
	[System.Serializable]
	public struct CardHashData
	{
		public string cardName;
		public int cardHash;
	}

	//使用するカード名、スキル名
	public List<string> attackKeys = new List<string>();
	//カードヘッドに格納しているのカード名の一覧
	public List<CardHashData> CardHashList;


	//moveMaster設定のアクセス関数
	//////////////////////////////////////////////////////////////
	public ControllerBase.MoveMaster GetMoveData(string _name)
	{
		// With duplicate MoveName entries, the earliest entry in the list wins.
		foreach (ControllerBase.MoveMaster md in MoveMaster)
		{
			if (md.MoveName == _name)
			{
				return md;
			}
		}

		Debug.LogError("存在しないMoveDataを探しています :" + _name);
		return null;

	}


	//スキルデータの取得  
	///////////////////////////////////////////////////////
	public ControllerBase.EnemySkill GetSkillDataByName(string _name)
	{
		foreach (ControllerBase.EnemySkill _s in SkillList)
		{
			if (_s.SkillName == _name)
			{
				return _s;
			}
		}


		Debug.LogError("該当するスキルがありません :" + _name);
		return null;
	}

	public EnemyMasterDataPack.BulletData GetBulletDataByName(string _name)
	{
		EnemyMasterDataPack.BulletData _BulletData;
		// On a miss this default struct comes back with BulletName and BulletsList both null, so
		// callers must check its contents rather than compare the result with null.
		_BulletData = new EnemyMasterDataPack.BulletData();
		foreach (EnemyMasterDataPack.BulletData _b in BulletList)
		{
			if (_b.BulletName == _name)
			{
				return _b;
			}
		}


		Debug.LogError("該当するバレットデータがありません :" + _name);
		return _BulletData;
	}




}
