/*
 * Scene component with the same two serialized fields as DataConverter, a debug-box expansion flag
 * and a DataConverterMaster, exposed through unchecked get/set properties.
 */
using UnityEngine;

/// <summary>
/// データ変換ツールクラスの枠
/// </summary>
public class DataLoadTool : MonoBehaviour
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
