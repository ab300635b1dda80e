/*
 * Singleton holding the co-op departure phase and the error recovery mode. Both change only
 * through their setters, which accept any value without checking order, and only phase changes are
 * logged as old -> new.
 */
using UnityEngine;

/// <summary>
/// 通信の段階：協力プレイの出発の進み（ConnectPhase）と、通信エラーから戻る先（ErrorRecoverMode）
/// </summary>
public class PhaseController : SingletonMonoBehaviourFast<PhaseController>
{
	public enum ConnectPhase
	{
		NONE,
		PUSH_START,				// ホストが出発を押した
		GotoQuestOrderRPC,		// 出発の指示を受けた
		ACCEPT_JSON,			// クエスト開始の応答を受けた
	}

	public enum ErrorRecoverMode
	{
		NONE,
		RETRY_MENU,				// メニューで再送
		RETRY_INGAME,			// インゲームで再送
	}

	public ConnectPhase State { get; private set; }
	public ErrorRecoverMode ErrorRecoverState { get; private set; }

	public void ChangeState( ConnectPhase _phase )
	{
		NORVIRIX.Dbg.Log( "ConnectPhase: " + State + " -> " + _phase );
		State = _phase;
	}

	public void ChangeErrorRecoverState( ErrorRecoverMode _mode )
	{
		ErrorRecoverState = _mode;
	}
}
