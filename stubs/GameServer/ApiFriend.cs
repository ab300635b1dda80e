// Stand-in for the game's server: friends and co-op requests to them. A request waits until the
// other user consents (both become friends, while both have room under their friend capacity) or
// cancels it; either side may drop a friend. A co-op request goes to every friend and names the
// room of the quest created last.
using System.Linq;
using FFOAPI;

namespace GameServerStandIn
{
	public partial class Api
	{
		UserState OtherUser()
		{
			UserState other = state.UserById(args.Int("uid"));
			if (other == null || other == user)
			{
				throw ApiError.Refused("no user " + args.Int("uid"));
			}
			return other;
		}

		/// <summary>Friends, requests received and requests sent.</summary>
		Friend[][] FriendLists()
		{
			var others = state.Users.Where(u => u != user).ToList();
			return new[]
			{
				others.Where(u => user.Friends.Contains(u.uid)).Select(FriendOf).ToArray(),
				others.Where(u => u.SentFriendRequests.Contains(user.uid)).Select(FriendOf).ToArray(),
				others.Where(u => user.SentFriendRequests.Contains(u.uid)).Select(FriendOf).ToArray(),
			};
		}

		bool IsFriendFull(UserState someone)
		{
			return someone.Friends.Count >= new Api(state, someone, args).Capacity(FacilityType.FRIENDMAX, FriendCapacity);
		}

		/// <summary>Others whose user code is the word or whose name holds it.</summary>
		public FriendSearchReturn FriendSearch()
		{
			string word = args.Str("word").Trim();
			return new FriendSearchReturn
			{
				result = state.Users.Where(u => u != user && word.Length > 0 && (u.user_code == word || (u.name ?? "").Contains(word)))
					.Take(RentalCount).Select(FriendOf).ToArray(),
			};
		}

		/// <summary>error_type "exist": already friends or asked; "capacity": either side's friends are full.</summary>
		public FriendRequestReturn FriendRequest()
		{
			UserState other = OtherUser();
			string error = null;
			if (user.Friends.Contains(other.uid) || user.SentFriendRequests.Contains(other.uid) || other.SentFriendRequests.Contains(user.uid))
			{
				error = "exist";
			}
			else if (IsFriendFull(user) || IsFriendFull(other))
			{
				error = "capacity";
			}
			else
			{
				user.SentFriendRequests.Add(other.uid);
			}
			Friend[][] lists = FriendLists();
			return new FriendRequestReturn { error_type = error, friends = new FriendRequestReturn.Friends { consents = lists[0], requests = lists[1], sent_requests = lists[2] } };
		}

		public FriendRequestCancelReturn FriendRequestCancel()
		{
			user.SentFriendRequests.Remove(OtherUser().uid);
			Friend[][] lists = FriendLists();
			return new FriendRequestCancelReturn { header = Header(), friends = new FriendRequestCancelReturn.Friends { consents = lists[0], requests = lists[1], sent_requests = lists[2] } };
		}

		/// <summary>error_type "none": no such request; "capacity": either side's friends are full.</summary>
		public FriendConsentReturn FriendConsent()
		{
			UserState other = OtherUser();
			string error = null;
			if (!other.SentFriendRequests.Contains(user.uid))
			{
				error = "none";
			}
			else if (IsFriendFull(user) || IsFriendFull(other))
			{
				error = "capacity";
			}
			else
			{
				other.SentFriendRequests.Remove(user.uid);
				user.SentFriendRequests.Remove(other.uid);
				user.Friends.Add(other.uid);
				other.Friends.Add(user.uid);
			}
			Friend[][] lists = FriendLists();
			return new FriendConsentReturn { header = Header(), result = error == null, error_type = error, friends = new FriendConsentReturn.Friends { consents = lists[0], requests = lists[1], sent_requests = lists[2] } };
		}

		/// <summary>Turns down a request received.</summary>
		public FriendCancelReturn FriendCancel()
		{
			UserState other = OtherUser();
			string error = other.SentFriendRequests.Remove(user.uid) ? null : "none";
			Friend[][] lists = FriendLists();
			return new FriendCancelReturn { header = Header(), error_type = error, friends = new FriendCancelReturn.Friends { consents = lists[0], requests = lists[1], sent_requests = lists[2] } };
		}

		public FriendDropReturn FriendDrop()
		{
			UserState other = OtherUser();
			user.Friends.Remove(other.uid);
			other.Friends.Remove(user.uid);
			Friend[][] lists = FriendLists();
			return new FriendDropReturn { friends = new FriendDropReturn.Friends { consents = lists[0], requests = lists[1], sent_requests = lists[2] } };
		}

		/// <summary>A co-op request of this type to every friend, to the room of the quest created last.</summary>
		public CoopRequestReturn QuestCoopRequest()
		{
			if (user.CurrentRoomKey == null)
			{
				throw ApiError.Refused("no room");
			}
			foreach (int friend in user.Friends)
			{
				user.SentCoopRequests[friend] = new UserState.CoopRequest { type = args.Int("type"), room_key = user.CurrentRoomKey, send_ts = state.UnixNow };
			}
			return new CoopRequestReturn { is_success = user.Friends.Count > 0 };
		}
	}
}
