/*
 * Fills a ranking dialog from a rank result passed in the opening request. The table view pulls
 * rows through three callbacks, and a separate self-rank row shows the player's own standing. The
 * row callbacks share _ranks, which stays null until a non-empty result arrives; until then the
 * table reports zero rows.
 */
using System.Collections.Generic;

public class DummyRealmRankMediator : DialogMediator<DummyRealmRank>
{
    public const string NAME = "dummyRealmRankMediator";

    private List<DummyItemProxy.RankResponseVO.RankVO> _ranks;

    public DummyRealmRankMediator() : base(NAME, EnumDialogType.DUMMY_REALMRANK_DIALOG)
    {

    }

    protected override void OnDialogCreated(DialogOpeningRequestVO dialogRequest)
    {
        base.OnDialogCreated(dialogRequest);
        // The data-source callbacks are set before any reload, so the table can query counts and
        // rows as soon as it draws.
        DialogContentComponent.tvRanks.itemForRowAtIndexPath = GetItem;
        DialogContentComponent.tvRanks.numOfRows = GetItemCount;
        DialogContentComponent.tvRanks.heightForRowAtIndexPath = ItemHeight;

        var vo = dialogRequest.Data as DummyItemProxy.RankResponseVO.Result;

        // With an empty list, the no-data label shows and setup stops here. _ranks is never set,
        // and no self-rank row is built.
        if (vo.rank_list.Count == 0)
        {
            DialogContentComponent.lblNoData.gameObject.SetActive(true);
            return;
        }

        DialogContentComponent.lblNoData.gameObject.SetActive(false);
        _ranks = vo.rank_list;
        DialogContentComponent.tvRanks.ReloadData();

        // The self row mixes local player data (name, alliance name) with the rank and points the
        // server sent. alliance_name keeps its default when the player has no alliance.
        var self = new DummyItemProxy.RankResponseVO.RankVO();
        self.name = PlayerProxy.PlayerVO.name;
        if (PlayerProxy.PlayerVO.alliance != null)
        {
            self.alliance_name = PlayerProxy.PlayerVO.alliance.name;
        }

        self.rank = vo.dummy_item_player_info.rank;
        self.point = vo.dummy_item_player_info.point;

        SetSelfRank(self);
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();

        return list;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
    }

    private ListItem GetItem(TableView tableView, int index)
    {
        // Rows are recycled from the table's pool by type name. A new one is created from the
        // template only when none is free.
        var item = tableView.DequeueReusableItem(DummyItemRankItem.TypeName) as DummyItemRankItem;

        if (item == null)
        {
            item = tableView.CreatNewItem(DialogContentComponent.rankItemTemplate) as DummyItemRankItem;
        }

        // An out-of-range index returns the item without new data.
        if (index >= 0 && index < GetItemCount(tableView) && index < _ranks.Count)
        {
            item.IsSelfRank = false;
            item.SetData(_ranks[index]);
        }
        return item;
    }

    private int GetItemCount(TableView tableView)
    {
        if (_ranks == null)
            return 0;

        return _ranks.Count;
    }

    private float ItemHeight(TableView tableView, int index)
    {
        return DialogContentComponent.rankItemHeight;
    }

    private void SetSelfRank(DummyItemProxy.RankResponseVO.RankVO rank)
    {
        // The self row is instantiated once and then reused. It is placed at the origin of the
        // selfRank container with unit scale.
        if (DialogContentComponent.selfRankItem == null)
        {
            DialogContentComponent.selfRankItem = UnityEngine.Object.Instantiate(DialogContentComponent.rankItemTemplate) as DummyItemRankItem;
            DialogContentComponent.selfRankItem.transform.parent = DialogContentComponent.selfRank.transform;
            DialogContentComponent.selfRankItem.transform.localPosition = new UnityEngine.Vector3();
            DialogContentComponent.selfRankItem.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
        }
        DialogContentComponent.selfRankItem.IsSelfRank = true;
        DialogContentComponent.selfRankItem.SetData(rank);
    }

    private PlayerProxy PlayerProxy
    {
        get
        {
            return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }
}
