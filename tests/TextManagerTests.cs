/*
 * Checks that labels give their text and that each insert fills its own placeholder: the numbered
 * values fill [0] and [1], the user names fill [A] and [B], and the continue count fills [COUNT].
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TextManagerTests : GameTest
{
	[Fact]
	public void LabelsGiveTheirTextAndTheInsertsFillTheirPlaces()
	{
		GameStart.Boot();
		// The lookup runs before the list is replaced, so the later lookups read the two entries
		// set below.
		TextManager.GetOutGameTextByLabel("any");
		MenuTextLoader.Instance.MenuTextDefineList = new List<MenuTextDefine.Data>
		{
			new MenuTextDefine.Data { Key = "txt_w_Required", Value = "Level [0] needs rank [1]." },
			new MenuTextDefine.Data { Key = "txt_w_Continue", Value = "[A] revives [B] with [0] of [1] gems ([COUNT] left)." },
		};

		// 3 fills [0] and 12 fills [1].
		Assert.Equal("Level 3 needs rank 12.", TextManager.InsertValueOutLabel("txt_w_Required", 3, 12));
		Assert.Equal(string.Empty, TextManager.GetOutGameTextByLabel("txt_w_Missing"));

		// As the battle log builds it: the actor first, the target only once known.
		string text = TextManager.GetInGameTextByLabel("txt_w_Continue");
		text = TextManager.InsertUserName(text, "Aki");
		Assert.Equal("Aki revives [B] with [0] of [1] gems ([COUNT] left).", text);
		// [A] is already filled, so only [B] takes "Ben".
		text = TextManager.InsertUserName(text, "Aki", "Ben");
		text = TextManager.InsertContinueCount(text, "2");
		Assert.Equal("Aki revives Ben with 5 of 120 gems (2 left).", TextManager.InsertValue(text, "5", "120"));
	}
}
