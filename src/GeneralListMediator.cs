/*
 * Binds the general list page of the general dialog. On "generalDialogOpened" it fills the list
 * from GeneralProxy and wires the sort, detail-popup and open callbacks; on "generalDialogClosed"
 * it drops its references. Sorting opens the filter dialog, whose result comes back as
 * "general_filter_closed". The detail popup opens "GNEERAL_DETAIL" with upgrade and merge handlers
 * that switch the general dialog to those pages.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class GeneralListMediator : Mediator
{
	public new const string NAME = "generalListMediator";
	GeneralDialog generalDialog;
	GeneralList generalList;

	public GeneralListMediator() : base(NAME)
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();
		interests.Add("generalDialogOpened");
		interests.Add("generalDialogClosed");
		interests.Add("general_filter_closed");
		return interests;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);

		switch (notification.Name) {
		case "generalDialogOpened":
			generalDialog = notification.Body as GeneralDialog;
			generalList = (notification.Body as GeneralDialog).generalList;
			generalList.Init(GeneralProxy.Instance.generals);
			// These callbacks are reassigned on every open, so each new dialog's list reports back
			// to this mediator.
			generalList.sortHandler = SortHandler;
			generalList.popupGeneralDetail = PopupGeneralDetail;
			generalList.OpenHandler = Open;
			break;

		case "generalDialogClosed":
			generalDialog = null;
			generalList = null;
			break;
		
		case "general_filter_closed":
			// The filter goes to the list bound at the last open; the list is redrawn only after
			// the new filter is set.
			this.generalList.SetFilter(notification.Body as UI_Filter_option);
			this.generalList.UpdateUI();
			break;
		}
	}

	void SortHandler(UI_General_option option, UI_Filter_option filter_option) {
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("GENERAL_FILTER_DIALOG", new UI_filter_wapper(option, filter_option));
	}

	void PopupGeneralDetail(GeneralVO vo, bool upgradeAndMerge)
	{
		DialogsProxy dialogsProxy = this.Facade.RetrieveProxy("dialogs") as DialogsProxy;
		// hasUpgradeAndMerge decides which buttons the detail dialog shows. The two handlers run
		// in this mediator and use the generalDialog bound at open.
		dialogsProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest {
			hasUpgradeAndMerge = upgradeAndMerge,
			general = vo,
			ClickUpgradeHandler = OpenUpgrade,
			ClickMergeHandler = OpenMerge
		});
	}

	void OpenUpgrade(GeneralVO vo)
	{
		// The list page ID is added to the dialog's poolList before the upgrade page opens.
		// MergeGeneralMediator does the same with its own page ID before it opens the list.
		generalDialog.poolList.Add("generalListId");
		generalDialog.OpenPage("upgradeGeneralId", new UpgradeGeneralPage.OpenRequest {
			general = vo
		});
	}

	void OpenMerge(GeneralVO vo)
	{
		generalDialog.poolList.Add("generalListId");
		generalDialog.OpenPage("mergeGeneralId", new MergeGeneralPage.OpenRequest {
			general = vo
		});
	}

	/// <summary>
	/// Sets the list capacity from the OfficerQuarter building's level through the manifest proxy.
	/// If there is no city or no such building, it returns and the capacity is left unchanged.
	/// </summary>
	void Open()
	{
		GeneralManifestProxy manifestProxy = this.Facade.RetrieveProxy("GeneralManifestProxy") as GeneralManifestProxy;
		CityDetail city = CityProxy.instance.City;
		if (city == null) {
			return;
		}
		BuildingVO building = city.GetBuildingByType("OfficerQuarter");
		if (building == null) {
			return;
		}
		
		generalList.SetCapacity(manifestProxy.GetOfficerQuarterCapacity(building.level));
	}
}
