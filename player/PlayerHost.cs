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
	// the function and the button (a component or an object).
	static void Sends(GameObject target, params object[] functionsAndButtons)
	{
		for (int i = 0; i < functionsAndButtons.Length; i += 2)
		{
			object button = functionsAndButtons[i + 1];
			UIButtonMessage message = (button as GameObject ?? ((Component)button).gameObject).AddComponent<UIButtonMessage>();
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
	}

	static void Alliance()
	{
	}

	static void World()
	{
	}

	static void Commerce()
	{
		// The main scene holds the store's manager and listener; the store's payment bridge (its
		// stand-in) answers the manager by message.
		Host.Holds<MainContainer>(m => { m.transform.Find("StoreKitManager").gameObject.AddComponent<StoreKitManager>(); m.transform.Find("StoreKitListener").gameObject.AddComponent<StoreKitListener>(); });
		Host.JavaClass("com.privetor.doamobile.Payment", (method, args) => StoreKitPayment.Answer(method, args, (callback, message) => GameObject.Find("StoreKitManager").SendMessage(callback, message)));
		// The prize draw's (and the wheel's) nine prize slots, Item1 to Item9; the wheel's chest has
		// three key slots.
		Host.Holds<MinigameDialog>(d => Children<MinigameItem>(d.itemG, "Item", 9));
		Host.Saves(typeof(WheelGame), "chestKeys", 3);
		// The purchase event's day row (its four reward slots, its claim and more buttons) in a
		// scroll view.
		Host.Holds<OfferEventDialog>(d => { d.rowItemPrefab.AddComponent<OfferEventRowItem>(); Under(d.table, "ScrollView/Panel"); d.transform.Find("ScrollView").gameObject.AddComponent<ScrollView>(); });
		Host.Holds<OfferEventRowItem>(r => { Children<OfferEventItem>(r.table, "Item", 4); Sends(r.gameObject, "OnClickReceive", r.btnReceive, "OpenMore", r.btnMore); });
		// The leaderboard's page has its help button.
		Host.Holds<LeaderBoardMightPage>(p => p.gameObject.AddComponent<HelpButtonManager>());
		// The point event's tier chests: three.
		Host.Saves(typeof(FiveRewardScoreGroup), "rewardScores", 3);
		// The dummy-item rank page's five prize slots; it makes its own rank row.
		Host.Saves(typeof(DummyItemRankPage), "items", 5);
		Host.NotSaved(typeof(DummyItemRankPage), "selfRankItem");
		// The payment dialog's frame is a main dialog (its content is the PaymentDialog).
		Host.RegisterPrefab("Prefabs/Dialogs/Types/PaymentDialog", typeof(MainDialog));
		// An offer's buy button.
		Host.Holds<PromotionsDialog>(d => Sends(d.gameObject, "OnPayMent", d.btnPayment));
		// A ruby button sends itself OnClicked (its Awake leaves a button that has its message).
		Host.Holds<BuyRubiesButton>(b => Sends(b.gameObject, "OnClicked", b));
		// A payment dialog's offer row: four bonus items, its buy and more buttons.
		Host.Saves(typeof(PaymentOfferItem), "bonusItems", 4);
		Host.Holds<PaymentOfferItem>(r => Sends(r.gameObject, "OnBuy", r.transform.Find("BuyButton"), "OnMore", r.transform.Find("MoreButton")));
		// A shop row's buttons: buy, use, buy and use, details.
		Host.Holds<ShopListItem>(r => Sends(r.gameObject, "BuyItem", r.buyButton, "UseItem", r.useButton, "BuyAndUseItem", r.buyAndUseButton, "OpenDetails", r.detailIco));
	}

	// A part of a prefab saved under a path of the object it belongs to.
	static void Under(Component part, string path)
	{
		part.transform.parent = part.transform.parent.Find(path);
	}

	// Children of an object named prefix1, prefix2, ..., each holding a T.
	static void Children<T>(GameObject parent, string prefix, int count) where T : Component
	{
		for (int i = 1; i <= count; i++)
			parent.transform.Find(prefix + i).gameObject.AddComponent<T>();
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
