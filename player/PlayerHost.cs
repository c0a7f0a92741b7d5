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
		// The sign-in form's box that skips the tutorial is saved unchecked.
		Host.Holds<SignInView>(v => v.skipFTECheckbox.startsChecked = false);
		// The general dialog's tabs are general tab buttons (with the assign tab's counter).
		Host.Saves(typeof(TabButtonList), "tabButtonTemplate", typeof(TabGeneralImageButton));
		// The recruit page makes its draw rows from its templates when the gacha list comes.
		Host.NotSaved(typeof(RecruitGeneralPage), "time_1_item", "time_10_item", "free_item");
		// The main resource carries the timer the general dialog's ad summary ticks on.
		Host.Holds<MainContainer>(m => m.gameObject.AddComponent<TimerInvoke>());
		// A quest's details scroll.
		Host.Holds<QuestDetails>(d => d.gameObject.AddComponent<ScrollView>());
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
