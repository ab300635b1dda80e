// The scene table's quest part: the prefabs the quest screens load by name that need no more than
// their components (the screens themselves and the prefabs with objects inside are data, in
// data/Resources/MainMenuUI and data/Resources/Scenes).
using UnityEngine;
using UnityEngine.UI;

public static partial class GameStart
{
	static partial void RegisterQuestScenes()
	{
		// quest: the quest select's list rows and map lines
		EngineLoop.RegisterPrefab("AreaScrollItem", typeof(Image), typeof(AreaScrollItem));
		EngineLoop.RegisterPrefab("QuestMapLine");
		EngineLoop.RegisterPrefab("QuestMapLinePoint", typeof(TweenScale));
	}
}
