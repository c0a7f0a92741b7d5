/*
 * HD/SD toggle for device settings. Open copies GameSettings.HdSetting into the checkbox and
 * on/off labels and sets the open flag. Later checkbox changes go through OnCheck, which stores
 * the new value through ChangeStatus and reports it to deviceCheck. Revert flips the checkbox back
 * while the revert flag makes OnCheck ignore the change, so the undo is stored but not reported.
 */
using UnityEngine;

public class DeviceSettingsDetail : MonoBehaviour {
    public delegate void DeviceHdCheck(bool b);
    public DeviceHdCheck deviceCheck;
    public UICheckbox cbx;
    public UILabel lbl0On;
    public UILabel lbl0Off;
    public UILabel lblDevice;
    public UILabel lblDesc;
    public bool open;
    public bool revert;
	
	private void Awake()
    {
        this.lbl0On.text = PrivetorUtilities.DI18n.T("common.hd");
        this.lbl0Off.text = PrivetorUtilities.DI18n.T("common.sd");
        this.lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.settings.devicedesc");
        this.lblDevice.text = PrivetorUtilities.DI18n.T("dialogs.settings.device");
    }

    private void OnCheck()
    {
        // Ignores checks before Open has run and any made while Revert is running; without the
        // revert test, Revert's flip would be reported to deviceCheck as a new choice.
        if (!this.open || this.revert)
        {
            return;
        }
        this.ChangeStatus();
        this.deviceCheck(this.cbx.isChecked);
    }

    public void Open()
    {
        if (!GameSettings.HdSetting)
        {
            this.cbx.isChecked = false;
        }
        else
        {
            this.cbx.isChecked = true;
        }
        this.lbl0On.gameObject.SetActive(this.cbx.isChecked);
        this.lbl0Off.gameObject.SetActive(!this.cbx.isChecked);
        this.open = true;
    }

    public void Revert()
    {
        this.revert = true;
        this.cbx.isChecked = !this.cbx.isChecked;
        this.ChangeStatus();
        this.revert = false;
    }

    private void ChangeStatus()
    {
        this.lbl0On.gameObject.SetActive(this.cbx.isChecked);
        this.lbl0Off.gameObject.SetActive(!this.cbx.isChecked);
        if (this.cbx.isChecked)
        {
            GameSettings.SetHdSetting(1);
        }
        else
        {
            GameSettings.SetHdSetting(0);
        }
    }
}
