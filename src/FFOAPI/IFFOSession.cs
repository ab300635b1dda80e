namespace FFOAPI
{
	/// <summary>
	/// セッション付きの応答 (every answer carries the session id and the master-data hashes).
	/// HttpLitJsonRequest keeps the sid of each answer and sends it with the next request.
	/// </summary>
	public interface IFFOSession
	{
		string sid { get; set; }
		HashJsonHash hash_json_hash { get; set; }
	}
}
