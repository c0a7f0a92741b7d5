using System;

using UnityEngine;

/// <summary>
/// A tabbed store dialog. Awake instantiates a details page and a list page from prefabs and adds
/// them to TopTabPanel under localized titles. Setting Data forwards the value to the details page.
/// Open and Close do nothing.
/// </summary>
public class AllianceStoreDialog : SliderSwapPanel, IUIPage
{
    #region Properties
    public TabPanel TopTabPanel;

    public AllianceStoreInfoDialog DetailsPrefab;
    public AllianceStoreListPanel StoreListPrefab;

    private AllianceStoreInfoDialog DetailsPanel;
    private AllianceStoreListPanel StoreListPanel;

    private object data;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    

    void Awake()
    {
        // Outside play mode no pages are created, and DetailsPanel stays unset.
        if (!Application.isPlaying) return;

        DetailsPanel = Instantiate(DetailsPrefab) as AllianceStoreInfoDialog;
        StoreListPanel = Instantiate(StoreListPrefab) as AllianceStoreListPanel;




        // The first argument is the page key; the second is the localized tab title.
        TopTabPanel.AddPage("FortressDetail", PrivetorUtilities.DI18n.T("common.details"), DetailsPanel.gameObject);
        TopTabPanel.AddPage("FortressConquest", PrivetorUtilities.DI18n.T("dialogs.tab.log"), StoreListPanel.gameObject);


    }

    #endregion Properties

    #region Methods
    public object Data
    {
        get { return data; }
        set
        {
            // Forwarding needs DetailsPanel, which exists only after Awake has run in play mode.
            data = value;
            (DetailsPanel.GetComponent<AllianceStoreInfoDialog>()).Data=value;
          
        }
    }

    public void Open()
    {
     
    }

    public void Close()
    {

    }

    #endregion Methods
}
