// The scene table's main-menu part: the screens MainMenu loads by prefab name (mainMenuPrefabInfos)
// whose host class is in src, the icon prefabs the menus instantiate, and what the menu's scene
// objects and prefabs hold that wiring can't infer (counts of their arrays, prefab references).
using UnityEngine;

public static partial class GameStart
{
	static partial void RegisterMenuScenes()
	{
		// menucore: the main menu's screens, icons and scene data
		EngineLoop.RegisterChildren(typeof(MainMenuCommonManager), typeof(PartyPreviewDisp));
		EngineLoop.RegisterPrefab("UnitMenu", typeof(MenuUnitMenu));
		EngineLoop.RegisterPrefab("PartyList", typeof(MenuPartyList));
		EngineLoop.RegisterPrefab("PowerUPUnit", typeof(MenuPowerUpUnit));
		EngineLoop.RegisterPrefab("PowerUPEquipment", typeof(MenuPowerUPEquipment));
		EngineLoop.RegisterPrefab("UnitRelease", typeof(MenuUnitRelease));
		EngineLoop.RegisterPrefab("MapQuestList", typeof(MenuMapQuestList));
		EngineLoop.RegisterPrefab("MapQuestDetail", typeof(MenuMapQuestDetail));
		EngineLoop.RegisterPrefab("PartnersSelect", typeof(MenuPartnersSelect));
		EngineLoop.RegisterPrefab("CoopQuestReady", typeof(MenuCoopQuestReady));
		EngineLoop.RegisterPrefab("CoopRoomView", typeof(MenuCoopRoomView));
		EngineLoop.RegisterPrefab("GachaListView", typeof(MenuGachaListView));
		EngineLoop.RegisterPrefab("GachaDetailView", typeof(MenuGachaDetailView));
		EngineLoop.RegisterPrefab("GachaResultView", typeof(MenuGachaResultView));
		EngineLoop.RegisterPrefab("ProfilePopup", typeof(MenuProfilePopup));

		EngineLoop.RegisterPrefab("CommonMenuUnitIcon", typeof(CommonMenuUnit));
		EngineLoop.RegisterPrefab("CommonMenuWeaponIcon", typeof(CommonMenuWeapon));
		EngineLoop.RegisterPrefab("CommonMenuArmorIcon", typeof(CommonMenuArmor));
		EngineLoop.RegisterPrefab("CommonMenuAccessoryIcon", typeof(CommonMenuAccessory));
		EngineLoop.RegisterPrefab("CommonMenuAbilityIcon", typeof(CommonMenuAbility));
		EngineLoop.RegisterPrefab("CommonMenuAsteriskIcon", typeof(CommonMenuAsterisk));
		EngineLoop.RegisterPrefab("CommonSoulIcon", typeof(SoulIcon));
		foreach (string icon in new[] { "CommonMenuUnitIcon", "CommonMenuWeaponIcon", "CommonMenuArmorIcon", "CommonMenuAccessoryIcon", "CommonMenuAbilityIcon", "CommonMenuAsteriskIcon", "CommonSoulIcon" })
		{
			SceneData.Prefab(typeof(MenuIconManager), icon, icon);
		}
		// One sprite per mystery level (0 to 4), as MenuIconManager indexes them.
		foreach (string sprites in new[] { "WeaponIcon", "ArmorIcon", "AccessoryIconEar", "AccessoryIconNeck", "AccessoryIconWrist", "AccessoryIconFinger", "RarityBGList" })
		{
			SceneData.Count(typeof(MenuIconManager), sprites, 5);
		}
		SceneData.Count(typeof(PartyPreviewDisp), "_CharacterRootList", 3);
		SceneData.Count(typeof(MenuHome), "arrow", 2);
		SceneData.Count(typeof(MenuUnitMenu), "UnitsButton", 3);
	}
}
