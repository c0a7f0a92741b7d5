/*
 * Holds one sale list, default or special as chosen by saleType, and feeds it to a TableView
 * through two callbacks. One callback gives the row count, and the other builds or reuses a row
 * and binds it to an item. Fresh reads the current list from DailySaleProxy, toggles the empty
 * text and reloads the table.
 */
using UnityEngine;
using System.Collections.Generic;
using daily_sale;

public class DailySalePanel : MonoBehaviour
{
    public enum SaleType
    {
        Default,
        Special,
    }

    public DailySaleListItem dailySaleItemPrefab;
    public TableView tableView;
    public UILabel emptyTxt;

    [HideInInspector]
    public SaleType saleType;

    int saleId;
    List< DailySaleItemVO > items = new List< DailySaleItemVO >();

    void Awake()
    {
        // The callbacks are wired in Awake so they are in place before Fresh calls ReloadData.
        tableView.itemForRowAtIndexPath = CellOfList;
        tableView.numOfRows = GetTotalNum;
    }

    public void Fresh()
    {
        InitData();
        emptyTxt.gameObject.SetActive( items.Count ==0 );
        tableView.ReloadData();
    }

    public DailySaleListItem FindItem( string item )
    {
        // Only rows already created under the drag panel are searched, so an item with no created
        // row returns null.
        DailySaleListItem[] items = tableView.dragPanel.GetComponentsInChildren< DailySaleListItem >();
        for( int i=0; i < items.Length; ++i )
        {
            if( items[ i ].Item.item_name ==  item )
            {
                return items[ i ];
            }
        }
        return null;
    }

    ListItem CellOfList( TableView tableView, int index )
    {
        DailySaleListItem item = tableView.DequeueReusableItem( DailySaleListItem.TypeName ) as DailySaleListItem;
        if( item == null )
        {
            item = tableView.CreatNewItem( this.dailySaleItemPrefab ) as DailySaleListItem;
        }
        // An index outside the current list leaves the row unbound but still returns it.
        if( index >= 0 && index < GetTotalNum( tableView ) )
        {
            item.Init( this.saleType, this.items[ index ] );
        }
        return item;
    }

    void InitData()
    {
        if( saleType == SaleType.Default )
        {
            saleId = ( int )DailySaleProxy.Instance.DefaultCurrentDailySaleId;
            items = DailySaleProxy.Instance.daily;
        }
        else
        {
            saleId = ( int )DailySaleProxy.Instance.SpecialDailySaleId;
            items = DailySaleProxy.Instance.special;
        }
    }

    private int GetTotalNum( TableView tableView )
    {
        return items.Count;
    }

    [ContextMenu( "ForceFresh" )]
    public void ForceFresh()
    {
        // Context menu entry that sends the new-day notification, so the mediator reloads all sale
        // info as at a day change.
        ApplicationFacade.Instance.SendNotification( ApplicationFacade.nextDayComeCmd );
    }
}
