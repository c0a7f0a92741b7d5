/*
 * Settings section showing the about, version, terms and policy labels, filled in Start with the
 * strings DI18n.T returns for fixed keys, with its three arrow sprites hidden. Its three private
 * handlers each raise one event (privacy, service or version), passing itself as sender and
 * EventArgs.Empty, so listeners decide what each entry opens.
 */
using System;
using UnityEngine;

public class AboutSettings : MonoBehaviour {
    public UIButton btnPrivacy;
    public UIButton btnService;
    public UIButton btnVersion;
    public UILabel lblVersion;
    public UILabel lblAbout;
    public UILabel lblVerDesc;
    public UILabel lblPolicy;
    public UILabel lblTerms;
    public UISprite arrow1;
    public UISprite arrow2;
    public UISprite arrow3;
	
	/// <summary>
	/// Raised by OnPrivacy, OnService and OnVersion respectively.
	/// </summary>
	public event EventHandler PrivacyHandler;
    public event EventHandler ServiceHandler;
    public event EventHandler VersionHandler;

    // Use this for initialization
    public void Start () {
        lblAbout.text = PrivetorUtilities.DI18n.T("dialogs.settings-about");
        lblVerDesc.text = PrivetorUtilities.DI18n.T("dialogs.settings.version");
        lblTerms.text = PrivetorUtilities.DI18n.T("dialogs.settings.terms");
        lblPolicy.text = PrivetorUtilities.DI18n.T("dialogs.settings.policy");
        // Each arrow is optional; a null reference is skipped rather than hidden.
        if (arrow1 != null)
            arrow1.gameObject.SetActive(false);
        if (arrow2 != null)
            arrow2.gameObject.SetActive(false);
        if (arrow3 != null)
            arrow3.gameObject.SetActive(false);
    }

    private void OnPrivacy() {
        this.PrivacyHandler(this, EventArgs.Empty);
    }

    private void OnService() {
        this.ServiceHandler(this, EventArgs.Empty);
    }

    private void OnVersion() {
        this.VersionHandler(this, EventArgs.Empty);
    }
}
