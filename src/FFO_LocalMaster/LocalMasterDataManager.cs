namespace FFO_LocalMaster
{
	/// <summary>
	/// The master data look-ups under this namespace's name; they read the data that the global
	/// LocalMasterDataManager has loaded.
	/// </summary>
	public class LocalMasterDataManager
	{
		//クエスト<int>
		public static questsQuest GetQuest( int _questID )
		{
			return global::LocalMasterDataManager.GetQuest( _questID );
		}
	}
}
