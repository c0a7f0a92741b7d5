/*
 * Fills the rank page of the dummy item dialog with a leaderboard table, five reward slots and the
 * player's own rank row. Opening binds the table view's row callbacks to this mediator and places
 * a template item in each reward slot. A "dummyitemranklist" result either shows the no-data label
 * or stores the ranks and player info, reloads the table, fills the slots from the current event's
 * dummy_list and builds the self rank row. The table callbacks read the stored _ranks, which
 * persist across dialog closes.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class DummyItemRankMediator : PureMVC.Patterns.Mediator {

    public new const string NAME = "dummyItemRankMediator";
    private DummyItemDialog _dummyItemDialog;
    /// <summary>
    /// Null until the first non-empty result, when GetItemCount reports zero rows; it is not
    /// cleared on close or on an empty result.
    /// </summary>
    private List<DummyItemProxy.RankResponseVO.RankVO> _ranks;

    private DummyItemProxy.DummyItemPlayerInfo _playerInfo;

    public DummyItemRankMediator() : base(NAME) {}

    public override void OnRegister() {
        base.OnRegister();
    }
	
    public override IList<string> ListNotificationInterests() {
        IList<string> notificationList = base.ListNotificationInterests();
        notificationList.Add("dummyItemDialogOpened");
        notificationList.Add("dummyItemDialogClosed");
        notificationList.Add("dummyitemranklist");
        return notificationList;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        base.HandleNotification(notification);
        switch(notification.Name) {
            case "dummyItemDialogOpened":
                _dummyItemDialog = notification.Body as DummyItemDialog;

                DummyItemRankPage dummyItemRankPage = _dummyItemDialog.rankPage.dummyItemRankPage;
                // The callbacks are bound on every open because each open may supply a different
                // page instance.
                dummyItemRankPage.tvRanks.itemForRowAtIndexPath = GetItem;
                dummyItemRankPage.tvRanks.numOfRows = GetItemCount;
                dummyItemRankPage.tvRanks.heightForRowAtIndexPath = ItemHeight;

                // New slot items are instantiated on every open, parented under items[0] to
                // items[4].
                InitDummyItems();
                break;
            case "dummyItemDialogClosed":
                _dummyItemDialog = null;
                break;
            case "dummyitemranklist":
                DummyItemProxy.RankResponseVO.Result rankResult = notification.Body as DummyItemProxy.RankResponseVO.Result;
                // A result arriving after close is dropped.
                if (_dummyItemDialog == null)
                {
                    break;
                }
                
                // An empty result hides the table and shows the no-data label, then returns before
                // the slots or self row are touched, so _ranks and _playerInfo keep their earlier
                // values.
                if (rankResult.rank_list.Count == 0)
                {
                    _dummyItemDialog.rankPage.dummyItemRankPage.gameObject.SetActive(false);
                    _dummyItemDialog.rankPage.lblNoData.gameObject.SetActive(true);
                    return;
                }

                _dummyItemDialog.rankPage.dummyItemRankPage.gameObject.SetActive(true);
                _dummyItemDialog.rankPage.lblNoData.gameObject.SetActive(false);
                _ranks = rankResult.rank_list;

                _playerInfo = rankResult.dummy_item_player_info;

                // The reload has to follow the assignment of _ranks so that GetItemCount and
                // GetItem see the new list.
                _dummyItemDialog.rankPage.dummyItemRankPage.tvRanks.ReloadData();
 

                SetDummyItems(DummyItemProxy.CurrentEvent.dummy_list);

                // The self row combines the player's name and alliance name with the rank and
                // points from the result; with no alliance, alliance_name keeps its default.
                DummyItemProxy.RankResponseVO.RankVO playerRankInfo = new DummyItemProxy.RankResponseVO.RankVO();

                playerRankInfo.name = PlayerProxy.PlayerVO.name;
                if (PlayerProxy.PlayerVO.alliance != null)
                {
                    playerRankInfo.alliance_name = PlayerProxy.PlayerVO.alliance.name;
      
                }
                playerRankInfo.rank = _playerInfo.rank;
                playerRankInfo.point = _playerInfo.point;

                SetSelfRank(playerRankInfo);
                break;
        }
    }

    private void SetSelfRank(DummyItemProxy.RankResponseVO.RankVO rank)
    {
        DummyItemRankPage dummyItemRankPage = _dummyItemDialog.rankPage.dummyItemRankPage;
        // The self rank item is created once per page and reused, placed under selfRank at zero
        // local position and unit scale.
        if(dummyItemRankPage.selfRankItem == null)
        {
            dummyItemRankPage.selfRankItem = UnityEngine.Object.Instantiate(dummyItemRankPage.rankItemTemplate) as DummyItemRankItem;

            dummyItemRankPage.selfRankItem.transform.parent = dummyItemRankPage.selfRank.transform;
            dummyItemRankPage.selfRankItem.transform.localPosition = new Vector3();
            dummyItemRankPage.selfRankItem.transform.localScale = new Vector3(1,1,1);
        }
        dummyItemRankPage.selfRankItem.IsSelfRank = true;
        dummyItemRankPage.selfRankItem.SetData(rank);
    }

    private void InitDummyItems()
    {
        // The slot count is fixed at 5, so the page's items array needs at least five entries or
        // indexing throws.
        int totalItemsCount = 5;
        DummyItemRankPage dummyItemRankPage = _dummyItemDialog.rankPage.dummyItemRankPage;
        for (int i = 0; i < totalItemsCount; i++) 
        {
            var item = UnityEngine.Object.Instantiate(dummyItemRankPage.dummyItemTemplate) as DummyItemRankPageDummyItem;
            item.transform.parent = dummyItemRankPage.items[i].transform;
            item.transform.localPosition = new Vector3();
            item.transform.localScale = new Vector3(1,1,1);
        }

    }

    private void SetDummyItems(List<DummyItemProxy.DummyItemResponseVO.DummyInfoVO> dummyItems)
    {
        DummyItemRankPage dummyItemRankPage = _dummyItemDialog.rankPage.dummyItemRankPage;
        //clear dummy items
        int totalItemsCount = 5;
        // Every slot is first marked empty so that slots the new list does not fill show no stale
        // data.
        for (int i = 0; i < totalItemsCount; i++)
        {
            var dummyItem = dummyItemRankPage.items[i].GetComponentInChildren<DummyItemRankPageDummyItem>();
            if (dummyItem != null)
            {
                dummyItem.IsEmpty = true;
            }
        }

        //set
        for (int i = 0; i < dummyItems.Count; i++)
        {
            DummyItemProxy.DummyItemResponseVO.DummyInfoVO dummyItemVO = dummyItems[i];

            string desc = string.Empty;
            long slotPrice = 0;

            string item_type = string.Empty;
            // The match ignores case, so "DragonFeed" gives the type "dragonfeed" and any other
            // ext_type gives "item".
            if (dummyItemVO.ext_type.ToLower() == "dragonfeed")
            {
                item_type = dummyItemVO.ext_type.ToLower();
            }
            else
            {
                item_type = "item";
            }

            // The description and price come back through ref; an entry the proxy rejects leaves
            // its slot empty.
            bool isValidDummyItem = DummyItemProxy.GetDummyItemDesc(dummyItemVO.item_name, item_type, ref desc, ref slotPrice);

            if (isValidDummyItem)
            {
                // The slot is chosen by the proxy from the list size and entry index, and a
                // position beyond the items array is skipped.
                int pos = DummyItemProxy.GetDummyItemPos(dummyItems.Count, i);
                if (pos < dummyItemRankPage.items.Length)
                {
                    var dummyItem = dummyItemRankPage.items[pos].GetComponentInChildren<DummyItemRankPageDummyItem>();

                    if (dummyItem != null)
                    {
                        dummyItem.IsEmpty = false;
                        dummyItem.SetData(dummyItemVO.points,desc);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

    }

    private BasicDialog Dialog {
        get {
            if(_dummyItemDialog != null) {
                return _dummyItemDialog.Dialog as BasicDialog;
            }
            return null;
        }
    }

    private DummyItemProxy DummyItemProxy {
        get {
            return Facade.RetrieveProxy("DummyItemProxy") as DummyItemProxy;
        }
    }

    private PlayerProxy PlayerProxy {
        get {
            return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }

    private ListItem GetItem(TableView tableView, int index) {
        // A row recycled under DummyItemRankItem.TypeName is reused first, and a new one is built
        // from the rank template only when none is free.
        var item = tableView.DequeueReusableItem(DummyItemRankItem.TypeName) as DummyItemRankItem;
        if (item == null) {
            item = tableView.CreatNewItem(_dummyItemDialog.rankPage.dummyItemRankPage.rankItemTemplate) as DummyItemRankItem;
        }

        // An index outside _ranks returns the row without new data, so a recycled row keeps its
        // earlier content.
        if (index >= 0 && index < GetItemCount(tableView) && index < _ranks.Count) {

            item.IsSelfRank = false;
            item.SetData(_ranks[index]);
        }
        return item;
    }

    private int GetItemCount(TableView tableView) {
        if (_ranks == null)
            return 0;

        return _ranks.Count;
    }

    private float ItemHeight(TableView tableView, int index) {
        // Every row shares the page's single rankItemHeight.
        return _dummyItemDialog.rankPage.dummyItemRankPage.rankItemHeight;
    }
}
