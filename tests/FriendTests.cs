// Friends: a request another player sent is accepted on the friend screen.
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class FriendTests : ServerTest
{
	public FriendTests() : base(MasterData.Load(Resources.DataDirectory))
	{
	}

	[Fact]
	public void AFriendRequestIsAccepted()
	{
		UserState me = GotoMainMenu();
		// The request goes straight into the server state, as if the signed-in user "Tester" had
		// sent it to the new account; the friend list then shows it under Request.
		user.SentFriendRequests.Add(me.uid);
		Assert.Null(GameStart.Tap("MenuHome.OnTapFriendList", null));
		EngineLoop.RunUntilIdle();
		Assert.Contains("Request/Content/FriendScrollItem(Clone)/UserName: Tester", GameStart.Screen());

		Assert.Null(GameStart.Tap("FriendScrollItem.OnTapButton", null));
		EngineLoop.RunUntilIdle();
		Assert.Null(GameStart.Tap("FriendConfirmationPopup.OnTapGenericDialogYesButton", null));
		EngineLoop.RunUntilIdle();
		// Accepting links the two accounts both ways and removes the request that was pending.
		Assert.Contains(user.uid, me.Friends);
		Assert.Contains(me.uid, user.Friends);
		Assert.DoesNotContain(me.uid, user.SentFriendRequests);
	}
}
