using UnityEngine;
using System;
using System.Collections.Generic;

public class DataConverterMaster : ScriptableObject 
{
	/// <summary>
	/// マスターのURL
	/// </summary>
	[SerializeField]
	private string _AccessMasterURL;

	/// <summary>
	/// ソースファイル名
	/// </summary>
	[SerializeField]
	private string _sourceFileName;
	
	/// <summary>
	/// 書き出しファイル名
	/// </summary>
	[SerializeField]
	private string _copyFileName;

	/// <summary>
	/// データテーブル用リスト
	/// </summary>
	[SerializeField]
	private List<DataTableListClass> _DataTableList;

	/// <summary>
	/// データテーブル用リスト
	/// </summary>
	[SerializeField]
	private List<DataEnemyListClass> _DataEnemyList;

	/// <summary>
	/// 全テーブルを有効にするかどうか
	/// </summary>
	[SerializeField]
	private bool _AllActive;

	/// <summary>
	/// 上記データ群、敵データを書きこむかどうかのブロックフラグ
	/// </summary>
	[SerializeField]
	private static bool _PlugBlock = false;

	/// <summary>
	/// データテーブル用クラス
	/// </summary>
	[Serializable]
	public class DataTableListClass
	{
		/// <summary>
		/// セル番号
		/// </summary>
		public string index;

		/// <summary>
		/// データテーブルを有効にするかどうか
		/// </summary>
		public bool tableOn;
	}

	/// <summary>
	/// データテーブル用クラス
	/// </summary>
	[Serializable]
	public class DataEnemyListClass
	{
		/// <summary>
		/// ユニット名
		/// </summary>
		public string UnitName;

		/// <summary>
		/// アセットバンドル名（拡張子はつけなくてよい、なぜなら스プレットシートから参照ているから）
		/// </summary>
		public string SetAI;

		/// <summary>
		/// アセットバンドル名（拡張子はつけなくてよい、なぜなら스プレットシートから参照ているから）
		/// </summary>
		public string SetAnimator;

		/// <summary>
		/// アセットバンドル名（拡張子はつけなくてよい、なぜなら스プレットシートから参照ているから）
		/// </summary>
		public string SetDataPack;

		/// <summary>
		/// データテーブルを有効にするかどうか
		/// </summary>
		public bool tableOn;
	}

	/// <summary>
	/// Plain wrapper over the serialized field; an empty value is stored as given.
	/// </summary>
	public string AccessMasterURL
	{
		set
		{
			_AccessMasterURL = value;
		}
		get
		{
			return _AccessMasterURL;
		}
	}

	public string sourceFileName
	{
		set
		{
			_sourceFileName = value;
		}
		get
		{
			return _sourceFileName;
		}
	}

	public string copyFileName
	{
		set
		{
			_copyFileName = value;
		}
		get
		{
			return _copyFileName;
		}
	}

	/// <summary>
	/// Assigns the list reference itself, so the caller and the asset share one list afterward.
	/// </summary>
	public List<DataTableListClass> DataTableList
	{
		set
		{
			_DataTableList = value;
		}
		get 
		{
			return _DataTableList;
		}
	}

	/// <summary>
	/// Each entry's tableOn is stored per unit, separate from the AllActive flag.
	/// </summary>
	public List<DataEnemyListClass> DataEnemyList
	{
		set
		{
			_DataEnemyList = value;
		}
		get
		{
			return _DataEnemyList;
		}
	}

	/// <summary>
	/// Stored only; this class does not apply it to the individual tableOn flags.
	/// </summary>
	public bool AllActive
	{
		set
		{
			_AllActive = value;
		}
		get 
		{
			return _AllActive;
		}
	}

	/// <summary>
	/// 上記データ群、敵データを書きこむかどうかのブロックフラグ
	/// </summary>
	public static bool PlugBlock
	{
		// Static, so the value is shared by every master asset and every caller.
		set
		{
			_PlugBlock = value;
		}
		get
		{
			return _PlugBlock;
		}
	}
};
