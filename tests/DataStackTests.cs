// The battle tables as start-up loads them (DataStack.Initialize: Resources and AssetBundleManager
// from the data files).
using System.Linq;
using UnityEngine;
using Xunit;

public class DataStackTests : GameTest
{
	[Fact]
	public void InitializeLoadsEveryTableAndTheQuestEnemiesNameTheirBundles()
	{
		GameStart.Boot();
		// The tables are only read after the loop has run to idle, and only if no error was logged
		// while loading.
		new GameObject("DataStack").AddComponent<DataStack>();
		DataStack.Initialize();
		EngineLoop.RunUntilIdle();
		Assert.Empty(EngineLoop.Errors);

		DataStack stack = DataStack.Instance;
		Assert.NotEmpty(stack.SkillDBList);
		Assert.NotEmpty(stack.StatusAilmentDBList);
		Assert.NotEmpty(stack.ChainDBList);
		Assert.NotEmpty(stack.AdditionalEffectDataList);
		Assert.NotEmpty(stack.OverwriteDataList);
		Assert.NotEmpty(stack.NegationDataList);
		Assert.NotEmpty(stack.UpdatableDataList);
		Assert.NotEmpty(stack.AudioAssetBundleMasterList);
		Assert.NotEmpty(stack.QuestEnemyMasterList);
		// Each quest enemy names four bundles: prefab, AI, animator and data pack. Each name must
		// equal the DataName of some row in the matching list, so an enemy that names a bundle no
		// list holds fails here.
		foreach (QuestEnemyMaster.Data enemy in stack.QuestEnemyMasterList)
		{
			Assert.Contains(stack.AssetBundleMasterList, d => d.DataName == enemy.EnemyPrefab);
			Assert.Contains(stack.AssetBundleAIList, d => d.DataName == enemy.SetAI);
			Assert.Contains(stack.AssetBundleMotionList, d => d.DataName == enemy.SetAnimator);
			Assert.Contains(stack.AssetBundleDataPackList, d => d.DataName == enemy.SetDataPack);
		}
		// Skill ids must be unique. Five rows with one id repeated give four distinct ids against
		// a count of five, and the check fails.
		Assert.Equal(stack.SkillDBList.Count, stack.SkillDBList.Select(s => s.skill_id).Distinct().Count());
	}
}
