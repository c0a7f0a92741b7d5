/*
 * Lists the alliance shop items and buys them with alliance tokens. Open reads the current items
 * from the alliance base, shows the player's token balance and sets the drag bounds from the item
 * count. It then rebuilds the grid rows, first destroying the rows kept in objlist. Buying an item
 * posts one unit to the server. On success it copies the returned alliance and player state into
 * the proxies and shows a toaster. Success and failure both rebuild the list so the buy buttons
 * match the new balance. OpenPageAt only raises changeCurrentIndex and records the index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DI18n = PrivetorUtilities.DI18n;

public class AllianceShopListEx : MonoBehaviour, IUIPage
{
    public delegate void ChangeCurrentIndex(int index);

    public delegate void ShowAllHandler(bool showAll);

    public event EventHandler clickItemHandler;

    public event ChangeCurrentIndex changeCurrentIndex;
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    public TableView tableView;
    public UIDraggablePanel theDragPanel;
    public AllianceShopListItem itemTemplate;
    public AllianceShopListItemInfoPanel infoPanel;
    public int currentIndexRow;
    protected AllianceBaseManifestResponse allianceBaseMainfestVO;
    public UILabel currentOwnToken;
    public ShowAllHandler showAllHandler;
    public List<AllianceShopItem> currentShoplist;

    public UILabel noShopItemTitle;
    public UIGrid grid;
    object data;

    /// <summary>
    /// Starts at 1, and OpenCurrentPage re-sends it as it stands.
    /// </summary>
    protected int currentIndex = 1;

    #region IUIPage implementation

    public virtual object Data
    {
        get { return this.data; }
        set { this.data = value; }
    }

    public virtual void Open()
    {
        UpdateAlliance();             
    }
    private void UpdateAlliance()
    {
        currentShoplist = AllianceBaseProxy.Instance.GetCurrentShopItem(AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items);
        if (currentOwnToken != null)
        { currentOwnToken.text = PlayerProxy.Instance.PlayerVO.alliance_tokens.ToString();}
        // More than 4 items turn off customizeBounds. With 4 or fewer items, for example 3, it is
        // turned on.
        if (currentShoplist.Count > 4)
        {
            theDragPanel.customizeBounds = false;
        }
        else
        {
            theDragPanel.customizeBounds = true;
        }
        currentOwnToken.text = PlayerProxy.Instance.PlayerVO.alliance_tokens.ToString();
        // With no items, the old rows are cleared only when noShopItemTitle is set. Otherwise they
        // stay on screen.
        if (currentShoplist.Count == 0)
        {
            if (noShopItemTitle != null)
            {
                noShopItemTitle.gameObject.SetActive(true);
                UpdateAllianceShopItem();
            }
        }
        else 
        {
			UpdateAllianceShopItem();
            noShopItemTitle.gameObject.SetActive(false);
        }

    }
    protected void UpdateAllianceShopItem()
    {
		// Destroys the previous rows first, so repeated Opens do not add duplicate rows.
		if(objlist.Count > 0)
		{
			foreach(var obj in objlist)
			{
				UnityEngine.Object.DestroyObject(obj.gameObject);
			}
			objlist.Clear();
		}
        for (int i = 0; i < currentShoplist.Count; i++)
        {
            var currentItem = tableView.CreatNewItem(itemTemplate) as AllianceShopListItem;
            currentItem.transform.parent = grid.transform;
            currentItem.ShopItemHandler += HandleShopDlgshopListBuyItemHandler;
            currentItem.Data = currentShoplist[i];
            currentItem.UpdateContent();
            currentItem.SetNullLock();
            currentItem.currentToken.text = currentShoplist[i].token.ToString();
            currentItem.btnBg.gameObject.SetActive(false);
            // The buy button is disabled only when the price is above the balance: a price of 50
            // with 50 tokens can still be bought.
            if(currentShoplist[i].token > PlayerProxy.Instance.PlayerVO.alliance_tokens)
            {
                currentItem.buyButton.GetComponent<UIImageButton>().isEnabled = false;
            }
			objlist.Add(currentItem.gameObject);
        }

        // Lays out the new children at once and also flags the grid to lay out again.
        grid.Reposition();
        grid.repositionNow = true;
    }

    private void RemoveAllianceShopitem()
    {
    }

    public void HandleShopDlgshopListInfoItemHandler(object sender, EventArgs e)
    {
        this.clickItemHandler(this, e);
    }

    /// <summary>
    /// e must be a ListItem.ItemEventArgs whose body is an AllianceShopItem. Each purchase requests
    /// an amount of 1.
    /// </summary>
    protected virtual void HandleShopDlgshopListBuyItemHandler(object sender, EventArgs e)
    {
        RemoveAllianceShopitem();
        var list = e as ListItem.ItemEventArgs;
        var item = list.body as AllianceShopItem;
        string url = "alliance_bases/shop_buy";
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters["alliance_id"] = PlayerProxy.Instance.PlayerVO.alliance.id.ToString();
        parameters["thing"] = item.name;
        parameters["amount"] = "1";
        DServerConnection.instance.Post<AllianceDonateVO>(url, parameters, delegate(AllianceDonateVO response)
          {
              if (response.status)
              {
				  // On success the alliance resources and items, the player's items, the capital's
				  // resources and the token balance are all replaced from the response before the
				  // list is rebuilt.
				  AllianceBaseProxy.Instance.AllianceBaseInstanceVO.resources = response.result.alliance.resources;
				  AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items = response.result.alliance.items;
                  PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.player.items);
                  CityProxy.GetInstance().UpdateCapitalRessources(response.result.player.resources);
                  PlayerProxy.Instance.PlayerVO.alliance_tokens = response.result.player.alliance_tokens;
                  var args = new Dictionary<string, object>();
                  args["item_name"] = DI18n.T("items." + item.name.ToLower() + ".name");
                  ToasterProxy.ShowToaster(DI18n.T("toaster.itembuy", args), "toaster_i");
                  UpdateAlliance();
              }
              else
              {
                  var dialog = new ConfirmationVO(response.error_msg, DI18n.T("confirm.error.title"),
                                                  true, 2, string.Empty, null,
                                                  null, true);
                  ApplicationFacade.Instance.PopupConfirmDialog(dialog);
                  // The list is rebuilt after a failure as well, so the rows reflect the current
                  // state.
                  UpdateAlliance();
              }
          }, null, true);
    }

    public void OpenCurrentPage()
    {
        OpenPageAt(currentIndex, data);
    }

    protected void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
    {
        OpenPageAt(args.SelectedButtonIndex);
    }

    public void OpenPageAt(int index, object data = null)
    {
        // A negative index becomes 0, so -1 opens page 0. There is no upper bound.
        index = index < 0 ? 0 : index;
        if (changeCurrentIndex != null)
        {
            changeCurrentIndex(index);
        }
        currentIndex = index;
    }

    public virtual void Close()
    {

    }
    #endregion
    #region DynamicList
	/// <summary>
	/// Holds the row objects made by UpdateAllianceShopItem so the next rebuild can destroy them.
	/// </summary>
	public List<GameObject> objlist = new List<GameObject>();
    #endregion
}
