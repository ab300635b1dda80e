/// <summary>
/// 協力ルームのプレイヤー情報：プレイヤーのカスタムプロパティ（LitJson + GZip）で他のメンバーに送る
/// </summary>
public class CoopRoomPlayerInfo
{
	public FFOAPI.Party Party;
	public string PlayerName;
	public int PlayerRank;
	public bool InitialRoomMaster;	// 部屋を作った人
}
