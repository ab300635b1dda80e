using UnityEngine;
using AIController;

/// <summary>
/// データ変換ツールクラスの枠
/// </summary>
public class DataLoader : MonoBehaviour
{

}
