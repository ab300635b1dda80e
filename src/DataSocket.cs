/*
 * Answers lookups over the tables held by the shared DataStack instance, which Start caches into
 * the dataStack field; every query reads that field, so queries rely on Start having run first.
 * Skill and status-ailment queries scan their table linearly and return the first row matching an
 * id or label, answering null or -1 on a miss. Asset bundle GroupID queries log an error on a miss
 * and answer 0. Buff matrix queries classify a from/to pattern pair by probing the overwrite,
 * negation and updatable tables in that order. The list getters hand back the DataStack's own list
 * objects, so a caller that modifies one changes shared state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// データセット用クラス群
/// </summary>
public class DataSocket : SingletonMonoBehaviourFast<DataSocket>
{
	/// <summary>
	/// データスタック格納コンテナ
	/// </summary>
	public DataStack dataStack;

	/// <summary>
	/// スタック仮インスタンス
	/// </summary>
	public void Start()
	{
		// Queries read this cached field, not DataStack.Instance, so a later change to the
		// instance is not seen until this is reassigned.
		dataStack = DataStack.Instance;
	}

	//----------------------------------------------------------------------------------

	/// <summary>
	/// スキルラベルの配列を取得する
	/// </summary>
	/// <returns></returns>
	public int[] GetSkillLabel()
	{
		// The values collected are skill_id numbers, one per row in table order; duplicates are
		// kept and an empty table yields an empty array.
		List<int> skillLabelList = new List<int>();
		for (int i = 0; i < dataStack.SkillDBList.Count; i++)
		{
			skillLabelList.Add(dataStack.SkillDBList[i].skill_id);
		}

		return skillLabelList.ToArray();
	}

	/// <summary>
	/// スキルラベルをIDで返す
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public string GetSkillLabelByID(int id)
	{
		// The first row whose skill_id equals id wins, so later rows sharing that id are never
		// reached; null means no row matched.
		foreach (SkillDB.Data data in dataStack.SkillDBList)
		{
			if (data.skill_id == id)
			{
				return data.skill_label;
			}
		}

		return null;
	}

	/// <summary>
	/// スキルIDをスキルラベルで返す
	/// </summary>
	/// <param name="label"></param>
	/// <returns></returns>
	public int GetSkillIDByLabel(string label)
	{
		// Comparison is ordinal string equality, so case and whitespace must match exactly; -1
		// signals no match.
		foreach (SkillDB.Data data in dataStack.SkillDBList)
		{
			if (data.skill_label == label)
			{
				return data.skill_id;
			}
		}

		return -1;
	}

	/// <summary>
	/// スキルデータをラベルで返す
	/// </summary>
	/// <param name="_label"></param>
	/// <returns></returns>
	public SkillDB.Data GetSkillData(string _label)
	{
		// Same first-match scan as the id-to-label lookup, but keyed on skill_label and returning
		// the whole row.
		foreach (SkillDB.Data data in dataStack.SkillDBList)
		{
			if (data.skill_label == _label)
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// スキルデータをIDで返す
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public SkillDB.Data GetSkillDataByID(int _id)
	{
		foreach (SkillDB.Data data in dataStack.SkillDBList)
		{
			if (data.skill_id == _id)
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// 指定アセットバンドルのGroupIDを返す
	/// </summary>
	/// <param name="_dataName"></param>
	/// <returns></returns>
	public int GetDataPackGroupID(string _dataName)
	{
		//AssetBundleモジュールのDataPackリストのラベルと照合してIDを返す
		foreach (AssetBundleDataPack.Data data in dataStack.AssetBundleDataPackList)
		{
			// Names are compared exactly; the first row with a matching DataName supplies the
			// GroupID.
			if (data.DataName == _dataName)
			{
				return data.GroupID;
			}
		}

		// A missing name logs an error and yields 0, the same value a row whose GroupID is 0 would
		// give.
		Debug.LogError("存在しないDataPackを呼ぼうとしています :" + _dataName);
		return 0;
	}

	/// <summary>
	/// 指定モーションのGroupIDを返す
	/// </summary>
	/// <param name="_dataName"></param>
	/// <returns></returns>
	public int GetMotionGroupID(string _dataName)
	{
		// Same first-match pattern as GetDataPackGroupID, over the motion bundle table.
		foreach (AssetBundleMotion.Data data in dataStack.AssetBundleMotionList)
		{
			if (data.DataName == _dataName)
			{
				return data.GroupID;
			}
		}

		Debug.LogError("存在しないMotionを呼ぼうとしています :" + _dataName);
		return 0;
	}

	/// <summary>
	/// 指定アセットバンドルのGroupIDを返す
	/// </summary>
	/// <param name="_dataName"></param>
	/// <returns></returns>
	public int GetAIGroupID(string _dataName)
	{
		// Same first-match pattern as GetDataPackGroupID, over the AI bundle table.
		foreach (AssetBundleAI.Data data in dataStack.AssetBundleAIList)
		{
			if (data.DataName == _dataName)
			{
				return data.GroupID;
			}
		}
		Debug.LogError("存在しないAIを呼ぼうとしています:" + _dataName);
		return 0;
	}

	/// <summary>
	/// 指定アセットバンドルのGroupIDを返す
	/// </summary>
	/// <param name="_dataName"></param>
	/// <returns></returns>
	public int GetEnemyGroupID(string _dataName)
	{
		foreach (AssetBundleMaster.Data data in dataStack.AssetBundleMasterList)
		{
			if (data.DataName == _dataName)
			{
				return data.GroupID;
			}
		}
		// Unlike the other GroupID lookups, this log line omits the requested name.
		Debug.LogError("存在しないEnemyPrefabを呼ぼうとしています");
		return 0;
	}

	/// <summary>
	/// 指定アセットバンドルのGroupIDを返す
	/// </summary>
	/// <param name="_dataName"></param>
	/// <returns></returns>
	public int GetAudioGroupID(string _dataName)
	{
		// Same first-match pattern, over the audio bundle table; a miss logs the name and returns
		// 0.
		foreach (AudioAssetBundleMaster.Data data in dataStack.AudioAssetBundleMasterList)
		{
			if (data.DataName == _dataName)
			{
				return data.GroupID;
			}
		}
		Debug.LogError("存在しないAudioPrefabを呼ぼうとしています" + _dataName);
		return 0;
	}

	/// <summary>
	/// ステータス異常スキルラベルをIDで返す
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public string GetStatusAilmentSkillLabelByID(int id)
	{
		foreach (StatusAilmentDB.Data data in dataStack.StatusAilmentDBList)
		{
			if (data.skill_id == id)
			{
				return data.skill_label;
			}
		}

		// Unlike GetSkillLabelByID, a miss in the status-ailment table logs a warning before
		// returning null.
		Debug.LogWarning("存在しないIDのスキルを呼びだそうとしています :" + id); 
		return null;
	}

	/// <summary>
	/// ステータス異常スキルIDをスキルラベルで返す
	/// </summary>
	/// <param name="label"></param>
	/// <returns></returns>
	public int GetStatusAilmentSkillIDByLabel(string label)
	{
		foreach (StatusAilmentDB.Data data in dataStack.StatusAilmentDBList)
		{
			if (data.skill_label == label)
			{
				return data.skill_id;
			}
		}

		// A miss logs a warning and returns -1, mirroring GetSkillIDByLabel but with the log.
		Debug.LogWarning("存在しないラベルのスキルを呼びだそうとしています :" + label);
		return -1;
	}

	/// <summary>
	/// ステータス異常スキルデータをラベルで返す
	/// </summary>
	/// <param name="_label"></param>
	/// <returns></returns>
	public StatusAilmentDB.Data GetStatusAilmentSkillData(string _label)
	{
		// Neither this label overload nor the id overload below logs on a miss; both return the
		// first matching row or null.
		foreach (StatusAilmentDB.Data data in dataStack.StatusAilmentDBList)
		{
			if (data.skill_label == _label)
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// ステータス異常スキルデータをIDで返す
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public StatusAilmentDB.Data GetStatusAilmentSkillData(int id)
	{
		foreach (StatusAilmentDB.Data data in dataStack.StatusAilmentDBList)
		{
			if (data.skill_id == id)
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// 逆順に探索して、該当するIDのステータス異常スキルデータを返す
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public StatusAilmentDB.Data GetStatusAilmentSkillDataByRev(int id)
	{
		// Scans from the last row toward the first, so when several rows share an id this returns
		// the last one; with rows [id 5 A, id 5 B] it returns B while GetStatusAilmentSkillData(5)
		// returns A.
		for (int i = dataStack.StatusAilmentDBList.Count - 1; i >= 0; i--)
		{
			if (dataStack.StatusAilmentDBList[i].skill_id == id)
			{
				return dataStack.StatusAilmentDBList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 現在選択しているステップデータを返す。
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public ChainDB.Data GetCainDBByStep(int _id)
	{
		// Treats _id as a 1-based step number, so step 1 reads index 0; an _id of 0 or above the
		// list count makes the List indexer throw ArgumentOutOfRangeException.
		return dataStack.ChainDBList[_id - 1];
	}

	/// <summary>
	/// 現在チェインDBをリストにして返す。
	/// </summary>
	/// <returns></returns>
	public List<ChainDB.Data> GetAllCainDBList()
	{
		// Returns the live list, so edits by the caller change the data every other query sees.
		return dataStack.ChainDBList;
	}
	
	/// <summary>
	/// 引数で渡したパターンIDでデータの照合
	/// </summary>
	/// <param name="_fromPatternID"></param>
	/// <param name="_toPatternID"></param>
	/// <returns></returns>
	public int GetBuffMatrixData(int _fromPatternID,int _toPatternID)
	{
		// Result codes are 1 overwrite, 2 negation, 3 updatable, -1 none; checks stop at the first
		// table that matches, so a pair listed in both overwrite and negation reports 1.
		if(IsOverwriteData(_fromPatternID, _toPatternID))
		{
			return 1;
		}
		if(IsNegationData(_fromPatternID,_toPatternID))
		{
			return 2;
		}
		if(IsUpdatableData(_fromPatternID,_toPatternID))
		{
			return 3;
		}
		return -1;
	}

	/// <summary>
	/// 上書きリスト内に指定リストがあったらtrue
	/// </summary>
	/// <param name="_fromPatternID"></param>
	/// <param name="_toPatternID"></param>
	/// <returns></returns>
	public bool IsOverwriteData(int _fromPatternID,int _toPatternID)
	{
		// Only the first entry whose FromPatternID matches is searched; with entries {From 2: [5]}
		// and {From 2: [7]}, the pair (2,5) gives true but (2,7) gives false, because the second
		// entry is never reached.
		bool foundFlag = false;
		for(int i=0; i < dataStack.OverwriteDataList.Count; i++)
		{
			if (dataStack.OverwriteDataList[i].FromPatternID == _fromPatternID)
			{
				foundFlag = true;
				for (int j = 0; j < dataStack.OverwriteDataList[i].rowDataList.Count; j++)
				{
					if (dataStack.OverwriteDataList[i].rowDataList[j].ToPatternID == _toPatternID)
					{
						return true;
					}
				}
			}
			// The break sits after the inner loop, so the outer scan ends as soon as the first
			// matching From entry has been searched without a hit.
			if(foundFlag) break;
		}
		return false;
	}

	/// <summary>
	/// 無効リスト内に指定リストがあったらtrue
	/// </summary>
	/// <param name="_fromPatternID"></param>
	/// <param name="_toPatternID"></param>
	/// <returns></returns>
	public bool IsNegationData(int _fromPatternID,int _toPatternID)
	{
		// Same single-entry search as IsOverwriteData, over NegationDataList.
		bool foundFlag = false;
		for(int i=0; i < dataStack.NegationDataList.Count; i++)
		{
			if (dataStack.NegationDataList[i].FromPatternID == _fromPatternID)
			{
				foundFlag = true;
				for (int j = 0; j < dataStack.NegationDataList[i].rowDataList.Count; j++)
				{
					if (dataStack.NegationDataList[i].rowDataList[j].ToPatternID == _toPatternID)
					{
						return true;
					}
				}
			}
			if(foundFlag) break;
		}
		return false;
	}
	
	/// <summary>
	/// 特別更新リスト内に指定リストがあったらtrue
	/// </summary>
	/// <param name="_fromPatternID"></param>
	/// <param name="_toPatternID"></param>
	/// <returns></returns>
	public bool IsUpdatableData(int _fromPatternID,int _toPatternID)
	{
		// Same single-entry search as IsOverwriteData, over UpdatableDataList.
		bool foundFlag = false;
		for(int i=0; i < dataStack.UpdatableDataList.Count; i++)
		{
			if (dataStack.UpdatableDataList[i].FromPatternID == _fromPatternID)
			{
				foundFlag = true;
				for (int j = 0; j < dataStack.UpdatableDataList[i].rowDataList.Count; j++)
				{
					if (dataStack.UpdatableDataList[i].rowDataList[j].ToPatternID == _toPatternID)
					{
						return true;
					}
				}
			}
			if(foundFlag) break;
		}
		return false;
	}


	/// <summary>
	/// 「上書きデータリスト」を返す
	/// </summary>
	/// <returns></returns>
	public List<BuffMatrixDB.BuffMatrixData> GetOverwriteDataList()
	{
		return dataStack.OverwriteDataList;
	}

	/// <summary>
	/// 「無効データリスト」を返す
	/// </summary>
	/// <returns></returns>
	public List<BuffMatrixDB.BuffMatrixData> GetNegationDataList()
	{
		return dataStack.NegationDataList;
	}

	/// <summary>
	/// 「更新データリスト」を返す
	/// </summary>
	/// <returns></returns>
	public List<BuffMatrixDB.BuffMatrixData> GetUpdatableDataList()
	{
		return dataStack.UpdatableDataList;
	}

	/// <summary>
	/// 現在保管している追加エフェクトのデータを返す。
	/// </summary>
	/// <param name="_label"></param>
	/// <returns></returns>
	public AdditionalEffectDB.Data GetAdditionalEffectData(string _label)
	{
		// Null or empty labels return null before the scan, so no row with an empty
		// AdditionalLabel can be returned by label.
		if (string.IsNullOrEmpty(_label))
		{
			return null;
		}

		for (int i = 0; i < dataStack.AdditionalEffectDataList.Count; i++)
		{
			if (dataStack.AdditionalEffectDataList[i].AdditionalLabel == _label)
			{
				return dataStack.AdditionalEffectDataList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 現在保管している追加エフェクトのデータを返す。
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public AdditionalEffectDB.Data GetAdditionalEffectData(int _id)
	{
		// The id overload has no such guard and returns the first row whose AdditionalId matches,
		// or null.
		for (int i = 0; i < dataStack.AdditionalEffectDataList.Count; i++)
		{
			if (dataStack.AdditionalEffectDataList[i].AdditionalId == _id)
			{
				return dataStack.AdditionalEffectDataList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 指定IDのエフェクト名を帰す
	/// </summary>
	/// <param name="_id"></param>
	/// <returns></returns>
	public List<string> GetAdditionalEffectName(int _id)
	{
		// Unlike the lookups above, this collects from every matching row rather than the first,
		// and no match gives an empty list.
		List<string> nameList = new List<string>();
		for(int i=0; i < dataStack.AdditionalEffectDataList.Count; i++)
		{
			if(dataStack.AdditionalEffectDataList[i].AdditionalId == _id)
			{
				// Each match appends HitEffect then AdditionalEffect, so two rows with the id give
				// four names in row order, alternating hit and additional.
				nameList.Add(dataStack.AdditionalEffectDataList[i].HitEffect);
				nameList.Add(dataStack.AdditionalEffectDataList[i].AdditionalEffect);
			}
		}
		return nameList;
	}
}
