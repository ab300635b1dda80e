/*
 * Combines sid, hash_json_hash, a Header, a LoginBonuses array and an AchievementNotice array.
 * ToString prints the scalar fields first and then expands each array as a label followed by
 * tab-indented lines numbered from zero. A null array prints the word null instead, and the dump
 * ends right after the last array.
 */
namespace FFOAPI
{
	///<summary>
	///ログインボーナス姫プレ一覧取得 UserLoginBonusReturn
	///</summary>
	public class UserLoginBonusReturn : IFFOSession
	{
		public UserLoginBonusReturn() {}
	    public string sid { get; set; }
	    public HashJsonHash hash_json_hash { get; set; }
	    public Header header { get; set; }
	    public LoginBonuses[] login_bonuses { get; set; }
	    public AchievementNotice[] achievement_notices { get; set; }

		public override string ToString()
		{
			string toString = "UserLoginBonusReturn:\r\n";
			toString += "sid:" + sid + "\r\n";
			toString += "hash_json_hash:" + hash_json_hash + "\r\n";
			toString += "header:" + header + "\r\n";
			toString += "login_bonuses: + " + (login_bonuses==null ? "null" : "\r\n");
			if( login_bonuses!=null){
				for( int i=0 ; i<login_bonuses.Length ; i++){
					toString += "\t" + i + ": " + login_bonuses[i] + "\r\n";
				}
			}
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
