/*
 * Shows one office-quarter slot as a table cell and handles appointing a general to it. Setting
 * Data redraws the cell in one of three states: locked with the required office level, open but
 * empty, or open with the general's name, level, bonus and price. The appoint button warns when
 * the building is at its top level and every allowed general is owned. Otherwise it opens the save
 * dialog with the slot.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class UnemployedGeneralItem : ListItem {

	/// <summary>
	/// The table view pools cells by this key, so Type must return it for DequeueReusableItem to
	/// hand this cell back.
	/// </summary>
	static public string TypeName = "UnemployedGeneralItem";

	public override string Type
	{
		get { return TypeName; }
	}

	public UILabel slblAppoint;
	public UIImageButton btnAppoint;
	public LoadTexture spriteGeneral;
	public UISprite spLock;
	public UILabel lblGeneralLevel;
	public UILabel lblGeneralPrice;
	public UILabel lblGeneralBonus;
	public UILabel lblGeneralName;
	public UISprite spGold;
	public UILabel lblLockedTip;

	DialogsProxy dlgProxy;

	public override object Data
	{
		get { return data; }
		set {
			data = value;
			// A value that is not a slot, or null, makes SetData return early and leaves the old
			// display.
			SetData(data as OfficeQuarterSlotsVO.OfficeQuarterSlot);
		}
	}
		
	public void OnAppointButtonPressed(){
		if(dlgProxy==null){
			dlgProxy=ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		}
		int currLevel=CityProxy.GetInstance().City.GetMaxBuildingLevel("OfficerQuarter");
		// The top level is the last index, so 10 levels give 9.
		int maxLevel=ManifestProxy.manifestVO.buildings["OfficerQuarter"].levels.Length-1;
		OfficeQuarterProxy officeProxy=ApplicationFacade.Instance.RetrieveProxy("officeQuarterProxy") as OfficeQuarterProxy;
		if (currLevel>=maxLevel && officeProxy.OfficeQuarterSlots.allowed_general_quantity<=officeProxy.OfficeQuarterSlots
			.owned_general_quanity) {
			ConfirmationVO vo=new ConfirmationVO(DI18n.T ("dialogs.general.locakedtip-maxlevel"),DI18n.T ("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null);
			ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
		} else {
			dlgProxy.OpenDialog ("generalSaveDialog", data);
		}
	}

	void SetData(OfficeQuarterSlotsVO.OfficeQuarterSlot slot){
		if (slot == null) {
			return;
		}
		if (slot.opened) {
			spLock.gameObject.SetActive (false);
			if (slot.general == null) {
				ToggleRelateComponent (false);
				lblLockedTip.text = DI18n.T ("dialogs.general.haveappointed");
				spriteGeneral.spriteName = "empty_general";
			} else {
				ToggleRelateComponent (true);
				lblGeneralName.text =DI18n.T("common.name")+ ": " + slot.general.name;
				lblGeneralLevel.text =DI18n.T("dialogs.general.generallevel")+ ": " + slot.general.level.ToString ();
				// Defense is shown when above zero and attack otherwise, so a general never shows
				// both.
				lblGeneralBonus.text = slot.general.defense > 0 ? DI18n.T ("dialogs.general.defensebounus") + ": +" 
					+ slot.general.defense.ToString () + "%" : DI18n.T ("dialogs.general.attackbounus") + ": +"
					+ slot.general.attack.ToString () + "%";
				lblGeneralPrice.text =DI18n.T("dialogs.general.hiringprice")+  ": " + PrivetorUtilities.Utils.FormattedNumber (slot.general.price);
				// The gold icon is placed at the price label's right edge and vertical center, in
				// the parent's space, so it follows text of any length.
				Bounds bounds=NGUIMath.CalculateRelativeWidgetBounds
					(lblGeneralPrice.gameObject.transform.parent,lblGeneralPrice.gameObject.transform);
				spGold.gameObject.transform.localPosition=new Vector3(bounds.max.x,bounds.center.y,0);
				spriteGeneral.spriteName = slot.general.pic_square;
				slblAppoint.text = DI18n.T ("dialogs.general.appoint");
			}
		} else {
			spriteGeneral.spriteName = "empty_general";
			spLock.gameObject.SetActive (true);
			lblLockedTip.text = DI18n.T ("dialogs.general.lockedtip") +": " + slot.need_office_level.ToString();
			ToggleRelateComponent (false);
		}
	}



	private void ToggleRelateComponent(bool flag){
		btnAppoint.gameObject.SetActive (flag);
		lblGeneralName.gameObject.SetActive (flag);
		lblGeneralLevel.gameObject.SetActive (flag);
		lblGeneralPrice.gameObject.SetActive (flag);
		spGold.gameObject.SetActive (flag);
		lblGeneralBonus.gameObject.SetActive (flag);
		// The locked tip always takes the opposite visibility of the general details.
		lblLockedTip.gameObject.SetActive (!flag);
	}
}
