// Stand-in for the game's server: the operator's content of the home screen, read from
// data/Server/home.json: the news (informations, with their bodies), the banners of each page and
// the login bonus rewards (the local master's login_bonuses holds only their ids).
using System.Collections.Generic;
using System.IO;
using FFOAPI;
using LitJson;

namespace GameServerStandIn
{
	public class HomeContent
	{
		public List<UtilityInformationDetailReturn.InformationDetail> informations = new List<UtilityInformationDetailReturn.InformationDetail>();
		public Dictionary<string, List<Banner>> banners = new Dictionary<string, List<Banner>>();
		public List<LoginBonuses> login_bonuses = new List<LoginBonuses>();

		/// <summary>Puts the file's content into the server's state; none when there is no file.</summary>
		public static void Read(string dataDir, ServerState state)
		{
			string path = Path.Combine(dataDir, "Server", "home.json");
			if (!File.Exists(path))
			{
				return;
			}
			HomeContent content = JsonMapper.ToObject<HomeContent>(File.ReadAllText(path));
			state.Informations.AddRange(content.informations);
			foreach (KeyValuePair<string, List<Banner>> page in content.banners)
			{
				state.Banners[page.Key] = page.Value;
			}
			state.Master.LoginBonuses.AddRange(content.login_bonuses);
		}
	}
}
