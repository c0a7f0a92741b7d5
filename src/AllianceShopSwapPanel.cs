using System;

using UnityEngine;

/// <summary>
/// A two-page slider for the alliance shop. Awake instantiates the list and detail prefabs, adds
/// them as pages 0 and 1, and subscribes to clicks on the list. A click passes the clicked
/// AllianceShopItem to the detail panel, whose Data setter refreshes it, then slides to page 1.
/// Open returns to the list page and resets its row index when another page is showing, then
/// reloads the table.
/// </summary>
public class AllianceShopSwapPanel : SliderSwapPanel, IUIPage
{
    
    [HideInInspector]
    public AllianceShopListInfoEx AllianceShopList;

    [HideInInspector]
    public AllianceShopListItemInfoPanel AllianceShopDetail;
 
    public AllianceShopListInfoEx AllianceShopListPrefab;
    public AllianceShopListItemInfoPanel AllianceShopDetailPrefab;
 


    private object data;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

  



     public override void Awake()
    {
        base.Awake();
        // In edit mode only the base Awake runs, so no page instances are created outside play.
        if (!Application.isPlaying) return;

        AllianceShopList = Instantiate(AllianceShopListPrefab) as AllianceShopListInfoEx;
        AllianceShopDetail = Instantiate(AllianceShopDetailPrefab) as AllianceShopListItemInfoPanel;
       
    
        AddPageAt(0, "allianceShopList", AllianceShopList.gameObject);
        AddPageAt(1, "allianceShopDetail", AllianceShopDetail.gameObject);
       
       
        AllianceShopList.clickItemHandler += ClickAllianceShopListItemHandler;
     

    }
    void ClickAllianceShopListItemHandler(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        // The clicked row's body must be an AllianceShopItem, since the detail panel reads its
        // fields as soon as it is assigned.
        AllianceShopItem data = args.body as AllianceShopItem;
        

            // The detail page is filled before it slides in.
            AllianceShopDetail.Data = data;

            OpenPageAt(1, null);


    }




    #region Properties

    /// <summary>
    /// Stored only; nothing here forwards it to either page.
    /// </summary>
    public virtual object Data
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

    #endregion Properties

    #region Methods

    public virtual void Open()
    {
        if (CurrentPageID != "allianceShopList")
        {
            OpenPageAt(0, null);
            AllianceShopList.currentIndexRow = 0;

        }

        // Checked again after the switch, so the table reloads only when the list page is current.
        if (CurrentPageID == "allianceShopList")
        {
            AllianceShopList.tableView.ReloadData();

        }
    }

    public virtual void Close()
    {

    }

    #endregion Methods
}
