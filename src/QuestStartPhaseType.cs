/// <summary>
/// クエスト進行APIの段階 (sent with HttpLitJsonRequest.QuestStart for a quest started from a room)
/// </summary>
public enum QuestStartPhaseType
{
	PhaseStart,	// 出発
}
