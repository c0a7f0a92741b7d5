/*
 * Supplies a table view with the alliance exchange shop's rows. Open shows the player's alliance
 * token count and loads the exchangeable items for the current exchange conditions into
 * currentShoplist. It then registers ItemForRowAtIndex, shopNumOfRows and ItemHeight as the
 * table's callbacks. The table takes its row count from the purchases list and fills each row from
 * currentShoplist. The callbacks are only assigned in Open, so the rows depend on Open having run.
 */
using System;
using PureMVC.Patterns;
using PrivetorUtilities;

public class AllianceShopListInfoEx : AllianceShopListEx
{
    public AllianceShopListInfoEx()
    {
    }
  

    protected IListItem ItemForRowAtIndex(TableView tableView, int index)
    {
        // A pooled cell is reused when one is available; only newly created cells get their
        // handlers and visibility setup below, so that setup happens once per cell.
        AllianceShopListItem cell = tableView.DequeueReusableItem(DListItem.TypeName) as AllianceShopListItem;
        if (cell == null)
        {
            cell = tableView.CreatNewItem(itemTemplate) as AllianceShopListItem;
            cell.ShopItemHandler += new EventHandler(HandleShopDlgshopListBuyItemHandler);
            cell.ShopItemInfoHandler += new EventHandler(HandleShopDlgshopListInfoItemHandler);
            cell.btnBg.gameObject.SetActive(true);
            cell.gemGroup.SetActive(false);
            cell.ownLabel.gameObject.SetActive(false);
            cell.exchangeBtn.gameObject.SetActive(true);

            if (cell.exchangeBtn != null)
            {
                cell.exchangeBtn.gameObject.SetActive(false);
            }
     
          
            cell.buyButton.gameObject.SetActive(false);


        }
        // An out-of-range index returns the cell without new data, so a reused cell keeps whatever
        // its previous row set.
        if (index >= 0 && index < AllianceBaseProxy.Instance.FormInfo.purchases.Count)
        {
            cell.Data = currentShoplist[index];
            cell.UpdateContent();
            cell.currentToken.text = currentShoplist[index].token.ToString();
        }
        return cell;
    }

    private int shopNumOfRows(TableView tableView)
    {
        return AllianceBaseProxy.Instance.FormInfo.purchases.Count;
    }

    private float ItemHeight(TableView tableView, int index)
    {
        // Every row has the same height, 240, whatever the index.
        return 240;
    }

    public override void Open()
    {
        if (currentOwnToken != null)
        {
            currentOwnToken.text = PlayerProxy.Instance.PlayerVO.alliance_tokens.ToString();
        }

        if (noShopItemTitle != null)
        {
            noShopItemTitle.gameObject.SetActive(true);
        }
        currentShoplist = AllianceBaseProxy.Instance.GetCurrentExchangeShopItem(AllianceBaseProxy.Instance.FormInfo.exchange_conditions);
        tableView.itemForRowAtIndexPath = ItemForRowAtIndex;
        tableView.numOfRows = shopNumOfRows;
        tableView.heightForRowAtIndexPath = ItemHeight;
    }
}
