/*
 * Connects GeneralSaveDialog to the office quarter proxy. When the dialog is created, it fills the
 * view from the request's slot, writes a quota tip and subscribes to the two button events. Save
 * checks the name length, then asks the proxy to appoint the general. The dialog is closed in the
 * success callback.
 */
using System.Collections.Generic;
using PrivetorUtilities;

public class GeneralSaveDialogMediator : DialogMediator<GeneralSaveDialog>
{
	public new const string NAME = "generalSaveDLG";
	private GeneralSaveDialog dlg;
	
	
	public GeneralSaveDialogMediator() : base(NAME, "generalSaveDialog") 
	{
	}
	
	override protected void OnDialogCreated(DialogOpeningRequestVO request) 
	{
		base.OnDialogCreated(request);
		if(Dialog != null) {
			this.dlg = DialogContentComponent;
			OfficeQuarterSlotsVO.OfficeQuarterSlot data = request.Data as OfficeQuarterSlotsVO.OfficeQuarterSlot;
			dlg.SetData(data);
			OfficeQuarterProxy proxy = Facade.RetrieveProxy("officeQuarterProxy") as OfficeQuarterProxy;
			OfficeQuarterSlotsVO slotData = proxy.OfficeQuarterSlots;
			
			Dictionary<string, object> d = new Dictionary<string, object>();
			d.Add("own", slotData.owned_general_quanity.ToString());
			// more is the remaining quota: allowed 5 and owned 3 give own 3 and more 2.
			d.Add("more", (slotData.allowed_general_quantity - slotData.owned_general_quanity).ToString());
			dlg.lblSaveTips.text = DI18n.T("dialogs.general.youhave", d);
			
			dlg.saveButtonPressed += OnSaveButtonPressed;
			dlg.cancelButtonPressed += OnCancealButtonPressed;
		}
	}
	
	private void OnSaveButtonPressed(object sender, System.EventArgs e) {
		// The length check uses the name without leading white space, and that length must fall
		// within 2 to 10. Otherwise an error confirmation is shown and the proxy is not called.
		if(!Validations.ValidStringLength(this.dlg.inputName.text.TrimStart(new char[]{}), 2, 10)) {
			ConfirmationVO confirmation = new ConfirmationVO(DI18n.T("confirm.namelen.general"), DI18n.T("confirm.error.title"), true, ConfirmationVO.CONFIRM_BIT);
			SendNotification("showConfirmation", confirmation);
			return;
		}
		
		OfficeQuarterProxy proxy = ApplicationFacade.Instance.RetrieveProxy("officeQuarterProxy") as OfficeQuarterProxy;
		proxy.AppointGeneral(this.dlg.slot.general.id, this.dlg.inputName.text, delegate(CreateGenerealResponse response) {
			ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
			toasterProxy.ShowMessage(DI18n.T("toaster.generalhired"), "toaster_i");
			
			DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			// Closes by the same ID that was passed to the base constructor, rather than whatever
			// dialog is current.
			dialogsProxy.CloseDialogByID("generalSaveDialog");
		});
	}
	
	private void OnCancealButtonPressed(object sender, System.EventArgs e) {
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.CloseCurrentDialog();
	}
}
