// The scene table's shop part: the option popup on the title (its button opens it as the scene wires
// it). The shop's screens, popups and items are described by data (data/Resources/MainMenuUI,
// Prefabs/MainMenu, Scenes).
using UnityEngine;

public static partial class GameStart
{
	static partial void RegisterShopScenes()
	{
		// shop: the title's options
		EngineLoop.RegisterChildren(typeof(TitleManager), typeof(MenuOptionPopup));
	}
}
