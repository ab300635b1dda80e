using UnityEngine;
using Xunit;

public class PopUpTests : GameTest
{
	[Fact]
	public void PopupsStackStopTimeAndTheBackKeyClosesOnlyTheTopOne()
	{
		GameStart.Boot();
		var room = new GameObject("RoomDialog").AddComponent<MenuCoopRoomDialog>();
		var quest = new GameObject("QuestPopup").AddComponent<GoToQuestConfirmationPopup>();
		string answer = null;

		// A yes/no dialog that stops time, then a close dialog above it.
		room.Show("Leave the room?", () => answer = "yes", () => answer = "no");
		quest.Show();
		EngineLoop.RunFrames(10);
		Assert.Equal(2, PopUpBase.ShowPopupCount);
		Assert.Equal(float.Epsilon, Time.timeScale);

		// The back key closes the top popup only.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.RunFrames(10);
		Assert.Equal(new PopUpBase[] { room }, PopUpBase.ShowPopupList);
		Assert.Null(answer);
		Assert.Equal(float.Epsilon, Time.timeScale);

		// Then it reaches the yes/no dialog, where it means "no"; time runs again.
		Input.PressKey(KeyCode.Escape);
		EngineLoop.RunFrames(10);
		Assert.Equal(0, PopUpBase.ShowPopupCount);
		Assert.Equal("no", answer);
		Assert.Equal(1f, Time.timeScale);
	}
}
