// The scene table's app part: the first scene (the common system object, which holds the app root and
// the global singletons and stays across loads, with the title), the title, and the main menu with the
// screen it opens first. The objects below these roots are data: data/Resources/Scenes/<root>.json.
using UnityEngine;

public static partial class GameStart
{
	static partial void RegisterAppScenes()
	{
		// app: the first scene, the title, the main menu
		EngineLoop.RegisterScene(FirstScene, typeof(CommonSystem), typeof(TitleManager));
		EngineLoop.RegisterScene(FFO.TitleScene, typeof(TitleManager));
		EngineLoop.RegisterScene(FFO.MainMenuScene, typeof(MainMenu), typeof(MainMenuCommonManager), typeof(MenuScreenIDManager),
			typeof(OutgameTutorialManager), typeof(MenuPopupManager), typeof(MenuIconManager), typeof(FavoriteManager), typeof(PlayerPreviewDisp));
		EngineLoop.RegisterPrefab("Home", typeof(MenuHome));
	}
}
