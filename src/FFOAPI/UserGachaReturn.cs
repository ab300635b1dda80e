/*
 * Carries hashed_id rather than a sid, along with an acquired Unit array, a GachaConsumes object
 * and an AchievementNotice array. ToString prints hashed_id, then acquisitions one indexed line
 * per unit, then consumes, then the notices the same way. Nothing is printed after the last array.
 */
namespace FFOAPI
{
	///<summary>
	///ガチャを引く UserGachaReturn
	///</summary>
	public class UserGachaReturn
	{
		public UserGachaReturn() {}
	    public string hashed_id { get; set; }
	    public Unit[] acquisitions { get; set; }
	    public GachaConsumes consumes { get; set; }
	    public AchievementNotice[] achievement_notices { get; set; }

		public override string ToString()
		{
			string toString = "UserGachaReturn:\r\n";
			toString += "hashed_id:" + hashed_id + "\r\n";
			toString += "acquisitions: + " + (acquisitions==null ? "null" : "\r\n");
			if( acquisitions!=null){
				for( int i=0 ; i<acquisitions.Length ; i++){
					toString += "\t" + i + ": " + acquisitions[i] + "\r\n";
				}
			}
			toString += "consumes:" + consumes + "\r\n";
			toString += "achievement_notices: + " + (achievement_notices==null ? "null" : "\r\n");
			if( achievement_notices!=null){
				for( int i=0 ; i<achievement_notices.Length ; i++){
					toString += "\t" + i + ": " + achievement_notices[i] + "\r\n";
				}
			}
			return toString;
		}
	}
}
