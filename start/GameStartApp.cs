// The scene table's app part: the first scene (the common system object, which holds the app root and
// the global singletons and stays across loads, with the title), the title, and the main menu. What
// data describes is in data/Resources/Scenes/<component>.json and, for the main menu's first screen,
// data/Resources/MainMenuUI/Home.json.
using UnityEngine;

public static partial class GameStart
{
	static partial void RegisterAppScenes()
	{
		// app: the first scene, the title, the main menu
		EngineLoop.RegisterChildren(typeof(CommonSystem),
			typeof(FFO), typeof(FFOAudio), typeof(LocalMasterDataManager), typeof(DataStack), typeof(MenuTextLoader),
			typeof(EventSystemUtil), typeof(GlobalFade), typeof(GlobalDialog), typeof(GlobalLoadingAnimation),
			typeof(LoginMessagePopup), typeof(WebViewManager), typeof(PhaseController), typeof(AchievementManager), typeof(FFOPhotonClient));
		EngineLoop.RegisterScene(FirstScene, typeof(CommonSystem), typeof(TitleManager));
		EngineLoop.RegisterScene(FFO.TitleScene, typeof(TitleManager));
		EngineLoop.RegisterScene(FFO.MainMenuScene, typeof(MainMenu), typeof(MainMenuCommonManager), typeof(MenuScreenIDManager),
			typeof(OutgameTutorialManager), typeof(MenuPopupManager), typeof(MenuAnimatorManager), typeof(MenuIconManager), typeof(FavoriteManager), typeof(DataSocket));
	}
}
