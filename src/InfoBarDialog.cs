/*
 * Builds a tabbed info bar dialog. In play mode, Awake instantiates the event and version page
 * prefabs and inserts their gameObjects into the tab panel at positions 0 and 1, titled with
 * localized subtitles. Open, Close and Update do no work beyond the play-mode check, and Data only
 * stores what is assigned. The static Show asks the dialogs proxy to open the dialog registered as
 * "infoBarDlg".
 */
using UnityEngine;
using System;
using PureMVC.Patterns;
using PrivetorUtilities;

public class InfoBarDialog : MonoBehaviour, IUIPage {

    public const string OFFER_PAGE_ID = "offerpageid";
    public const string EVENT_PAGE_ID = "eventpageid";
    public const string VERSION_PAGE_ID = "versionpageid";

    [HideInInspector]
    public InfoBarOfferPage offerPage;
    [HideInInspector]
    public InfoBarEventPage eventPage;
    [HideInInspector]
    public InfoBarVersionPage versionPage;

    public TabPanel tabPanel;

    public InfoBarOfferPage offerPrefab;
    public InfoBarEventPage eventPrefab;
    public InfoBarVersionPage versionPrefab;

    private System.Object data;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    public void Open() 	{
    }



    public void Close() {
    }

    public void Awake() {
        if(!Application.isPlaying) return;

        eventPage = Instantiate(eventPrefab) as InfoBarEventPage;
        versionPage = Instantiate(versionPrefab) as InfoBarVersionPage;


        // The page id constants are the keys the tab panel stores for each tab. Both prefabs must
        // be assigned in the inspector before Awake runs.
        tabPanel.AddPageAt(0, EVENT_PAGE_ID, DI18n.T("infobar.name.subtitle1"), eventPage.gameObject);
        tabPanel.AddPageAt(1, VERSION_PAGE_ID, DI18n.T("infobar.name.subtitle2"), versionPage.gameObject);
    }

    public void Update() {
        if(!Application.isPlaying) return;
    }

    /// <summary>
    /// The defaultpage string is handed to OpenDialog as its second argument, and wait is forwarded
    /// as the last one.
    /// </summary>
    public static void Show(String defaultpage, bool wait = false) {
        var dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogs.OpenDialog("infoBarDlg", defaultpage, false, null , false, wait);
    }

}
