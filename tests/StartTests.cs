/*
 * These tests check boot and the engine's run loop: CommonSystem outlives scene loads, static
 * coroutines run on a host of their own, and a tap reaches a button wired in code. What a tapped
 * handler throws is logged, not thrown.
 */
using NORVIRIX;
using System.Collections;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootBuildsTheFirstSceneAndItsCommonSystemStaysAcrossLoads()
	{
		GameStart.Boot();
		Assert.True(CommonSystem.SystemIsLoaded);
		var system = Object.FindObjectOfType<CommonSystem>();
		EngineLoop.LoadSceneNow(GameStart.FirstScene);
		// Unity's overloaded != on a destroyed object is true only while the object lives, so this
		// proves it survived the load.
		Assert.True(system != null);
	}

	static IEnumerator Count(int[] counter)
	{
		// The array lets the coroutine write back to the test's count. The first step runs at
		// StartCR, and the second after a one-second wait.
		counter[0]++;
		yield return new WaitForSeconds(1f);
		counter[0]++;
	}

	[Fact]
	public void StaticCoroutinesRunOnTheirOwnHostAcrossSceneLoads()
	{
		GameStart.Boot();
		var counter = new int[1];
		CoroutineManager.StartCR(Count(counter));
		Assert.Equal(1, counter[0]);
		EngineLoop.LoadSceneNow(GameStart.FirstScene);
		// After the scene load, these frames let the wait end, and the second step runs.
		EngineLoop.RunFrames(40);
		Assert.Equal(2, counter[0]);
	}

	[Fact]
	public void ATapClicksAButtonWiredInCodeByItsPathAndWhatItsHandlerThrowsIsLoggedNotThrown()
	{
		GameStart.Boot();
		// The facility list's row: its level-up button's listener is added by Init.
		var node = new GameObject("Node").AddComponent<SugorokuFacilityNode>();
		int clicks = 0;
		node.Init("Tea room", 1, "", 1, "", null, null, null, true, () =>
		{
			clicks++;
			throw new System.InvalidOperationException("broken handler");
		});
		// Tap returns null and the click runs. The handler's exception shows up in
		// EngineLoop.Errors.
		Assert.Null(GameStart.Tap("Node/LevelUpButton/Button.OnPointerClick", null));
		Assert.Equal(1, clicks);
		Assert.Contains(EngineLoop.Errors, e => e.Message == "broken handler");
	}
}
