// Stand-in for the game's server: the account a new player's tutorial makes. The tutorial first
// pre-creates the account of the device's UUID (it logs in with it to play the tutorial's quests and
// lessons), saves each step it reaches, and names the account at its name entry, which makes it a
// player's account (until then it is no one's partner). A pre-created account starts as a login's
// new account does, with only its first unit in the party (the tutorial's party lesson adds the next
// one), and with the souls and mana of the tutorial's power-up lesson.
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public partial class Api
	{
		public const int TutorialSouls = 10;
		public const int TutorialMana = 1000;

		/// <summary>Pre-creates the account of a UUID; again for the same UUID, it is the same account.</summary>
		[NoSession]
		public UserPrecreateReturn UserPrecreate()
		{
			string uuid = args.Str("uuid");
			if (uuid.Length == 0)
			{
				throw ApiError.Refused("no account");
			}
			UserState account = state.UserByUuid(uuid);
			if (account == null)
			{
				account = NewAccount(uuid);
				account.precreated = true;
				var api = new Api(state, account, args);
				account.Parties[0] = new[] { account.Parties[0][0], 0, 0 };
				account.mana = TutorialMana;
				if (Master.Local != null && Master.Local.SoulsLM != null)
				{
					foreach (var soul in Master.Local.SoulsLM.Items)
					{
						api.Grant("SOUL", soul.id, TutorialSouls);
					}
				}
			}
			return new UserPrecreateReturn { hashed_id = account.hashed_id };
		}

		/// <summary>Saves the tutorial step the account has reached.</summary>
		[NoSession]
		public UserTutorialReturn UserTutorial()
		{
			UserState account = ByHashedId();
			account.tutorial = args.Int("state");
			return new UserTutorialReturn { hashed_id = account.hashed_id };
		}

		/// <summary>Names the pre-created account (1 to 8 characters), which makes it a player's account.</summary>
		[NoSession]
		public CreateReturn UserCreate()
		{
			UserState account = ByHashedId();
			if (!account.precreated)
			{
				throw ApiError.Refused("the account is already made");
			}
			string name = args.Str("name").Trim();
			if (name.Length == 0 || name.Length > 8)
			{
				return new CreateReturn { success_flg = false, name_change_error = "名前は1～8文字で入力してください。" };
			}
			account.name = name;
			account.precreated = false;
			return new CreateReturn { success_flg = true };
		}

		UserState ByHashedId()
		{
			string hashedId = args.Str("hashed_id");
			UserState account = state.Users.FirstOrDefault(u => u.hashed_id == hashedId);
			if (account == null)
			{
				throw ApiError.Refused("no account " + hashedId);
			}
			return account;
		}
	}
}
