// Stand-in for the game's server: the environment check, the account takeover, and the user's own
// data (header, profile, name, room pass, gems, birth and payments, login bonus, news, banners).
using System;
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public partial class Api
	{
		[NoSession]
		public CheckEnvironmentReturn CheckEnvironmentVersion()
		{
			return new CheckEnvironmentReturn { environment_code = state.EnvironmentCode };
		}

		[NoSession]
		public TokenReturn GetNativeToken()
		{
			string token = Guid.NewGuid().ToString("N");
			state.Tokens.Add(token);
			return new TokenReturn { native_token = token };
		}

		/// <summary>A native session for the account of this UUID, against a token this server gave.</summary>
		[NoSession]
		public SessionReturn GetNativeSessionID()
		{
			if (!state.Tokens.Remove(args.Str("native_token")))
			{
				throw ApiError.Refused("unknown token");
			}
			string nativeSessionId = Guid.NewGuid().ToString("N");
			state.NativeSessions[nativeSessionId] = args.Str("uuid");
			return new SessionReturn { nativeSessionId = nativeSessionId, sharedSecurityKey = Guid.NewGuid().ToString("N") };
		}

		/// <summary>Whether the account named by the native session exists (it can be taken over).</summary>
		[NoSession]
		public CheckTakeoverReturn GetTakeOverCheck()
		{
			string uuid;
			if (!state.NativeSessions.TryGetValue(args.Str("native_session_id"), out uuid))
			{
				throw ApiError.Refused("unknown native session");
			}
			return new CheckTakeoverReturn { success_flg = state.UserByUuid(uuid) != null };
		}

		/// <summary>The day has changed since the last login bonus.</summary>
		public UserDateCheckReturn DateCheck()
		{
			return new UserDateCheckReturn { is_change_date = user.LoginBonusDate != state.Now().Date };
		}

		/// <summary>Today's login bonus, once a day: the next reward of the master's list, into the present box.</summary>
		public UserLoginBonusReturn LoginBonus()
		{
			var bonuses = new LoginBonuses[0];
			if (user.LoginBonusDate != state.Now().Date)
			{
				user.LoginBonusDate = state.Now().Date;
				user.LoginDays++;
				if (Master.LoginBonuses.Count > 0)
				{
					LoginBonuses bonus = Master.LoginBonuses[(user.LoginDays - 1) % Master.LoginBonuses.Count];
					user.Mails.Add(new UserState.StoredMail
					{
						category = "present",
						mail = new Mail { id = state.NextId(), title = "ログインボーナス", kind = bonus.reward.kind, item_id = bonus.reward.item_id, count = bonus.reward.count, created_at = state.UnixNow },
					});
					bonuses = new[] { new LoginBonuses { login_bonus_id = bonus.login_bonus_id, stamp_id = user.LoginDays, reward = bonus.reward } };
				}
			}
			return new UserLoginBonusReturn { header = Header(), login_bonuses = bonuses, achievement_notices = new AchievementNotice[0] };
		}

		public UserHeaderReturn GetHeader()
		{
			return new UserHeaderReturn { header = Header() };
		}

		public UserProfileReturn GetProfileUser()
		{
			return new UserProfileReturn { header = Header(), unit = user.Leader, room_id = user.room_id, user_code = user.user_code };
		}

		/// <summary>A name of 1 to 8 characters (the name entry's limit); otherwise the error is answered.</summary>
		public UserChangeNameReturn ChangeUserName()
		{
			string name = args.Str("name").Trim();
			if (name.Length == 0 || name.Length > 8)
			{
				return new UserChangeNameReturn { header = Header(), name_change_error = "名前は1～8文字で入力してください。" };
			}
			user.name = name;
			return new UserChangeNameReturn { header = Header() };
		}

		public UserRenewalRoomIdReturn ChangeRoomId()
		{
			user.room_id = state.NewRoomId();
			return new UserRenewalRoomIdReturn { room_id = user.room_id };
		}

		public UserGemsReturn GetGemsUser()
		{
			return new UserGemsReturn { paid_gem = user.paid_gem, free_gem = user.gem };
		}

		/// <summary>The birth year and month, once: "range" if it is no date of the past, "bridge" if another is set.</summary>
		public PaymentSetBirthReturn PaymentSetBirth()
		{
			int year = args.Int("year"), month = args.Int("month");
			DateTime now = state.Now();
			if (month < 1 || month > 12 || year < 1900 || year * 12 + month > now.Year * 12 + now.Month)
			{
				return new PaymentSetBirthReturn { error_type = "range" };
			}
			if (user.BirthYear != 0 && (user.BirthYear != year || user.BirthMonth != month))
			{
				return new PaymentSetBirthReturn { error_type = "bridge", birth = Birth() };
			}
			user.BirthYear = year;
			user.BirthMonth = month;
			return new PaymentSetBirthReturn { birth = Birth() };
		}

		/// <summary>Under 20 the monthly spending is limited.</summary>
		public PaymentInfoThisMonthReturn PaymentInfoThisMonth()
		{
			return new PaymentInfoThisMonthReturn { birth = Birth(), is_age_limited = MonthlyCap() < int.MaxValue, charge_this_month = ChargeThisMonth() };
		}

		string Birth()
		{
			return user.BirthYear == 0 ? string.Empty : user.BirthYear + "年" + user.BirthMonth + "月";
		}

		public AchivementNoticeSentReturn AchivementNoticeSent()
		{
			user.SentNotices.UnionWith(args.Ints("achievement_mission_ids"));
			return new AchivementNoticeSentReturn();
		}

		/// <summary>The operator's news open now, a page of them, read or not by this user.</summary>
		public UtilityInformationsReturn Informations()
		{
			int page = args.Int("page");
			var open = OpenInformations().ToList();
			var rows = Page(open, page).Select(i => new UtilityInformationsReturn.Information
			{
				info_id = i.info_id,
				info_title = i.info_title,
				category_id = i.category_id,
				category_name = i.category_name,
				start_at = i.start_at,
				close_at = i.close_at,
				is_read = user.ReadInformations.Contains(i.info_id),
			});
			return new UtilityInformationsReturn { page = page, per_page = PerPage, total_count = open.Count, informations = rows.ToArray() };
		}

		/// <summary>An open news item with its bodies; asked for, it is read by this user.</summary>
		public UtilityInformationDetailReturn InformationDetail()
		{
			var info = OpenInformations().FirstOrDefault(i => i.info_id == args.Int("info_id"));
			if (info == null)
			{
				throw ApiError.Refused("no such news");
			}
			user.ReadInformations.Add(info.info_id);
			return new UtilityInformationDetailReturn { information_detail = info };
		}

		System.Collections.Generic.IEnumerable<UtilityInformationDetailReturn.InformationDetail> OpenInformations()
		{
			return state.Informations.Where(i => i.start_at <= state.UnixNow && (i.close_at == 0 || state.UnixNow < i.close_at));
		}

		public InformationsReturn RequestBannerData()
		{
			System.Collections.Generic.List<Banner> banners;
			state.Banners.TryGetValue(args.Str("location"), out banners);
			return new InformationsReturn { banners = banners != null ? banners.ToArray() : new Banner[0] };
		}
	}
}
