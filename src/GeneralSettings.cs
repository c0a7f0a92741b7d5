/*
 * General settings panel with SFX and music toggles and language and device entries. Awake hides
 * the arrow sprites and, on low-memory devices, hides the device row and shortens the background.
 * InitUI then sets the texts and loads both checkbox states from GameSettings. Each toggle handler
 * keeps its on/off labels in step with its checkbox and raises the matching event, except on the
 * first call for that checkbox.
 */
using UnityEngine;
using System;

public class GeneralSettings : MonoBehaviour {

    public UILabel lblGeneral;
    public UILabel lblSound;
    public UILabel lblMusic;
    public UILabel lblSfxOn;
    public UILabel lblSfxOff;
    public UILabel lblMusicOn;
    public UILabel lblMusicOff;
    public UILabel lblLanguage;

    public UICheckbox cbxSfx;
    public UICheckbox cbxMusic;

    public UISprite arrow;
    public UISprite arrow1;
    public GameObject deviceObj;
    public UILabel lblDevice;
    public UISprite bg;
	
	public event EventHandler ActivateSFXHandler;
    public event EventHandler ActivateMusicHandler;
    public event EventHandler SetLanguageHandler;
    public event EventHandler SetDeviceHandler;
	
    /// <summary>
    /// The first OnActivateMusic call only updates the labels and sets this flag; later calls also
    /// raise ActivateMusicHandler.
    /// </summary>
    public bool openMusic = false;
    /// <summary>
    /// The same one-call gate, for OnActivateSFX and ActivateSFXHandler.
    /// </summary>
    public bool openSound = false;
	
    void Awake() {

        if (arrow != null)
            arrow.gameObject.SetActive(false);
        if (arrow1 != null)
            arrow1.gameObject.SetActive(false);

        if (PrivetorUtilities.Utils.IsLowMemoryDevice) {
            deviceObj.SetActive(false);
            // Keeps x and z and sets the background's y scale to 180, since the device row is
            // hidden.
            bg.transform.localScale = new Vector3(bg.transform.localScale.x, 180, bg.transform.localScale.z);

        }
    }

	public void InitUI () {
		lblSound.text = PrivetorUtilities.DI18n.T("dialogs.settings.sfx");
        lblMusic.text = PrivetorUtilities.DI18n.T("dialogs.settings.music");
        lblGeneral.text = PrivetorUtilities.DI18n.T("dialogs.settings.general");
		lblLanguage.text = PrivetorUtilities.DI18n.T("dialogs.settings.language");
        lblDevice.text = PrivetorUtilities.DI18n.T("dialogs.settings.device");
		
        cbxSfx.isChecked = GameSettings.GetSFX();
		cbxMusic.isChecked = GameSettings.GetMusic();
		
		// Both toggles share the same on and off texts.
		lblSfxOn.text  = lblMusicOn.text  = PrivetorUtilities.DI18n.T("common.on");
		lblSfxOff.text = lblMusicOff.text = PrivetorUtilities.DI18n.T("common.off");
	}
	
	private void OnActivateSFX()
	{
		lblSfxOn.gameObject.SetActive (cbxSfx.isChecked);
		lblSfxOff.gameObject.SetActive (!cbxSfx.isChecked);
		
        if (!openSound) {
            openSound = true;
            return;
        }
        this.ActivateSFXHandler(this, EventArgs.Empty);
	}
	
	private void OnActivateMusic()
	{
        lblMusicOn.gameObject.SetActive(cbxMusic.isChecked);
        lblMusicOff.gameObject.SetActive(!cbxMusic.isChecked);
		
		if (!openMusic) {
            openMusic = true;
            return;
        }
        this.ActivateMusicHandler(this, EventArgs.Empty);
	}
	
	private void OnSetLanguage()
	{
        this.SetLanguageHandler(this, EventArgs.Empty);
	}
	
	private void OnSetDevice()
    {
        this.SetDeviceHandler(this, EventArgs.Empty);
	}
}
