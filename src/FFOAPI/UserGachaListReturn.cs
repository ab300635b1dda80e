/*
 * Carries a hashed_id string and a single Gacha object, tutorial_gacha, with no sid. ToString
 * prints both after a header line.
 */
namespace FFOAPI
{
	///<summary>
	///ガチャのリスト UserGachaListReturn
	///</summary>
	public class UserGachaListReturn
	{
		public UserGachaListReturn() {}
	    public string hashed_id { get; set; }
	    public Gacha tutorial_gacha { get; set; }

		public override string ToString()
		{
			string toString = "UserGachaListReturn:\r\n";
			toString += "hashed_id:" + hashed_id + "\r\n";
			toString += "tutorial_gacha:" + tutorial_gacha + "\r\n";
			return toString;
		}
	}
}
