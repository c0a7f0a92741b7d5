/*
 * Drives the top dragon panel: a large view of one dragon plus a collapsible table of every dragon
 * in the feed proxy. Awake wires the table's row count and row builder to the list that Show
 * fills. Upgrade-complete and property notices redraw both views from the proxy's current dragon.
 * Tapping a row reloads the keep for that dragon type, and the toggle slides the selection panel
 * with an iTween move whose completion swaps the arrow sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class DragonKeepTop : UIPageMediator
{
    public Transform aniTrans;
    public DragonKeepList go_big;
    public DragonKeepList go_s_templete;

    private DragonDetailsVO _mainDragon;
    private List<DragonDetailsVO> _dragons;
    private bool unfold = false;
    public GameObject dragon_selection;
    public TableView dragon_table;
    public UISprite sprArrow1;
    public UISprite sprArrow2;

    private DragonFeedProxy _feedProxy;
    public OnChangeDragonHandler onChangeDragonHandler;
    
    public override void Awake()
    {
        base.Awake();

        _feedProxy = Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;

        dragon_table.numOfRows = new TableView.NumOfRows(GetNumOfDragons);
        dragon_table.itemForRowAtIndexPath = new TableView.GetItem(DragonAtIndexPath);

    }

    public override string NAME
    {
        get
        {
            return "DragonKeepTopMediator";
        }
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        list.Add("dragonfeedupgradecomplete");
        list.Add("UPDATE_DRAGON_FOOD");
        list.Add("dragonproperties");
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "dragonfeedupgradecomplete":
            case "dragonproperties":
                updateUI();
                break;
        }
    }

    public void Show(string dragonType)
    {
        // Show marks the panel unfolded, so the next toggle moves it to local x 0.
        unfold = true;
        _dragons = new List<DragonDetailsVO>();
        foreach (DragonDetailsVO dragon in _feedProxy.DragonList)
        {
            if (dragon.dragonVO.type == dragonType)
            {
                // If several dragons share the type, the last one wins. If none match, _mainDragon
                // keeps its earlier value, which is null on first use.
                _mainDragon = dragon;
            }
            _dragons.Add(dragon);
        }
        go_big.SetData(_mainDragon, false);
        go_big.gameObject.SetActive(true);
        dragon_table.ReloadData();
    }

    private void updateUI()
    {
        go_big.SetData(_feedProxy.CurrentDragon, false);
        dragon_table.ReloadData();
    }

    private void OnClickHandler(string dragon_type)
    {
        DragonFeedProxy.CurrentEnterDragonFeedBI = 1;
        DragonFeedHelper.LoadDragonKeep(dragon_type, delegate()
        {
            MainContainer.Instance.UnLoadDragonKeepChrome();
        });
    }

    private int GetNumOfDragons(TableView tableView)
    {
        // Before Show fills the list, the table reports zero rows instead of failing.
        return _dragons == null ? 0 : _dragons.Count;
    }

    private IListItem DragonAtIndexPath(TableView tableView, int index)
    {
        DragonKeepList item = tableView.DequeueReusableItem("Dragon_Keep_List") as DragonKeepList;
        if (item == null)
        {
            item = tableView.CreatNewItem(go_s_templete) as DragonKeepList;
            // The click handler is attached only to newly created items. Reused items keep the
            // handler they already have.
            item.onClickHander = OnClickHandler;
        }
        item.gameObject.SetActive(true);
        item.SetData(_dragons[index], false);
        return item;
    }

    private void OnToggleTable()
    {
        Hashtable hash = new Hashtable();
        // unfold is read before it flips: true moves the panel to x 0 and false to x -151, and the
        // flag is inverted right after the move starts.
        hash.Add("position", new Vector3(unfold ? 0 : -151, 0f, 0f));
        hash.Add("islocal", true);
        hash.Add("time", 1f);
        hash.Add("oncomplete", "OnToggleTableCompleted");
        hash.Add("oncompletetarget", gameObject);
        iTween.MoveTo(dragon_selection, hash);
        unfold = !unfold;
    }

    private void OnToggleTableCompleted()
    {
        // iTween calls this by name. After a toggle from the unfolded state, unfold is false, so
        // sprArrow1 shows and sprArrow2 hides.
        sprArrow1.gameObject.SetActive(!unfold);
        sprArrow2.gameObject.SetActive(unfold);
    }

    public delegate void OnChangeDragonHandler(string dragon_type);
}
