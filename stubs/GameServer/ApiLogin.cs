// Stand-in for the game's server: login. The account of a UUID is made on its first login and gets
// the starting units of the master data: the first unit of each job (up to a party), each with its
// default weapon, in the first party.
using System.Linq;
using FFOAPI;
using FFO_LocalMaster;

namespace GameServerStandIn
{
	public partial class Api
	{
		public const int UnitCapacity = 100;
		public const int EquipmentCapacity = 100;
		public const int FriendCapacity = 30;

		[NoSession]
		public LoginReturn Login()
		{
			string uuid = args.Str("uuid");
			if (uuid.Length == 0)
			{
				throw ApiError.Refused("no account");
			}
			UserState account = state.UserByUuid(uuid) ?? NewAccount(uuid);
			account.LastLogin = state.UnixNow;
			var api = new Api(state, account, args);
			return new LoginReturn
			{
				sid = state.NewSession(account),
				uid = account.uid,
				header = api.Header(),
				gem = account.gem + account.paid_gem,
				open_areas = new Openareas
				{
					normals = account.OpenAreas.OrderBy(id => id).ToArray(),
					events = Master.Areas.Where(a => a.is_event).Select(a => a.area_id).ToArray(),
				},
				capacities = api.Capacities(),
				enhances = new Enhance[0],
				room_id = account.room_id,
			};
		}

		UserState NewAccount(string uuid)
		{
			UserState account = state.CreateUser(uuid, string.Empty);
			if (Master.Local == null || Master.Local.UnitsLM == null)
			{
				return account;
			}
			var api = new Api(state, account, args);
			unitsUnit[] starting = Master.Local.UnitsLM.Items.GroupBy(u => u.job_id)
				.Select(g => g.OrderBy(u => u.id).First())
				.Take(account.Parties[0].Length)
				.ToArray();
			for (int i = 0; i < starting.Length; i++)
			{
				Unit unit = api.NewUnit(starting[i].id);
				if (Master.Local.WeaponsLM != null && Master.Local.WeaponsLM.Items.Any(w => w.id == starting[i].default_weapon_id))
				{
					api.Grant("WEAPON", starting[i].default_weapon_id, 1);
					unit.weapon = account.Weapons.Last();
					unit.weapon.user_unit_id = unit.user_unit_id;
				}
				account.Parties[0][i] = unit.user_unit_id;
			}
			return account;
		}
	}
}
