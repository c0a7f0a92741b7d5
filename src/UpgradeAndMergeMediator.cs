/*
 * Moves the shared ad object into the upgrade-and-merge page when that page opens inside the
 * general dialog. It keeps the dialog from the opened notification and listens to its page-open
 * events. When the page ID matches, it reparents the ad with a fixed local position and unit
 * scale.
 */
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;


//Upgrade and Merge Hall dialog Mediator
public class UpgradeAndMergeMediator : Mediator
{
	public new const string NAME = "UpgradeAndMergeMediator";

	private GeneralDialog generalDialog;
	
	public UpgradeAndMergeMediator() : base(NAME)
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();
		
		interests.Add( "generalDialogOpened" );
		interests.Add( "generalDialogClosed" );
		
		return interests;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		switch (notification.Name) 
		{
		case "generalDialogOpened":
			this.generalDialog = notification.Body as GeneralDialog;
			// A subscription is added on each open, and the handler reacts only to the
			// upgrade-and-merge page ID.
			this.generalDialog.PageOpened += HandleGeneralDialogPageOpened;
			break;
		
		case "generalDialogClosed":
			this.generalDialog = null;
			break;
		}
		
	}

	private void HandleGeneralDialogPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		if(e.PageID == "upgradeAndMergeId")
		{
			Init();
		}
	}

	private void Init()
	{
		// The ad is optional; when it is absent, nothing moves.
		if(null != this.generalDialog.ads)
		{
			// The parent is set first so that the position and scale below are relative to the
			// page.
			this.generalDialog.ads.transform.parent        = this.generalDialog.upgradeAndMergeBasicPage.transform;
			this.generalDialog.ads.transform.localPosition = new Vector3(0, 43.7f, -5);
			this.generalDialog.ads.transform.localScale    = new Vector3(1f, 1f, 1f);
		}
	}

	private UpgradeAndMergeBasicPage upgradeAndMergeBasicPage
	{
		get
		{
			return this.generalDialog != null ? this.generalDialog.upgradeAndMergeBasicPage : null;
		}
	}
}
