using System.Linq;

/// <summary>
/// チュートリアル中のユニットメニューのデータ（サーバーに聞かず決まったもの）
/// </summary>
public partial class TutorialSequence
{
	/// <summary> 強化のステップで使う魂の数（種類ごと） </summary>
	private const int TutorialSoulCount = 10;

	/// <summary>
	/// 所持ユニット：最初のパーティのユニット
	/// </summary>
	public static FFOAPI.Unit[] GetUnitList()
	{
		return GetParty( false )[ 0 ].units;
	}

	/// <summary>
	/// 所持している魂：どの魂も同じ数
	/// </summary>
	public static FFOAPI.SoulListReturn GetSouls()
	{
		return new FFOAPI.SoulListReturn
		{
			souls = LocalMasterDataManager.GetSouls().Select( _s => new FFOAPI.Soul { soul_id = _s.id, count = TutorialSoulCount } ).ToArray(),
		};
	}
}
