using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// 装備している服情報
/// </summary>
public class EquipInformation : MonoBehaviour
{
    /// <summary>
    /// Component holding integer type and id for a worn item; nothing here checks their ranges.
    /// </summary>
    [SerializeField]
    public Image  img;

    [SerializeField]
    private int _EquipType;
    [SerializeField]
    private int _EquipID;

	public int EquipType
	{
		get { return _EquipType;}
		set{_EquipType = value;}
	}
	public int EquipID
	{
		get { return _EquipID;}
		set{_EquipID = value;}
	}
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="id">ID数値</param>
    /// <param name="type">種類数値</param>
    public void EquipInitialize(int type,int id )
    {
        _EquipID = id;
        _EquipType = type;
    }
}
