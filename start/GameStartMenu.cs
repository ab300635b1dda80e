// The scene table's main-menu part: the screens MainMenu loads by prefab name (mainMenuPrefabInfos)
// whose host class is in src, and the icon prefabs MenuIconManager links and the menus instantiate.
// The main menu's scene roots are data (data/Resources/Scenes: MainMenu, MainMenuCommonManager,
// MenuIconManager, MenuPopupManager, MenuScreenIDManager); screens with more than wiring gives,
// data/Resources/MainMenuUI.
using UnityEngine;

public static partial class GameStart
{
	static partial void RegisterMenuScenes()
	{
		// menucore: the main menu's screens and icons
		EngineLoop.RegisterPrefab("MenuTopMenu", typeof(MenuTopMenu));
		EngineLoop.RegisterPrefab("UnitMenu", typeof(MenuUnitMenu));
		EngineLoop.RegisterPrefab("PartyList", typeof(MenuPartyList));
		EngineLoop.RegisterPrefab("EquipmentChangeUnit", typeof(MenuEquipmentChangeUnit));
		EngineLoop.RegisterPrefab("EquipmentSelect", typeof(MenuEquipmentSelect));
		EngineLoop.RegisterPrefab("PowerUPUnit", typeof(MenuPowerUpUnit));
		EngineLoop.RegisterPrefab("PowerUPEquipmentSelect", typeof(MenuPowerUPEquipmentSelect));
		EngineLoop.RegisterPrefab("PowerUPEquipment", typeof(MenuPowerUPEquipment));
		EngineLoop.RegisterPrefab("EquipmentSell", typeof(MenuEquipmentSell));
		EngineLoop.RegisterPrefab("UnitAbilityTop", typeof(MenuUnitAbilityTop));
		EngineLoop.RegisterPrefab("SelectAsteriskAbility", typeof(MenuSelectAsteriskAbility));
		EngineLoop.RegisterPrefab("SelectAsteriskUnit", typeof(MenuSelectAsteriskUnit));
		EngineLoop.RegisterPrefab("LimitOverUnit", typeof(MenuLimitOverUnit));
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

		EngineLoop.RegisterPrefab("MenuIconManager.CommonMenuWeaponIcon", typeof(CommonMenuWeapon));
		EngineLoop.RegisterPrefab("MenuIconManager.CommonMenuArmorIcon", typeof(CommonMenuArmor));
		EngineLoop.RegisterPrefab("MenuIconManager.CommonMenuAccessoryIcon", typeof(CommonMenuAccessory));
		EngineLoop.RegisterPrefab("MenuIconManager.CommonMenuAbilityIcon", typeof(CommonMenuAbility));
		EngineLoop.RegisterPrefab("MenuIconManager.CommonMenuAsteriskIcon", typeof(CommonMenuAsterisk));
		EngineLoop.RegisterPrefab("MenuIconManager.CommonSoulIcon", typeof(SoulIcon));
	}
}
