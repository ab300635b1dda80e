using UnityEngine;
using Xunit;

public class PopUpTests : GameTest
{
	[Fact]
	public void PopupsStackAndTheBackKeyClosesOnlyTheTopOne()
	{
		GameStart.Boot();
		var room = new GameObject("RoomDialog").AddComponent<MenuCoopRoomDialog>();
		var quest = new GameObject("QuestPopup").AddComponent<GoToQuestConfirmationPopup>();
		string answer = null;

		// A yes/no dialog, then a close dialog above it.
		room.Show("Leave the room?", () => answer = "yes", () => answer = "no");
		quest.Show();
		EngineLoop.RunFrames(10);
		Assert.Equal(2, PopUpBase.ShowPopupCount);

		// The back key closes the top popup only.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.RunFrames(10);
		Assert.Equal(new PopUpBase[] { room }, PopUpBase.ShowPopupList);
		Assert.Null(answer);

		// Then it reaches the yes/no dialog, where it means "no".
		Input.PressKey(KeyCode.Escape);
		EngineLoop.RunFrames(10);
		Assert.Equal(0, PopUpBase.ShowPopupCount);
		Assert.Equal("no", answer);
	}
}
