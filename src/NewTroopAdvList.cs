/*
 * Lists troop advancement rows in a TableView and passes row clicks on to
 * ClickTroopListItemHandler. Awake hands the table this page's row builder and row count. Init
 * swaps in the troops and a map from troop type to advancement record, then scrolls the table back
 * and reloads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewTroopAdvList : BasicUIPage {

    public NewTroopAdvItem troopAdvItemPrefab;
    public TableView tableView;

    public System.Action<TroopAdvVO, adv.TroopAdv> ClickTroopListItemHandler;

    List<TroopAdvVO> troopAdvList = new List<TroopAdvVO>();
    Dictionary<string, adv.TroopAdv> troopAdvAttrList = new Dictionary<string, adv.TroopAdv>();


    void Awake() {
        tableView.itemForRowAtIndexPath = CellOfList;
        tableView.numOfRows = GetTotalNum;
    }
    ListItem CellOfList(TableView tableView, int index) {
        NewTroopAdvItem item = tableView.DequeueReusableItem(NewTroopAdvItem.TypeName) as NewTroopAdvItem;
        if (item == null) {
            item = tableView.CreatNewItem(this.troopAdvItemPrefab) as NewTroopAdvItem;
        }
        // An index outside the list returns the row without calling Init, so the row keeps
        // whatever it showed before.
        if (index >= 0 && index < GetTotalNum(tableView)) {
            TroopAdvVO troopAdv = this.troopAdvList[index];
            adv.TroopAdv attrAdv = null;
            // TryGetValue leaves attrAdv null when a troop type has no record, and the row then
            // shows level 1 with every attribute at zero.
            this.troopAdvAttrList.TryGetValue(troopAdv.troopType, out attrAdv);

            item.Init(this.troopAdvList[index], attrAdv);
            item.OnTroopAdv = OnTroopAdv;

        }
        return item;
    }

    void OnTroopAdv(TroopAdvVO troopAdv, adv.TroopAdv attrAdv) {

        if (ClickTroopListItemHandler != null)
        {
            ClickTroopListItemHandler(troopAdv, attrAdv);
        }
    }

    int GetTotalNum(TableView tableView) {
        return this.troopAdvList.Count;
    }

    public void Init(List<TroopAdvVO> troopAdvList, Dictionary<string, adv.TroopAdv> troopAdvAttrList)
    {
        this.troopAdvList = troopAdvList;
        this.troopAdvAttrList = troopAdvAttrList;

        this.tableView.ResetPosition();
        this.tableView.ReloadData();
    }
}
