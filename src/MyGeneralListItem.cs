/*
 * One row of the general list. Setting Data fills the labels, slider and picture from a GeneralVO.
 * Dismiss first shows a confirmation whose confirm callback asks the proxy to dismiss this general
 * and shows a toast on success. Rename opens the rename dialog with this row's general.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class MyGeneralListItem : ListItem
{
    public static string 	TypeName = "MyGeneralListItem";
    public bool 			isSelected = false;
    public UILabel			lblGeneralName;
	public UILabel          lblGeneralLevel;
	public UILabel          lblGeneralBonus;
	public UILabel			lblAvaailable;
	public UILabel			lblDismiss;
	public UILabel			lblRename;
	public UIImageButton	btnRename;
	public UIImageButton 	btnDismiss;
    public LoadTexture      spriteGeneral;
    public UISlider         pbGeneralProgress;
	public GameObject		dismissDLGPrefab;
	public override string Type
	{
		get { return TypeName; }
	}
	private GeneralVO 					_general;
	private DialogsProxy 				dlgProxy;
	
	
	public override object Data {
		get {return data;}
		set {
			data = value;
			SetData(data as GeneralVO);
		}
	}
	
	public void OnDismissButtonPressed() {
		ConfirmationVO confirmation = new ConfirmationVO(DI18n.T("dialogs.general.dismiss-desc"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, DI18n.T("common.dismiss"), new ConfirmationVO.ConfirmCallback(OnOkButtonPressed));
		ApplicationFacade.Instance.SendNotification("showConfirmation", confirmation);
	}
	
	public void OnOkButtonPressed() {
		OfficeQuarterProxy proxy = ApplicationFacade.Instance.RetrieveProxy("officeQuarterProxy") as OfficeQuarterProxy;
		// Uses the _general set by the last SetData, so the row must have had Data assigned first.
		proxy.DismissGeneral(this._general.id.ToString(), delegate(DeleteGenerealResponse response) {
			ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
			toasterProxy.ShowMessage(DI18n.T("toaster.generaldismissed"), "toaster_i");
		});
	}
	
	public void OnRenameButtonPressed() {
		Dictionary<string, object> args = new Dictionary<string, object>();
		args["target"] = "general";
		// Passes data as set through the Data property, which is the same object as _general.
		args["general"] = data;
		this.DlgProxy.OpenDialog("generalRenameDialog", args);
	}
	
	private void SetData(GeneralVO general) {
		_general = general;
		this.lblDismiss.text = DI18n.T("dialogs.general.dismiss");
		this.lblRename.text = DI18n.T("dialogs.general.rename");
		lblGeneralName.text = DI18n.T("dialogs.general.generalname") + ": " + general.name;
		lblGeneralLevel.text = DI18n.T("dialogs.general.generallevel") + ": " + general.level.ToString();
		// Example: an attack general with Bonus 15 shows the attack bonus text followed by ":
		// +15%".
		lblGeneralBonus.text = (general.IsAttack ? DI18n.T("dialogs.general.attakbonus") : DI18n.T("dialogs.general.defensebonus")) + ": +" + general.Bonus.ToString() + "%";
		pbGeneralProgress.sliderValue = general.progress_percent;
		spriteGeneral.spriteName = general.pic_square;
		
		// The default general cannot be dismissed, so its button is hidden. The else branch shows
		// it again when a reused row gets another general.
		if(general.is_default) {
			btnDismiss.gameObject.SetActive(false);
		} else {
			btnDismiss.gameObject.SetActive(true);
		}
		
		if(general.is_marched) {
			this.lblAvaailable.text = DI18n.T("dialogs.general.unavailable");
		} else {
			this.lblAvaailable.text = DI18n.T("dialogs.general.available");
		}
	}
	
	public DialogsProxy DlgProxy
	{
		get 
		{
			// Looks the proxy up once on first use and reuses it after that.
			return dlgProxy == null ? (dlgProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy) : dlgProxy;
		}
	}
}
