/*
 * Dialog view for saving a general from an office quarter slot. SetData shows the slot general's
 * picture and puts the general's name into the input as the default. The two buttons raise
 * saveButtonPressed or cancelButtonPressed with the dialog as sender, so validation and closing
 * are left to whoever subscribes.
 */
using System;
using PrivetorUtilities;
using UnityEngine;

public class GeneralSaveDialog : MonoBehaviour
{
	public UILabel slblCancel;
	public UILabel slblSave;
	public UILabel lblSaveTips;
	public UIInput inputName;
	public LoadTexture spriteGeneral;
	public OfficeQuarterSlotsVO.OfficeQuarterSlot slot;
	
	
	public GeneralSaveDialog()
	{
	}

	
	public void Awake() {
		this.slblCancel.text = DI18n.T("common.cancel");
		this.slblSave.text = DI18n.T("common.save");
	}
	
	
	public void OnSaveButtonPressed() {
		if(this.saveButtonPressed != null) {
			this.saveButtonPressed(this, System.EventArgs.Empty);
		}
	}
	
	public void OnCancealButtonPressed() {
		if(this.cancelButtonPressed != null) {
			this.cancelButtonPressed(this, System.EventArgs.Empty);
		}
	}
	
	public void SetData(OfficeQuarterSlotsVO.OfficeQuarterSlot slot) {
		this.slot = slot;
		this.spriteGeneral.spriteName = slot.general.pic_square;
		this.inputName.label.text = string.Empty;
		this.inputName.text = slot.general.name;
	}
	
	public event EventHandler saveButtonPressed;
	public event System.EventHandler cancelButtonPressed;
}
