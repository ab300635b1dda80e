using UnityEngine;

/// <summary>
/// データ変換ツールクラスの枠
/// </summary>
public class DataLoader : MonoBehaviour
{

}
