/// <summary>
/// 敵パーツの状態クラスの基底.
/// </summary>
public class EnemyPartsStateBase
{
}
