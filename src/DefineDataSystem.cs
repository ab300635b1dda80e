using UnityEngine;
using System.IO;

/// <summary>
/// データ変換の定義設定システム
/// </summary>
public class DefineDataSystem : MonoBehaviour
{
	/// <summary>
	/// プレイヤーのアニメーションフォルダパス
	/// </summary>
	public const string MotionFolderPlayerPath = "Assets/Animations/player/";

	/// <summary>
	/// 通常のアニメーションフォルダパス
	/// </summary>
	public const string AnimationsPath = "Assets/Animations/";

	/// <summary>
	/// AIデータパス
	/// </summary>
	public const string AIDataPath = "Assets/AssetBundles/Enemy/AI/";

	/// <summary>
	/// モーションパス
	/// </summary>
	public const string MotionPath = "Assets/AssetBundles/Enemy/Motion/";

	/// <summary>
	/// データーバンクパス
	/// </summary>
	public const string DataPackPath = "Assets/AssetBundles/Enemy/DataPack/";

	/// <summary>
	/// 送信で使うアセットバンドルのパス
	/// </summary>
	private static string[] _sendAssetbundleDataList =
	{
		"SkillDB",
		"QuestEnemyMaster",
		"StatusAilmentDB",
		"ChainDB",
		"AssetBundleMaster",
		"AudioAssetBundleMaster",
		"AssetBundleAI",
		"AssetBundleMotion",
		"AssetBundleDataPack"
	};

	/// <summary>
	/// 特殊リソースを必要とするファイルのパス
	/// </summary>
	private static string[] _sendResourceDataList =
	{
		"AdditionalEffectDB",
		"SelectLoadData"
	};

	/// <summary>
	/// スクリプタブルオブジェクトから取得するデータのパス
	/// </summary>
	private static string _UnitDefineDataFolderPath = "Assets/00_DataSource/EnemyDefines";

	/// <summary>
	/// スキルのパスを指定
	/// </summary>
	private static string _SkillPath = "Assets/AssetBundles/Skill/Prefabs/EnemySkills";

	/// <summary>
	/// スキル設定するフォルダのパスを指定
	/// </summary>
	private static string _SkillDefinePath = "Assets/Prefabs/Ingame/ScriptableObjects/Skills/Define";

	/// <summary>
	/// スキル設定を保存するフォルダのパスを指定
	/// </summary>
	private static string _SkillDefineSavePath = "Assets/00_DataSource/Skill/Define";

	/// <summary>
	/// スキルの基礎データのパスを指定
	/// </summary>
	private static string _SkillBasePath = "Assets/00_DataSource/Skill/Base";
	
	/// <summary>
	/// エネミーマスター
	/// </summary>
	private static string _EnemyMasterDataPath = "Assets/00_DataSource/DataPack";

	/// <summary>
	/// AI設定を保存するフォルダのパスを指定
	/// </summary>
	private static string _AIDataMasterPath = "Assets/00_DataSource/AI";

	/// <summary>
	/// モーション設定を保存するフォルダのパスを指定
	/// </summary>
	private static string _MotionFolderPath = "Assets/Animations/Enemy";

	/// <summary>
	/// モーションコントローラー保存設定
	/// </summary>
	private static string _MotionControllerFolderPath = "Assets/00_DataSource/MotionController";

	/// <summary>
	/// AIコントローラー保存設定
	/// </summary>
	private static string _AIControllerFolderPath = "Assets/08_UnitBuilder";

	/// <summary>
	/// エネミー用Prefabのパスを指定
	/// </summary>
	private static string _EnemyPrefabPath = "Assets/AssetBundles/Enemy/PrefabGroup";

	/// <summary>
	/// オーディオ用のパスを指定
	/// </summary>
	private static string _AudioPrefabPath = "Assets/AssetBundles/Audio";

	/// <summary>
	/// 敵キャラスクリプタブルオブジェクト保存フォルダパス
	/// </summary>
	private static string _QuestEnemyFolderPath = "Assets/Prefabs/Ingame/ScriptableObjects/Quests";

	/// <summary>
	/// エフェクト保存フォルダパス
	/// </summary>
	private static string _EnemyEffectFolderPath = "Assets/Models/Effects/Prefabs/ef_enemy_local";

	/// <summary>
	/// エフェクトモデル保存フォルダパス
	/// </summary>
	private static string _EffectFolderPath = "Assets/Models/Effects/Prefabs";

	/// <summary>
	/// エネミービルダー情報保管フォルダのパスを指定
	/// </summary>
	private static string _UnitBuilderFolderPath = "Assets/08_UnitBuilder";

	/// <summary>
	/// タイムライン情報保管フォルダパスを指定
	/// </summary>
	private static string _AnimFolderPath = "Assets/08_UnitBuilder/Anims";

	/// <summary>
	/// スクリプタブルオブジェクトに変換する元になるファイル群の親フォルダパス
	/// </summary>
	private static string _dataTemplateFolderPath = "Assets/09_DataLoader/Editor/Resources/Template";

	/// <summary>
	/// 基本クラステンプレート名
	/// </summary>
	private static string _dataTemplateName = "DataFormatTemplate.txt";

	/// <summary>
	/// データセットバッチテンプレート名
	/// </summary>
	private static string _generateData = "GenerateDataTemplate.txt";

	/// <summary>
	/// エディタ用データセットバッチテンプレート名
	/// </summary>
	private static string _generateEditorData = "GenerateEditorDataTemplate.txt";

	/// <summary>
	/// データコンテナー
	/// </summary>
	private static string _generateDataContainer = "DataContainerTemplate.txt";

	/// <summary>
	/// 変換されたクラス（スクリプトファイル）の出力先フォルダパス
	/// </summary>
	private static string _dataClassSetPath = "Assets/09_DataLoader/Classes";

	/// <summary>
	/// DataObjectフォルダ名
	/// </summary>
	private static string _dataObjectFolderName = "DataObject";

	/// <summary>
	/// 一時保存フォルダパス
	/// </summary>
	private static string _dataObjectFolderPath = "Assets/00_DataSource/DataObject/";

	/// <summary>
	/// 一時保存フォルダパス
	/// </summary>
	private static string _dataObjectResourcesSetPath = "Assets/00_DataSource/Resources/DataObject/";

	/// <summary>
	/// 変換されたスクリプタブルオブジェクトの出力先フォルダパス
	/// </summary>
	private static string _assetBundleDataPath = "Assets/AssetBundles/DataStack/";

	/// <summary>
	/// 変換されたスクリプタブルオブジェクトの出力先フォルダパス
	/// </summary>
	private static string _normalDataPath = "Assets/00_DataSource/DataObject/";

	/// <summary>
	/// 元となるエクセルファイルが存在するフォルダパス
	/// </summary>
	private static string _dataExcelSetPath = "Assets/00_DataSource/Excel";

	/// <summary>
	/// ゲームオブジェクトデータ保管フォルダ
	/// </summary>
	private static string _gameObjectDataFolder = "GameObjects";

	/// <summary>
	/// エクセル生成セルデフォルト数
	/// </summary>
	private static int _MakeExcelInitCell = 60;

	/// <summary>
	/// エクセル生成セルのシート名
	/// </summary>
	private static string _MakeExcelSheetName = "Data_Table";

	/// <summary>
	/// ヌルネームオブジェクトの名前
	/// </summary>
	private static string _NullNameGameObject = "(null)";

	//--------------------------------------------------------------------------------------

	/// <summary>
	/// アセットバンドル変換で呼ばれるパスまとめファイル
	/// </summary>
	/// <returns>アセットバンドルの名前リスト</returns>
	public static string[] SendAssetbundleDataList()
	{
		// Returns the same array each time rather than a copy, so a caller that writes into it
		// changes the list for every later caller.
		return _sendAssetbundleDataList;
	}
	
	/// <summary>
	/// リソース変換で呼ばれるパスまとめファイル
	/// </summary>
	/// <returns></returns>
	public static string[] SendResourceDataList()
	{
		// Same shared array on every call, as with the asset bundle list.
		return _sendResourceDataList;
	}

	/// <summary>
	/// 中途データセーブフォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string DataObjectFolderPath()
	{
		// The stored value already ends with "/", so no separator is added here.
		return _dataObjectFolderPath;
	}

	/// <summary>
	/// AIデータマスター群保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string AIDataMasterPath()
	{
		// Stored folder paths keep no trailing slash; each getter adds exactly one, so callers can
		// append a file name directly.
		return _AIDataMasterPath + "/";
	}

	/// <summary>
	/// EnemyMasterData保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string EnemyMasterDataPath()
	{
		return _EnemyMasterDataPath + "/";
	}

	/// <summary>
	/// Skillプレハブ格納フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string SkillPath()
	{
		return _SkillPath + "/";
	}

	/// <summary>
	/// スキル基礎データ保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string SkillBasePath()
	{
		return _SkillBasePath + "/";
	}

	/// <summary>
	/// スキルの個別保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string SkillDefineSavePath()
	{
		return _SkillDefineSavePath + "/";
	}

	/// <summary>
	/// スキルの初期読みこみフォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string SkillDefinePath()
	{
		return _SkillDefinePath + "/";
	}

	/// <summary>
	/// アニメーションファイル保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string MotionFolderPath()
	{
		return _MotionFolderPath + "/";
	}

	/// <summary>
	/// AIスクリプタブルオブジェクト保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string AIControllerFolderPath()
	{
		return _AIControllerFolderPath + "/";
	}
	
	/// <summary>
	/// モーションコントローラスクリプタブルオブジェクト保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string MotionControllerFolderPath()
	{
		return _MotionControllerFolderPath + "/";
	}

	/// <summary>
	/// エフェクトのプレハブ保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string EnemyEffectFolderPath()
	{
		return _EnemyEffectFolderPath + "/";
	}

	/// <summary>
	/// エフェクトのデータモデル保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string EffectFolderPath()
	{
		return _EffectFolderPath + "/";
	}

	/// <summary>
	/// Enemyプレハブ格納先ファイルパスを返す
	/// </summary>
	/// <returns></returns>
	public static string EnemyPrefabPath()
	{
		return _EnemyPrefabPath + "/";
	}

	/// <summary>
	/// オーディオファイルパスを返す
	/// </summary>
	/// <returns></returns>
	public static string AudioPrefabPath()
	{
		return _AudioPrefabPath + "/";
	}

	/// <summary>
	/// オーディオファイルのコンストを返す
	/// </summary>
	/// <returns></returns>
	public static string AudioPrefabPathName()
	{
		// Unlike AudioPrefabPath(), this returns the folder without the trailing slash.
		return _AudioPrefabPath;
	}

	/// <summary>
	/// 敵のスクリプタブルオブジェクト保存フォルダパス
	/// </summary>
	/// <returns></returns>
	public static string QuestEnemyFolderPath()
	{
		return _QuestEnemyFolderPath + "/";
	}


	/// <summary>
	/// 敵キャラ統合スクリプタブルオブジェクト元データフォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string UnitDefineDataFolderPath()
	{
		return _UnitDefineDataFolderPath + "/";
	}

	/// <summary>
	/// エネミービルダー情報保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string UnitBuilderFolderPath()
	{
		return _UnitBuilderFolderPath + "/";
	}

	/// <summary>
	/// アニメーションファイル保存フォルダパスを返す
	/// </summary>
	/// <returns></returns>
	public static string AnimFolderPath()
	{
		return _AnimFolderPath + "/";
	}

	/// <summary>
	/// ゲームオブジェクト情報保管フォルダパスを返す
	/// </summary>
	public static string GetGameObjectDataPath()
	{
		// A bare folder name, not rooted at "Assets", so callers must join it onto some base path
		// themselves.
		return _gameObjectDataFolder + "/";
	}
	
	/// <summary>
	/// 元となるファイルパスを返す
	/// </summary>
	/// <returns></returns>
	public static string GetDataTemplatePath()
	{
		// Built from the template folder plus the file name, e.g.
		// ".../Resources/Template/DataFormatTemplate.txt".
		return _dataTemplateFolderPath + "/" + _dataTemplateName;
	}
	
	/// <summary>
	/// データセットバッチファイルパスを返す
	/// </summary>
	/// <returns></returns>
	public static string GetGenerateDataTemplatePath()
	{
		return _dataTemplateFolderPath + "/" + _generateData;
	}
	
	/// <summary>
	/// データセットバッチファイルパスを返す
	/// </summary>
	/// <returns></returns>
	public static string GetGenerateDataContainerPath()
	{
		return _dataTemplateFolderPath + "/" + _generateDataContainer;
	}
	
	/// <summary>
	/// エディタ用データセットバッチファイルパスを返す
	/// </summary>
	/// <returns></returns>
	public static string GetGenerateEditorDataTemplatePath()
	{
		return _dataTemplateFolderPath + "/" + _generateEditorData;
	}
	
	/// <summary>
	/// 保存予定先のフォルダがなかったら作成
	/// </summary>
	public static string GetDataClassSetPath()
	{
		// The folder is created before the path is handed out, so a caller can write straight into
		// it.
		MakePath(_dataClassSetPath);
		return _dataClassSetPath + "/";
	}

	/// <summary>
	/// 保存予定先のフォルダがなかったら作成
	/// </summary>
	public static string GetEditorDataClassSetPath()
	{
		// Creating the "Editor" subfolder also creates the parent Classes folder if it is missing.
		MakePath(_dataClassSetPath + "/Editor");
		return _dataClassSetPath + "/Editor/";
	}
	
	/// <summary>
	/// 保存予定先のフォルダがなかったら作成
	/// </summary>
	public static string GetDataObjectesourcesSetPath()
	{
		// This value already ends with "/", so it is returned as stored.
		string savePath = _dataObjectResourcesSetPath;
		MakePath(savePath);
		return savePath;
	}
	
	/// <summary>
	/// 保存予定先のフォルダがなかったら作成
	/// </summary>
	public static string GetDataObjectSetPath()
	{
		string savePath = _dataObjectFolderPath;
		MakePath(savePath);
		return savePath;
	}
	
	/// <summary>
	/// 保存予定先のフォルダがなかったら作成
	/// </summary>
	public static string GetAssetBundleDataPath()
	{
		string savePath = _assetBundleDataPath;
		MakePath(savePath);
		return savePath;
	}
	
	/// <summary>
	/// 保存予定先のフォルダがなかったら作成
	/// </summary>
	public static string GetNormalDataPath()
	{
		string savePath = _normalDataPath;
		MakePath(savePath);
		return savePath;
	}
	
	/// <summary>
	/// 保存予定先のフォルダがなかったら作成
	/// </summary>
	/// <returns></returns>
	public static string GetDataExcelSetPath()
	{
		MakePath(_dataExcelSetPath);
		return _dataExcelSetPath + "/";
	}
	
	/// <summary>
	/// パスを生成
	/// </summary>
	/// <param name="_path"></param>
	private static void MakePath(string _path)
	{
		// CreateDirectory builds every missing parent folder and does nothing if the folder
		// already exists. A relative path resolves against the process working directory.
		System.IO.Directory.CreateDirectory(_path);
	}

	//--------------------------------------------------------------------------------

	public static string DataObjectFolderName
	{
		get
		{
			return _dataObjectFolderName;
		}
	}

	/// <summary>
	/// Static setter: a new value applies to every later use in the session, not just one instance.
	/// </summary>
	public static int MakeExcelInitCell
	{
		set
		{
			_MakeExcelInitCell = value;
		}
		get 
		{
			return _MakeExcelInitCell;
		}
	}

	public static string MakeExcelSheetName
	{
		set
		{
			_MakeExcelSheetName = value;
		}
		get
		{
			return _MakeExcelSheetName;
		}
	}

	/// <summary>
	/// Shared static name; changing it affects every caller that compares against it.
	/// </summary>
	public static string NullNameGameObject
	{
		set
		{
			_NullNameGameObject = value;
		}
		get
		{
			return _NullNameGameObject;
		}
	}
}
