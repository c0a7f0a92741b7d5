// The stand-in Unity player's declarations (not Unity API), in the one place that the start
// (Program.cs) and the tests both use: which root behaviour each scene holds, and what the prefabs the
// game loads hold that the engine stand-in can't tell from the code (Unity saves it in the scenes
// and prefabs, which are not written). One method a part of the game; each declaration a line.
using System;
using UnityEngine;

public static class PlayerHost
{
	// Declares it all (on a host with none yet), with the game's data read from resourcesFolder.
	public static void Declare(string resourcesFolder)
	{
		Host.ResourcesFolder = resourcesFolder;
		Host.RegisterScene("Loading", typeof(LoadingContainer));
		Host.RegisterScene("Main", typeof(MainEnter));
		Host.RegisterPrefab("Prefabs/MainScene/MainResource", typeof(MainResource), typeof(MainContainer));
		Host.RegisterPrefab("Scenes/NCity/CityView", typeof(CityView));
		// A dialog's prefab (its frame, its content) holds the class it is named after.
		Host.PrefabsNamedAfterTheirRoot("Prefabs/Dialogs/");
		Core();
		City();
		Dragon();
		Alliance();
		World();
		Commerce();
		Player();
	}

	static void Core()
	{
		// The dragon keep's chrome waits hidden until MainContainer.LoadDragonKeepChrome shows it.
		Host.StartInactive(typeof(MainContainer), "dragonKeepChrome");
		// The guidance mask makes its squares, a map tile its effect.
		Host.NotSaved(typeof(GuidanceMaskFill), "Square");
		Host.NotSaved(typeof(MapTile), "effect");
		// A tabbed dialog's tab buttons are navigation buttons.
		Host.Saves(typeof(ButtonsListNavigation), "ButtonTemplate1", typeof(NavigationListButton));
		Host.Saves(typeof(UICheckbox), "checkSprite", typeof(UISprite));
		// The confirmation's buttons send it Confirm, Cancel and Close; its tween tells it when done.
		Host.Holds<LoadingSceneConfirmationDialog>(d => Sends(d.gameObject, "Confirm", d.confirmButton, "Cancel", d.cancelButton, "Close", d.closeButton));
		Host.Holds<LoadingSceneConfirmationDialog>(d => d.GetComponent<UITweener>().eventReceiver = d.gameObject);
		// The scene switch's curtain clips end by telling the curtain (its listener's OnSubmit).
		Host.Holds<SceneSwitch>(s => Clips(s.curtain, 1f, "OnSubmit", "CloudGather", "CloudSpread"));
	}

	// Buttons that send a message to a target when clicked (a prefab's UIButtonMessage): pairs of
	// the function and the button.
	static void Sends(GameObject target, params object[] functionsAndButtons)
	{
		for (int i = 0; i < functionsAndButtons.Length; i += 2)
		{
			UIButtonMessage message = ((Component)functionsAndButtons[i + 1]).gameObject.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = (string)functionsAndButtons[i];
		}
	}

	// An animation's clips of a length, each ending with an event.
	static void Clips(Animation animation, float length, string endEvent, params string[] names)
	{
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip { name = name };
			clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
			animation.AddClip(clip, name);
		}
	}

	static void City()
	{
	}

	static void Dragon()
	{
		// The keep's skill tab shows a dragon's four common skills.
		Host.Saves(typeof(DragonCommonSkills), "commonItems", 4);
		// A food row's buttons feed, buy, fold it open and go for more.
		Host.Holds<FeedShopListItemEx>(r => Sends(r.gameObject, "UseItem", r.useButton, "BuyItem", r.BuyBtn, "Fold", r.fold_bt, "GotoOnClick", r.gotoButton));
		// The keep's stats tab: the upgrade and the arrows through the levels.
		Host.Holds<DragonKeepStats>(t => Sends(t.gameObject, "OnClickUpgrade", t.btnUpgrade, "OnClickLeft", t.btnLeft, "OnClickRight", t.btnRight));
		// The keep's skill rows: a common skill's buy, the arena skill's row, its pop-up's upgrades.
		Host.Holds<DragonSkillItemBase>(i => Sends(i.gameObject, "BuyUse", i.btnBuy));
		Host.Holds<DragonPVPSkillItem>(i => Sends(i.gameObject, "OnClickPvpSkill", i));
		Host.Holds<DragonPVPSkillItemPop>(p => Sends(p.gameObject, "OnClickUpgradeSkill", p.btnUpgrade, "OnClickEnhanceSkill", p.btnEnhance));
		// The keep's armour slots, and in the armour pack a piece's equip (on the worn one: take
		// off) and sell.
		Host.Holds<GearItem>(g => Sends(g.gameObject, "Buy", g.btnBuy));
		Host.Holds<ArmorPackItem>(i => Sends(i.gameObject, "Equip", i.btnEquip, "Sell", i.btnSell));
		// A piece's name takes the colour of its rarity, one of five.
		Host.Saves(typeof(ArmorPackItem), "qualityColor", 5);
		// The growth forms' dialog shows two forms, each with its icon and name.
		Host.Saves(typeof(ChooseTransformat), "formatIcons", 2);
		Host.Saves(typeof(ChooseTransformat), "formatLabel", 2);
		// A slider (the keep's experience bar) holds its foreground.
		Host.Saves(typeof(UISlider), "foreground", typeof(Transform));
	}

	static void Alliance()
	{
	}

	static void World()
	{
	}

	static void Commerce()
	{
	}

	static void Player()
	{
	}

	// The Loading scene is gone, the city view shows, and the main chrome and the scene switch
	// stand on it.
	public static bool CityViewUp()
	{
		MainContainer main = MainContainer.Instance;
		ApplicationFacade facade = ApplicationFacade.Instance;
		if (main == null || facade == null) return false;
		MainchromeMediator chrome = facade.RetrieveMediator(MainchromeMediator.NAME) as MainchromeMediator;
		CityMeditor city = facade.RetrieveMediator(CityMeditor.NAME) as CityMeditor;
		return facade.LoadingContainer == null && chrome != null && city != null
			&& city.GetCityView() != null && city.GetCityView().gameObject.activeInHierarchy
			&& chrome.ViewStateValue == MainchromeMediator.ViewState.CITY
			&& main.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.CITY;
	}
}
