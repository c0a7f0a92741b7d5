/*
 * Shows the daily-login reward panel. The panel is filled from DailyLoginProxy.CurrentStatus when
 * the dialog opens and again after each claim. A festival backdrop coroutine starts on creation
 * and on the "new_christmas_enjoying" notification. The enjoyedFestival flag limits the backdrop
 * switch to one per opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

public class DailyLoginMediator : DialogMediator<DailyLoginPanel>
{
	public const string NAME = "dailyLogin";

	/// <summary>
	/// Makes the backdrop switch on at most once per opened dialog, even though the coroutine is started both on
	/// creation and on notification.
	/// </summary>
	private bool enjoyedFestival = false;

	public DailyLoginMediator() : base(NAME, NAME)
	{
	}

	private DailyLoginProxy DailyLoginProxy
	{ 
		get {return Facade.RetrieveProxy("dailyLoginProxy") as DailyLoginProxy;}
	}

	private void Refresh()
	{
		// Refresh also serves as the ClaimReward callback; the null check lets it run when no
		// content component exists.
		if(DialogContentComponent != null) DialogContentComponent.Data = DailyLoginProxy.CurrentStatus;
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		Refresh();
		(Dialog as PopupDialog).UpdateSize();
		// Reset on every opening so a newly opened dialog can switch the backdrop on again.
		enjoyedFestival = false;
		DialogContentComponent.StartCoroutine(AddFestivalEffect());

		// Data must be non-null; its string form is passed with every claim as the BI entry point.
		string biEntryPoint = request.Data.ToString();

		DialogContentComponent.RewardClaimed += (sender, e) => 
		{
			// The claimed reward's day selects what to claim, and Refresh reloads the panel
			// afterwards.
			DailyLoginProxy.ClaimReward(e.Reward.Day, Refresh, biEntryPoint);
		};
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notes = base.ListNotificationInterests();
		notes.Add("new_christmas_enjoying");
		return notes;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		switch(notification.Name) 
		{
		case "new_christmas_enjoying":
			if(DialogContentComponent != null) DialogContentComponent.StartCoroutine(AddFestivalEffect());
			break;
		default:
			break;
		}
	}

	private IEnumerator AddFestivalEffect()
	{
		yield return null; // wait for one frame
		// Both the creation path and the notification path may reach this point, and the flag lets
		// only the first one activate the backdrop.
		if (NewFestivalProxy.Instance.IsEnjoyingFestivalAndNewDailyLoginUI() && !enjoyedFestival)
		{
			enjoyedFestival = true;

			UIAtlas atlas = (UIAtlas)Resources.Load("Atlases/festival_chris_2017", typeof(UIAtlas));
			DialogContentComponent.festivalBg.gameObject.SetActive(true);
		}
	}
}
