/*
 * Scene component holding an inspector-serialized debug-box flag and a DataConverterMaster
 * reference, both exposed through plain get/set properties that do no checks.
 */
using UnityEngine;

/// <summary>
/// データ変換ツールクラスの枠
/// </summary>
public class DataConverter : MonoBehaviour
{
	/// <summary>
	/// デバックボックスの展開フラグ
	/// </summary>
	[SerializeField]
	private bool _IsDebugBoxInit;

	/// <summary>
	/// データコンバードマスター
	/// </summary>
	[SerializeField]
	private DataConverterMaster _Master;

	public bool IsDebugBoxInit
	{
		set
		{
			_IsDebugBoxInit = value;
		}
		get
		{
			return _IsDebugBoxInit;
		}
	}

	public DataConverterMaster Master
	{
		set
		{
			_Master = value;
		}
		get 
		{
			return _Master;
		}
	}
}
