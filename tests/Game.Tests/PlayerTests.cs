using System;
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The player's part: the profile, the generals, the quests, the campaign, the beginner protection,
// each started as the player starts the game and opened from its chrome button, building or dialog.
[Collection("Game")]
public class PlayerTests : GameTest
{
	public PlayerTests() : base(Start.Player)
	{
	}
}

// The tutorial of a new account, on a device the stand-in has not seen.
[Collection("Game")]
public class TutorialTests : GameTest
{
	readonly ITestOutputHelper output;

	public TutorialTests(ITestOutputHelper output) : base(Start.NewDevice, "fteComplete")
	{
		this.output = output;
	}

	static GuidanceProxy Guidance { get { return Proxy<GuidanceProxy>(GuidanceProxy.NAME); } }

	// The game's own restart clears what the tutorial leaves in statics.
	public override void Dispose()
	{
		SocketConnection.OfflineMode = false;
		new RefreshGameCommand().Execute(new PureMVC.Patterns.Notification("refreshGame"));
		base.Dispose();
	}

	[Fact]
	public void ANewAccountPlaysTheTutorialToItsEnd()
	{
		Host.Exceptions.Clear();
		Storyboard storyboard = MainContainer.Instance.Storyboard;
		for (int i = 0; i < 40 && !listener.HasHeard("fteComplete"); i++)
		{
			GuidanceFrame frame = MainContainer.Instance.GuidanceFrame;
			if (storyboard != null && storyboard.gameObject.activeInHierarchy)
			{
				output.WriteLine("storyboard " + storyboard.TextLabel.text);
				storyboard.NextButton.SendMessage("OnClick");
			}
			else if (frame != null && frame.gameObject.activeInHierarchy && frame.CurrentStep != null)
			{
				GuidanceStepVO step = frame.CurrentStep;
				object target = step.HighlighteObject == null ? null : step.HighlighteObject.Target;
				output.WriteLine(i + " step " + step.BiID + " " + step.Text + " target " + target + " avatar " + frame.Avatar.TextLabel.text + " active " + frame.Avatar.gameObject.activeInHierarchy);
				if (target != null && step.HighlighteObject.Type == GuidanceHighlightedObjectVO.HighlightType.TRIGGER)
				{
					GameObject go = (GameObject)target;
					output.WriteLine("press " + go.name + (go.GetComponents<BuildingSlot>().Length > 0 ? " (slot)" : "") + " dialogs " + string.Join(",", Dialogs.OpenedDialogIdentifiers));
					output.WriteLine("  frame msg " + typeof(GuidanceFrame).GetField("currentHighlightedTriggerButtonMessage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(frame) + " same " + (frame.CurrentStep == Guidance.CurrentStep));
					foreach (UIButtonMessage m in go.GetComponents<UIButtonMessage>()) output.WriteLine("  message " + m.functionName + " to " + m.target + " enabled " + m.enabled);
					if (go.GetComponents<BuildingSlot>().Length > 0) Host.Tap(go); else go.SendMessage("OnClick");
					Host.Frame();
					output.WriteLine("  now step " + Guidance.CurrentStepIndex + " task " + Guidance.CurrentTaskID);
				}
				else if (step.CompleteNotificationName == null)
				{
					Host.Tap(frame.gameObject);
					Host.Run(3);
				}
			}
			else output.WriteLine("waiting; task " + Guidance.CurrentTaskID + " step " + Guidance.CurrentStepIndex + " dialogs " + string.Join(",", Dialogs.OpenedDialogIdentifiers));
			Host.Run(30);
			foreach (Exception e in Host.Exceptions) output.WriteLine("threw " + e);
			Host.Exceptions.Clear();
		}
		Assert.True(listener.HasHeard("fteComplete"));
	}
}
