using System.Linq;
using drama;
using UnityEngine;
using Xunit;

public class DramaTests : GameTest
{
	/// <summary>Boots, with the global fade and input switch the drama uses if the boot has none yet.</summary>
	static void Boot()
	{
		GameStart.Boot();
		if (Object.FindObjectOfType<GlobalFade>() == null)
		{
			new GameObject("GlobalFade").AddComponent<GlobalFade>();
		}
		if (Object.FindObjectOfType<EventSystemUtil>() == null)
		{
			new GameObject("EventSystemUtil").AddComponent<EventSystemUtil>();
		}
		EngineLoop.Errors.Clear();
	}

	/// <summary>A tap on the talk screen as the start makes it: press and release, each followed by its frames.</summary>
	static void TapTalk()
	{
		GameStart.Tap("TalkView.EventTalkScreenDown", null);
		GameStart.SettleTap();
		GameStart.Tap("TalkView.EventTalkScreenUp", null);
		GameStart.SettleTap();
	}

	static string[] Lines()
	{
		return GameStart.Screen().Split('\n').Where(l => l.StartsWith("DramaSystem") && l.Contains(": ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
	}

	[Fact]
	public void TagsSplitFromTheTextAndNestInTheirStacks()
	{
		// The values read alike where numbers are written with a decimal comma.
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			TagsSplitFromTheText();
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	static void TagsSplitFromTheText()
	{
		var text = new TagText("Go <size=40>now<color=#FF8000>!</color></size><wait=0.5> <b>Run</b>");
		Assert.Equal("Go now! Run", text.PlainText);
		Assert.Equal(new[] { TagKinds.Size, TagKinds.Color, TagKinds.Color, TagKinds.Size, TagKinds.Wait, TagKinds.NONE, TagKinds.NONE },
			text.TagInfos.Select(t => t.TagKind));
		Assert.Equal(new[] { 3, 6, 7, 7, 7, 8, 11 }, text.TagInfos.Select(t => t.StartPositionInPlain));
		// Size and colour stay in the text for the Text to draw; the sender's own tags do not.
		Assert.Equal(new[] { true, true, true, true, false, false, false }, text.TagInfos.Select(t => t.IsRichTag));

		// The innermost open tag wins; its end tag gives back the outer one.
		var tags = new TagManager();
		foreach (TagText.TagInfo info in new TagText("<size=30><i><size=40><shake><jump><interval=0.1><wait=0.5>").TagInfos)
		{
			tags.SetTagData(info);
		}
		TextCompData comp = tags.CreateTextCompData();
		Assert.Equal(40, comp.size);
		Assert.Equal(FontStyle.Italic, comp.style);
		Assert.Equal(SpeakParam.eTextAnime.JUMP, tags.SendType.Peek());
		Assert.Equal(0.1f, tags.Interval.Peek());
		Assert.Equal(0.5f, tags.Wait.Peek());
		foreach (TagText.TagInfo info in new TagText("</jump></size>").TagInfos)
		{
			tags.SetTagData(info);
		}
		Assert.Equal(30, tags.CreateTextCompData().size);
		Assert.Equal(SpeakParam.eTextAnime.SHAKE, tags.SendType.Peek());
		// A speed tag is an interval by another name.
		tags.SetTagData(new TagText("<speed=0.2>").TagInfos.Single());
		Assert.Equal(0.2f, tags.Interval.Peek());

		// A speech line's settings: colour, letter motion and interval.
		var order = new DramaScript.Order { ID = 100, Parameter1 = "Mira", Parameter2 = "2", Parameter3 = "right", Parameter4 = "center", Parameter5 = "1", Parameter6 = "Hi", Parameter7 = "color=#FF8000, anime=curtain, interval=0.05" };
		var speak = new SpeakParam(ref order);
		Assert.Equal(SpeakParam.ePosition.RIGHT, speak.Position);
		Assert.Equal(SpeakParam.eTextAlign.CENTER, speak.TextAlign);
		Assert.Equal((Color)new Color32(255, 128, 0, 255), speak.TextColor);
		Assert.Equal(SpeakParam.eTextAnime.CURTAIN, speak.TextSendAnime);
		Assert.Equal(0.05f, speak.TextSendInterval);
	}

	[Fact]
	public void TheQuestProloguePlaysInOrderTakesTheChosenBranchAndCallsBack()
	{
		Boot();
		bool ended = false;
		DramaSystem.LoadAndExecuteDrama("Drama_101_pro", () => ended = true);
		EngineLoop.RunUntilIdle();
		Assert.Equal(new[] { "Mira", "Ares, the village chief sent word. Goblins are on the plain again." }, Lines());

		// Each tap brings the next line below the last: Ares, his stamp, the narration, the choice.
		for (int i = 0; i < 4; i++)
		{
			TapTalk();
		}
		Assert.Equal(new[] { "Mira", "Ares, the village chief sent word. Goblins are on the plain again.",
			"Ares", "Again? We drove them off only last week.", "Ares",
			"Crystal", "The wind carries the sound of drums from the east.",
			"Set out at once", "Gather supplies first" }, Lines());

		// The second answer plays its own line only.
		GameStart.Tap("SelectNode.OnTapAnswer", "1");
		EngineLoop.RunUntilIdle();
		Assert.Contains("Good idea. Take a potion, just in case.", Lines());
		Assert.DoesNotContain("Then let's go. <color=#FF8000>Stay close</color> to me.", Lines());

		TapTalk();
		Assert.Equal("There they are!", Lines().Last());
		TapTalk();
		Assert.Equal(new[] { "And so the two ran out across the plain." }, Lines());
		Assert.False(ended);

		GameStart.Tap("StoryView.EventStoryScreenUp", null);
		EngineLoop.RunUntilIdle();
		Assert.True(ended);
		Assert.Null(Object.FindObjectOfType<DramaCtrl>());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void NoDramaCallsBackAtOnceAutoModeReadsOnAndSkipEndsTheDrama()
	{
		Boot();
		bool ended = false;
		// A quest without a drama names "0".
		DramaSystem.LoadAndExecuteDrama("0", () => ended = true);
		Assert.True(ended);

		ended = false;
		DramaSystem.LoadAndExecuteDrama("Drama_tutorial_1B", () => ended = true);
		EngineLoop.RunUntilIdle();

		// Auto turns the pages by itself to the end of the script.
		GameStart.Tap("TalkView.EventChangeAutoButton", "false");
		EngineLoop.RunUntilIdle();
		Assert.True(ended);

		ended = false;
		DramaSystem.LoadAndExecuteDrama("Drama_tutorial_2A", () => ended = true);
		EngineLoop.RunUntilIdle();
		Assert.Equal(2, Lines().Length);
		GameStart.Tap("TalkView.EventOnSkipButton", null);
		EngineLoop.RunUntilIdle();
		Assert.True(ended);
		Assert.Null(Object.FindObjectOfType<DramaCtrl>());
	}
}
