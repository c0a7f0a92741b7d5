using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

/// <summary>
/// Drives the guidance overlay (GuidanceFrame) through the steps of the running guidance task
/// (GuidanceProxy). Each step ("triggerGuidanceStep") shows once its ready notification has come (the
/// frame hidden meanwhile),
/// or at once when it names none, on the display object registered under its highlight's id (a step
/// over a city building first brings the city's camera to it). It ends with the player's tap on the frame or on the highlighted
/// trigger, or, when it names one, with its complete notification; the step is then told as
/// "completeGuidanceStep" and the task goes on. When the task stops the frame hides and
/// "guidanceTaskStopped" follows.
/// </summary>
public class GuidanceFrameMediator : Mediator
{
	public new const string NAME = "guidanceFrame";
	// What the city tells when its camera has come to a building (the name ends with a space).
	private const string CAMERA_FOCUS_COMPLETE = "cityCameraFocusComplete ";

	private NotificationWaiter waiter;

	public GuidanceFrameMediator(GuidanceFrame frame) : base(NAME, frame)
	{
	}

	protected GuidanceFrame Frame
	{
		get { return m_viewComponent as GuidanceFrame; }
	}

	protected GuidanceProxy GuidanceProxy
	{
		get { return Facade.RetrieveProxy(GuidanceProxy.NAME) as GuidanceProxy; }
	}

	public override void OnRegister()
	{
		base.OnRegister();
		Frame.NextButtonClicked += OnStepDone;
		Frame.HighlightedTriggerClicked += OnStepDone;
		Frame.gameObject.SetActive(false);
	}

	public override void OnRemove()
	{
		base.OnRemove();
		StopWaiting();
		Frame.NextButtonClicked -= OnStepDone;
		Frame.HighlightedTriggerClicked -= OnStepDone;
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("triggerGuidanceStep");
		list.Add("stopCurrentGuidanceTask");
		list.Add("forceStopCurrentGuidanceTask");
		return list;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
			case "triggerGuidanceStep":
				GuidanceStepVO step = notification.Body as GuidanceStepVO;
				StopWaiting();
				if (step.ReadyNotificationName != null)
				{
					// The frame hides until the step is ready.
					Frame.Clear();
					Frame.gameObject.SetActive(false);
					WaitFor(step.ReadyNotificationName, delegate { ShowStep(step); });
					if (step.ReadyNotificationName == CAMERA_FOCUS_COMPLETE)
					{
						FocusOnHighlighted(step);
					}
				}
				else
				{
					ShowStep(step);
				}
				break;
			case "stopCurrentGuidanceTask":
				StopWaiting();
				Frame.Clear();
				Frame.gameObject.SetActive(false);
				SendNotification("guidanceTaskStopped", notification.Body);
				break;
			case "forceStopCurrentGuidanceTask":
				GuidanceProxy.StopCurrentTask();
				break;
		}
	}

	private void ShowStep(GuidanceStepVO step)
	{
		StopWaiting();
		FindHighlighted(step);
		Frame.gameObject.SetActive(true);
		Frame.TriggerStep(step);
		if (step.CompleteNotificationName != null)
		{
			WaitFor(step.CompleteNotificationName, delegate { CompleteStep(step); });
		}
	}

	/// <summary>
	/// The step highlights the display object registered under its id (none: no target yet).
	/// </summary>
	private void FindHighlighted(GuidanceStepVO step)
	{
		GuidanceHighlightedObjectVO highlighted = step.HighlighteObject;
		if (highlighted != null)
		{
			highlighted.Target = GuidanceProxy.IsDisplayObjectIDRegistred(highlighted.ID) ? GuidanceProxy.GetDisplayObjectByID(highlighted.ID) : null;
		}
	}

	/// <summary>
	/// A step over a building of the city waits for the city's camera to come to the building, as the
	/// city's own focusing does (CityMeditor), which then tells CAMERA_FOCUS_COMPLETE.
	/// </summary>
	private void FocusOnHighlighted(GuidanceStepVO step)
	{
		FindHighlighted(step);
		GameObject target = step.HighlighteObject == null ? null : step.HighlighteObject.Target as GameObject;
		CitySceneMediator city = Facade.RetrieveMediator(CityMeditor.NAME) as CitySceneMediator;
		if (target != null && city != null && city.GetCityView() != null)
		{
			city.GetCityView().FocusOn(target.transform, 1f, 1f, 0.7f, delegate { SendNotification(CAMERA_FOCUS_COMPLETE); });
		}
	}

	private void OnStepDone(object sender, EventArgs e)
	{
		GuidanceStepVO step = Frame.CurrentStep;
		if (step != null)
		{
			CompleteStep(step);
		}
	}

	private void CompleteStep(GuidanceStepVO step)
	{
		StopWaiting();
		// The same step of the running task (a dialog's opening registers the tasks anew, so by its
		// index).
		if (GuidanceProxy.CurrentStep == null || GuidanceProxy.CurrentStep.Index != step.Index)
		{
			return;
		}
		SendNotification("completeGuidanceStep", step);
		GuidanceProxy.CompleteCurrentStep();
	}

	private void WaitFor(string notificationName, Action then)
	{
		waiter = new NotificationWaiter(notificationName, then);
		Facade.RegisterMediator(waiter);
	}

	private void StopWaiting()
	{
		if (waiter != null)
		{
			Facade.RemoveMediator(waiter.MediatorName);
			waiter = null;
		}
	}

	/// <summary>
	/// Listens for one notification (a step's ready or complete one) while a step waits for it.
	/// </summary>
	private class NotificationWaiter : Mediator
	{
		private readonly string notificationName;
		private readonly Action then;

		public NotificationWaiter(string notificationName, Action then) : base(NAME + "_waiter")
		{
			this.notificationName = notificationName;
			this.then = then;
		}

		public override IList<string> ListNotificationInterests()
		{
			return new List<string> { notificationName };
		}

		public override void HandleNotification(INotification notification)
		{
			then();
		}
	}
}
