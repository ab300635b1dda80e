/// <summary>
/// 敵パーツの状態(パーツごとにインスペクターで設定).
/// </summary>
[System.Serializable]
public class EnemyPartsState : EnemyPartsStateBase
{
}
