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
		Assert.True(system != null);
	}

	static IEnumerator Count(int[] counter)
	{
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
		EngineLoop.RunFrames(40);
		Assert.Equal(2, counter[0]);
	}
}
