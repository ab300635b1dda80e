/*
 * Holds the game's master data tables in one scene singleton and fills them at startup. Two
 * assets, the buff matrix and the additional effects, come synchronously from Resources. Nine more
 * tables come through AssetBundleManager.LoadDataStackPrefab, one at a time. Each load yields
 * until the one before it finishes, and each result is stored as its asset's dataList. Instance
 * must resolve before Initialize runs. The running coroutines are kept in setDataStackCR and
 * loadAssetCR so that OnDestroy can stop them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using NORVIRIX;

public class DataStack : SingletonMonoBehaviourFast<DataStack>
{
	// クエストエネミーマスター
	[SerializeField]
	private List<QuestEnemyMaster.Data> _QuestEnemyMasterList;
	public List<QuestEnemyMaster.Data> QuestEnemyMasterList { set { _QuestEnemyMasterList = value; } get { return _QuestEnemyMasterList; } }

	// 全カードスキル情報
	[SerializeField]
	private List<SkillDB.Data> _SkillDBList;
	public List<SkillDB.Data> SkillDBList { set { _SkillDBList = value; } get { return _SkillDBList; } }

	//状態異常一覧
	[SerializeField]
	private List<StatusAilmentDB.Data> _StatusAilmentDBList;
	public List<StatusAilmentDB.Data> StatusAilmentDBList { set { _StatusAilmentDBList = value; } get { return _StatusAilmentDBList; } }

	//Chain一覧
	[SerializeField]
	private List<ChainDB.Data> _ChainDBList;
	public List<ChainDB.Data> ChainDBList { set { _ChainDBList = value; } get { return _ChainDBList; } }

	//保存データ本体
	[SerializeField]
	private BuffMatrixDB _BuffMatrixDB;
	public BuffMatrixDB BuffMatrixDB { set { _BuffMatrixDB = value; } get { return _BuffMatrixDB; } }

	//上書きマトリクスの配列
	[SerializeField]
	private List<BuffMatrixDB.BuffMatrixData> _OverwriteDataList;
	public List<BuffMatrixDB.BuffMatrixData> OverwriteDataList { set { _OverwriteDataList = value; } get { return _OverwriteDataList; } }

	//不可マトリクスの配列
	[SerializeField]
	private List<BuffMatrixDB.BuffMatrixData> _NegationDataList;
	public List<BuffMatrixDB.BuffMatrixData> NegationDataList { set { _NegationDataList = value; } get { return _NegationDataList; } }

	//重ね掛けマトリクスの配列
	[SerializeField]
	private List<BuffMatrixDB.BuffMatrixData> _UpdatableDataList;
	public List<BuffMatrixDB.BuffMatrixData> UpdatableDataList { set { _UpdatableDataList = value; } get { return _UpdatableDataList; } }


	//追加効果本体
	[SerializeField]
	AdditionalEffectDB _AdditionalEffectDB;
	public AdditionalEffectDB AdditionalEffectDB { set { _AdditionalEffectDB = value; } get { return _AdditionalEffectDB; } }

	//追加効果情報DataObjファイル
	[SerializeField]
	private List<AdditionalEffectDB.Data> _AdditionalEffectDataList;
	public List<AdditionalEffectDB.Data> AdditionalEffectDataList { set { _AdditionalEffectDataList = value; } get { return _AdditionalEffectDataList; } }



	//アセットバンドル情報DataObjファイル
	[SerializeField]
	private List<AssetBundleMaster.Data> _AssetBundleMasterList;
	public List<AssetBundleMaster.Data> AssetBundleMasterList { set { _AssetBundleMasterList = value; } get { return _AssetBundleMasterList; } }

	//アセットバンドル(オーディオデータ)
	[SerializeField]
	private List<AudioAssetBundleMaster.Data> _AudioAssetBundleMasterList;
	public List<AudioAssetBundleMaster.Data> AudioAssetBundleMasterList { set { _AudioAssetBundleMasterList = value; } get { return _AudioAssetBundleMasterList; } }


	//アセットバンドル(AIデータ)
	[SerializeField]
	private List<AssetBundleAI.Data> _AssetBundleAIList;
	public List<AssetBundleAI.Data> AssetBundleAIList { set { _AssetBundleAIList = value; } get { return _AssetBundleAIList; } }

	//アセットバンドル(モーションデータ)
	[SerializeField]
	private List<AssetBundleMotion.Data> _AssetBundleMotionList;
	public List<AssetBundleMotion.Data> AssetBundleMotionList { set { _AssetBundleMotionList = value; } get { return _AssetBundleMotionList; } }
	//アセットバンドル(敵データのSPライン等)
	[SerializeField]
	private List<AssetBundleDataPack.Data> _AssetBundleDataPackList;
	public List<AssetBundleDataPack.Data> AssetBundleDataPackList { set { _AssetBundleDataPackList = value; } get { return _AssetBundleDataPackList; } }

	/// <summary>
	/// Each LoadAssetBundle call overwrites loadAssetCR, so OnDestroy can stop only the most recent
	/// table load.
	/// </summary>
	public IEnumerator setDataStackCR, loadAssetCR;

	public static Coroutine Initialize()
	{
		// Callers can yield on the returned Coroutine. It ends only after SetDataStackCR has
		// finished every table.
		return CoroutineManager.StartCR(InitializeCR());
	}

	protected override void OnDestroy()
	{
		// Only the registered instance stops the coroutines and clears the static reference. A
		// destroyed duplicate leaves them alone.
		if (Instance != null && Instance == this)
		{
			if (Instance.setDataStackCR != null)
				Instance.StopCoroutine(setDataStackCR);
			if (Instance.loadAssetCR != null)
				Instance.StopCoroutine(loadAssetCR);

			// The reference is cleared before base.OnDestroy runs, so the base finds no registered
			// instance and skips its own reset and Destroy.
			instance = null;
		}
		base.OnDestroy();
	}

	/// <summary>
	/// 先行して表示されるPrefabの初期化
	/// DataStackはLoadAssetBundleで全アセットとしてメモリにロードされる都合上
	/// シーン遷移で消されてしまうため、DataObjファイルからロードしてメモリ確保させる
	/// </summary>
	/// <returns></returns>
	public static IEnumerator InitializeCR()
	{
		//保存バフマトリクス
		string loadPath = DefineDataSystem.DataObjectFolderName + "/BuffMatrixDBAsset";
		// Only the three matrix lists are stored from this asset. The BuffMatrixDB property is not
		// assigned here.
		BuffMatrixDB _BuffMatrixDB = Resources.Load<BuffMatrixDB>(loadPath);
		Instance.NegationDataList = _BuffMatrixDB.NegationData;
		Instance.UpdatableDataList = _BuffMatrixDB.UpdatableData;
		Instance.OverwriteDataList = _BuffMatrixDB.OverwriteData;


		//追加効果データ
		loadPath = DefineDataSystem.DataObjectFolderName + "/AdditionalEffectDBAsset";
		Instance.AdditionalEffectDB = Resources.Load<AdditionalEffectDB>(loadPath);
		// The AdditionalEffectDB asset and its dataList are both kept, so either can be reached
		// through the singleton.
		Instance.AdditionalEffectDataList = Instance.AdditionalEffectDB.dataList;

		// The iterator is stored before it starts so that OnDestroy can stop it while it is still
		// running.
		Instance.setDataStackCR = Instance.SetDataStackCR();
		yield return Instance.StartCoroutine(Instance.setDataStackCR);
		yield break;
	}

	public IEnumerator SetDataStackCR()
	{
		#region スキルデータ

		//スキルデータの取得
		SkillDB SkillDB = null;
		// Yielding the returned Coroutine waits until LoadAssetCR has invoked the callback, so
		// SkillDB is assigned, or left null on failure, before the next line reads it.
		yield return LoadAssetBundle<SkillDB>("SkillDBAsset", (_m) => {
			SkillDB = _m;
		});
		this.SkillDBList = SkillDB.dataList;
		#endregion

		#region エネミーデータ



		//エネミーデータの取得
		QuestEnemyMaster questEnemyMaster = null;
		yield return LoadAssetBundle<QuestEnemyMaster>("QuestEnemyMasterAsset", (_m) => {
			questEnemyMaster = _m;
		});
		this.QuestEnemyMasterList = questEnemyMaster.dataList;
		#endregion

		#region Chain
		//Chainの取得
		ChainDB ChainDB = null;
		yield return LoadAssetBundle<ChainDB>("ChainDBAsset", (_m) => {
			ChainDB = _m;
		});
		this.ChainDBList = ChainDB.dataList;
		#endregion

		#region StatusAilment

		//状態異常の取得
		StatusAilmentDB StatusAilmentDB = null;
		yield return LoadAssetBundle<StatusAilmentDB>("StatusAilmentDBAsset", (_m) => {
			StatusAilmentDB = _m;
		});

		this.StatusAilmentDBList = StatusAilmentDB.dataList;
		#endregion

		#region アセットバンドル




		//リソースが溜まってきたのでAssetBundleの精査
		AssetBundleMaster AssetBundleMaster = null;
		// The five asset bundle index tables below follow the same pattern: load, wait for the
		// callback, then store dataList.
		yield return LoadAssetBundle<AssetBundleMaster>("AssetBundleMasterAsset", (_m) => {
			AssetBundleMaster = _m;
		});
		this.AssetBundleMasterList = AssetBundleMaster.dataList;

		//リソースのオーディオ管理も作ってみます
		AudioAssetBundleMaster AudioAssetBundleMaster = null;
		yield return LoadAssetBundle<AudioAssetBundleMaster>("AudioAssetBundleMasterAsset", (_m) => {
			AudioAssetBundleMaster = _m;
		});
		this.AudioAssetBundleMasterList = AudioAssetBundleMaster.dataList;

		//リソースのAI管理も作ってみます
		AssetBundleAI AssetBundleAI = null;
		yield return LoadAssetBundle<AssetBundleAI>("AssetBundleAIAsset", (_m) => {
			AssetBundleAI = _m;
		});
		this.AssetBundleAIList = AssetBundleAI.dataList;

		//リソースのMotion管理も作ってみます
		AssetBundleMotion AssetBundleMotion = null;
		yield return LoadAssetBundle<AssetBundleMotion>("AssetBundleMotionAsset", (_m) => {
			AssetBundleMotion = _m;
		});
		this.AssetBundleMotionList = AssetBundleMotion.dataList;

		//リソースのAssetBundleDataPack管理も作ってみます
		AssetBundleDataPack AssetBundleDataPack = null;
		yield return LoadAssetBundle<AssetBundleDataPack>("AssetBundleDataPackAsset", (_m) => {
			AssetBundleDataPack = _m;
		});
		this.AssetBundleDataPackList = AssetBundleDataPack.dataList;
		#endregion

	}


	/// <summary>
	/// The load runs as a coroutine on this component, and its iterator is recorded for OnDestroy.
	/// </summary>
	Coroutine LoadAssetBundle<T>(string _dbName, Action<T> _loadCompleteCallBack) where T : ScriptableObject
	{
		Instance.loadAssetCR = LoadAssetCR<T>(_dbName, _loadCompleteCallBack);
		return StartCoroutine(Instance.loadAssetCR);
	}



	/// <summary>
	/// Fetches the named asset as a ScriptableObject and casts it to T with as. An asset that
	/// exists but is not a T arrives as null without any error being logged.
	/// </summary>
	public static IEnumerator LoadAssetCR<T>(string _dbName, Action<T> _loadCompleteCallBack) where T : ScriptableObject
	{
		ScriptableObject callObj = null;
		yield return AssetBundleManager.LoadDataStackPrefab(_dbName, (_m) => {
			callObj = _m;
		});
		// The error is only logged and execution continues, so the caller still receives null.
		if (callObj == null)
		{
			Debug.LogError("ローカルDBがロードできません。:" + _dbName);
		}
		T alObj = callObj as T;
		// The callback always runs exactly once, whether or not the load succeeded.
		_loadCompleteCallBack(alObj);
		yield break;
	}

}
