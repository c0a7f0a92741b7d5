using System;
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The alliance part's jobs, each started as the player starts the game (outside any alliance) and
// done through the chrome, the dialogs' buttons and the map, against the stand-in server's
// alliances (AllianceRoutes): "Alliance One", led by another player, and those the player founds.
[Collection("Game")]
public class AllianceTests : GameTest
{
	public AllianceTests() : base(Start.Player)
	{
	}

	// The content of the open dialog of this class.
	static T Open<T>() where T : Component
	{
		T found = null;
		Assert.True(Host.RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null, 300), "no " + typeof(T).Name + " open");
		return found;
	}

	// The player presses an enabled button.
	static void Press(Component button)
	{
		UIImageButton image = button.GetComponent<UIImageButton>();
		Assert.True(image == null || image.isEnabled, button.name + " is disabled");
		button.gameObject.SendMessage("OnClick");
		Host.Run(2);
	}

	// The player types into a text field.
	static void Type(UIInput input, string text)
	{
		input.selected = true;
		input.text = text;
		input.selected = false;
	}

	static void Wait(string dialogId)
	{
		Assert.True(Host.RunUntil(() => IsOpen(dialogId), 300), dialogId + " did not open; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers));
	}

	static void Until(Func<bool> done, string what)
	{
		Assert.True(Host.RunUntil(done, 300), what);
	}

	// The confirmation the game shows, its text.
	static string Confirmation()
	{
		return Open<LoadingSceneConfirmationDialog>().description.text;
	}

	static PlayerVO Player { get { return PlayerProxy.Instance.PlayerVO; } }

	// Job 29: the chrome's alliance button, with no alliance, offers to found one; a nameless one is
	// refused with the server's reason; the named one is founded with the player its overlord.
	[Fact]
	public void FoundingAnAllianceMakesThePlayerItsOverlord()
	{
		Chrome.SendMessage("OpenAlliance");
		Wait("noAlliancePanel");
		Press(Open<NoAlliancePanel>().btnCreateAlliance);
		Wait("createAlliancePanel");
		CreateAlliancePanel form = Open<CreateAlliancePanel>();
		Press(form.btnCreateAlliance);
		Assert.Equal("The alliance needs a name.", Confirmation());
		Assert.Null(Player.alliance);
		PressClose(ConfirmationMediator.DIALOG_ID);

		Type(form.txtName, "Second");
		Type(form.txtDesc, "Ours.");
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && !IsOpen("createAlliancePanel"), "not founded");
		Assert.True(Requested("POST api/alliances.json 200"));
		Assert.Equal("Second", Player.alliance.name);
		Chrome.SendMessage("OpenAlliance");
		Wait("allianceDialog");
		Until(() => Player.alliance_role == "overlord", "not the overlord");
		Assert.Empty(Host.Exceptions);
	}
}
