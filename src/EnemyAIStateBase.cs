/// <summary>
/// 敵AIの状態クラスの基底.どの敵の状態かを持つ.
/// </summary>
public class EnemyAIStateBase
{
	public EnemyState EneState;
}
