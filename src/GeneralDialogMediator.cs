/*
 * Mediates the "generalDlg" dialog. It registers nine child mediators when it is registered and
 * removes them by name when it is removed. On creation it broadcasts "generalDialogOpened" with
 * the content component, which the child mediators use to bind to its pages, and on close it sends
 * "generalDialogClosed". It also sets up the "general" guidance task. InitGuidance is tried from
 * both the dialog's opening-complete event and the "requestGatchaListComplete" notification, and
 * it goes ahead only when both have happened, the task is unfinished, and no other task guidance
 * is flagged.
 */
using PureMVC.Patterns;
using PureMVC.Interfaces;
using PrivetorUtilities;
using System.Collections.Generic;
using UnityEngine;

public class GeneralDialogMediator : DialogMediator<GeneralDialog>
{
	public new const string NAME = "generalDialog";
	private CityProxy cityProxy;
    public GeneralDialog dlg; 
	private bool isGuidanceInitComplete;
	private bool gatchaListComplete;

	public GeneralDialogMediator() : base(NAME, "generalDlg")
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();

		// OnRemove removes these children by string name. Each name used there must equal the
		// child's NAME, or that child stays registered after this mediator is gone.
		this.Facade.RegisterMediator(new AssignGeneralMediator());
		this.Facade.RegisterMediator(new GeneralListMediator());
		this.Facade.RegisterMediator(new MergeGeneralMediator());
		this.Facade.RegisterMediator(new RecruitGeneralMediator());
		this.Facade.RegisterMediator(new UpgradeGeneralMediator());
		this.Facade.RegisterMediator(new GachaDetailMediator());
		this.Facade.RegisterMediator(new RecruitGeneralResultPageMediator());
		this.Facade.RegisterMediator(new UpgradeAndMergeMediator());
		this.Facade.RegisterMediator(new AssistantGeneralMediator());
	}

	public override void OnRemove()
	{
		base.OnRemove();

		this.Facade.RemoveMediator("assignGeneralMediator");
		this.Facade.RemoveMediator("generalListMediator");
		this.Facade.RemoveMediator("mergeGeneralMediator");
		this.Facade.RemoveMediator("recruitGeneralMediator");
		this.Facade.RemoveMediator("upgradeGeneralMediator");
		this.Facade.RemoveMediator("GachaDetailMediator");
		this.Facade.RemoveMediator("RecruitGeneralResultPageMediator");
		this.Facade.RemoveMediator("UpgradeAndMergeMediator");
		this.Facade.RemoveMediator("AssistantGeneralMediator");
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// dlg keeps the content component for the public page switches SetGeneralCurrentPage and
		// OpenGeneralListID.
		this.dlg = this.DialogContentComponent;
		// Both flags reset on every creation, so guidance can be set up again for a new dialog
		// instance.
		this.isGuidanceInitComplete = false;
		this.gatchaListComplete = false;

		this.DialogContentComponent.mainDialog = this.Dialog as MainDialog;

		// RecruitGeneralMediator reacts to this by requesting the gacha list. Its callback later
		// sends "requestGatchaListComplete", which is the second precondition for guidance.
		this.SendNotification("generalDialogOpened", this.DialogContentComponent);
		// InitGuidance returns early while this flag is set, so it is cleared before the
		// opening-complete handler is attached.
		Utils.WhesherTaskGuidance = false;
		// Whichever comes later, the end of the opening transition or the arrival of the gacha
		// list, is the trigger that passes every check in InitGuidance.
		BasicDialog.OpeningComplete += (sender, e) => {
			InitGuidance();
		};
	}

	public void SetGeneralCurrentPage()
	{
		dlg.OpenUpdateAndEvolve();
	}

	public void OpenGeneralListID()
	{
		dlg.OpenGeneralListID();
	}

	protected override void OnDialogClosed(DialogVO dialog)
	{
		base.OnDialogClosed(dialog);

		this.SendNotification("generalDialogClosed", this.DialogContentComponent);
	}
    private BasicDialog BasicDialog
	{
		get
		{
			return this.Dialog as BasicDialog;
		}
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();

		interests.Add("guidanceTaskComplete");
		interests.Add("requestGatchaListComplete");
		interests.Add("stopCurrentGuidanceTask");

		return interests;
	}

	private PlayerVO Player
	{
		get
		{
			return (this.Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO;
		}
	}
    public override void HandleDialogNotification(INotification notification)
	{
			base.HandleDialogNotification(notification);
			switch (notification.Name) {
			case "guidanceTaskComplete":
					// Body is the task name, compared through ToString, so these notifications
					// need a non-null body.
					if (notification.Body.ToString() == "general") 
					{
							Player.general_fte_complete = true;
					}
					break;
			case "stopCurrentGuidanceTask":
					if (notification.Body.ToString() == "general") 
					{
							// Turns the list's detail popup back on; InitGuidance switches it off
							// while the task runs.
							GeneralListPopupDetailsEnabled = true;
					}
					break;
			case "requestGatchaListComplete":
				// The flag is set first, so the retry in InitGuidance can pass the gacha-list
				// check.
				this.gatchaListComplete = true;
				InitGuidance();
				break;
			}
	}

	bool GuidanceTaskComplete
	{
		get
		{
			return Player.general_fte_complete;
		}
	}

	
	void InitGuidance()
	{
		GameObject target;

		// Each condition skips setup: guidance is already set up, the task is done, the opening
		// transition is unfinished, the gacha list has not arrived, or other task guidance is
		// active.
		if(isGuidanceInitComplete || GuidanceTaskComplete || !(BasicDialog.TransitionComplete) || !gatchaListComplete || Utils.WhesherTaskGuidance)
		{
			return;
		}

		// The flag is set before any registration, so a second trigger during or after setup
		// returns at once.
		isGuidanceInitComplete = true;

		GuidanceProxy proxy = this.Facade.RetrieveProxy("guidance") as GuidanceProxy;

		DialogContentComponent.OpeningComplete += (sender, e) => {
			this.SendNotification("swapPanelOpeningComplete");
		};

		// Page-specific targets exist only once their page is open. They are registered on each
		// PageOpened until the task is complete.
		DialogContentComponent.PageOpened += (sender, e) => {
			if(GuidanceTaskComplete)
			{
				return;
			}

			switch((e as UIPageDataContainer.PageOpenedEventArgs).PageID)
			{
			case "upgradeGeneralId":
				target = DialogContentComponent.upgradeGeneralPage.mainSlotGroup.transform.GetChild(0).gameObject;
				proxy.RegisterDisplayObject(target, "generalUpgradeMainSlot");
				// This needs the upgrade page to have at least one sub slot group, and that group
				// must have at least one child.
				target = DialogContentComponent.upgradeGeneralPage.subSlotGroups[0].transform.GetChild(0).gameObject;
				proxy.RegisterDisplayObject(target, "generalUpgradeSmallSlot");
				break;
			case "generalListId":
				// Row 0 may not be returned, for example with an empty list. The item target is
				// registered only when a cell comes back, while the confirm button is registered
				// every time.
				MonoBehaviour item = DialogContentComponent.generalList.tableView.CellForRowAtIndexPath(0) as MonoBehaviour;
				if (item != null) {
					target = item.gameObject;
					proxy.RegisterDisplayObject(target, "generalListItem");
				}

				target = DialogContentComponent.generalList.btConfirm.gameObject;
				proxy.RegisterDisplayObject(target, "generalListConfirmButton");
				break;
			}
		};

		target = DialogContentComponent.recruitGeneralPage.free_item.buyButton.gameObject;
		proxy.RegisterDisplayObject(target, "generalGetFree");

		target = DialogContentComponent.recruitGeneralResultPage.BackButton;
		proxy.RegisterDisplayObject(target, "generalGetFreeBackButton");

		target = DialogContentComponent.recruitGeneralPage.time_1_item.buyButton.gameObject;
		proxy.RegisterDisplayObject(target, "generalGetTime1");

		// The tab at index 2 is registered under the upgrade-tab name, so reordering the tab
		// buttons changes which object guidance points at.
		target = DialogContentComponent.buttonList.buttonList[2].target.gameObject;
		proxy.RegisterDisplayObject(target, "generalUpgradeTabButton");

		target = DialogContentComponent.upgradeAndMergeBasicPage.UpgradeButton;
		proxy.RegisterDisplayObject(target, "generalUpgradeButton");

		target = DialogContentComponent.upgradeGeneralPage.btnUpgradeGeneral.gameObject;
		proxy.RegisterDisplayObject(target, "generalUpgradeConfirmButton");

		// Detail popups in the general list stay off while the task runs, until
		// "stopCurrentGuidanceTask" for "general" turns them back on.
		GeneralListPopupDetailsEnabled = false;

		// The task starts only after all the always-present targets above are registered.
		proxy.StartTask("general", false);
	}

	/// <summary>
	/// Reads and writes the detail-popup flag on the content component's general list, so it needs
	/// a created dialog.
	/// </summary>
	bool GeneralListPopupDetailsEnabled
	{
		get
		{
			return DialogContentComponent.generalList.PopupGeneralDetailEnabled;
		}

		set
		{
			DialogContentComponent.generalList.PopupGeneralDetailEnabled = value;
		}
	}

}
