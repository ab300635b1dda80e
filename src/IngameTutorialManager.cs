/*
 * Holds the tutorial mode flags and a set of reached battle events. Battle code calls one notice
 * method per event, and each adds its enum value to ReachedEvents. Being a HashSet, it makes
 * repeat notices harmless, and this class only ever adds to it.
 */
using System.Collections.Generic;

/// <summary>
/// インゲームチュートリアルのフラグ.
/// 戦闘側は要所(クエスト情報演出の終了、ボス出現、部位破壊、キャラ交代)を知らせ、
/// チュートリアル側はその到達を見て進める.
/// </summary>
public static class IngameTutorialManager
{
	public enum TutorialEvents
	{
		QuestInfoAnimeEnd,
		SpownBoss,
		EnemyPartsBreak,
		UnitChange,
	}

	/// <summary>チュートリアル中か.</summary>
	public static bool IsTutorial { get; set; }
	/// <summary>アビリティ以外の操作を受け付けない.</summary>
	public static bool IsAbilityOnly { get; set; }
	/// <summary>プレイヤーの操作を止める.</summary>
	public static bool IsPlayerStop { get; set; }

	/// <summary>到達したイベント.</summary>
	public static readonly HashSet<TutorialEvents> ReachedEvents = new HashSet<TutorialEvents>();

	public static void QuestInfoAnimeEnd()
	{
		ReachedEvents.Add(TutorialEvents.QuestInfoAnimeEnd);
	}

	public static void SpownBoss()
	{
		ReachedEvents.Add(TutorialEvents.SpownBoss);
	}

	public static void EnemyPartsBreak()
	{
		ReachedEvents.Add(TutorialEvents.EnemyPartsBreak);
	}

	public static void UnitChange()
	{
		ReachedEvents.Add(TutorialEvents.UnitChange);
	}
}
