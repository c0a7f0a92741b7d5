/*
 * Shows one row of a daily sale list: title, description, icon, owned count, purchases left and
 * the original versus sale price, with a strike line sized to the original price label. Init binds
 * a sale type and an item, and Fresh reruns Init with the stored pair so the row can be redrawn in
 * place. The use and buy actions call the player and sale proxies. On success they broadcast
 * dailysale_item_fresh with the item name, which the dialog mediator turns into FreshItem on both
 * panels.
 */
using UnityEngine;
using daily_sale;
using PrivetorUtilities;

public class DailySaleListItem : ListItem
{
    /// <summary>
    /// The table view reuses rows by this type name, and DailySalePanel dequeues with the same
    /// string through Type.
    /// </summary>
    public static string TypeName = "DailySaleListItemDefalut";

    public UILabel lblName;
    public UILabel lblDesc;
    public LoadTexture icon;
    public UILabel lblOwned;

    public UILabel lblDailyPurchaseTimes;
    public UILabel lblOriginPirce;
    public UILabel lblSellPrice;
    public Transform redCutLine;

    public UILabel lblDeadTime;
    public GameObject deadTimeObj;
    

    public UIImageButton useImageBtn;
    public UIImageButton buyImageBtn;

    DailySalePanel.SaleType saleType;
    DailySaleItemVO item;
    int salePrice;
    public DailySaleItemVO Item { get { return item; } }
    public override string Type { get { return TypeName; } }

    /// <summary>
    /// Reuses the stored type and item, so it needs a prior Init call.
    /// </summary>
    public void Fresh()
    {
        Init( saleType, item );
    }

    public void Init( DailySalePanel.SaleType type, DailySaleItemVO item )
    {
        this.saleType = type;
        this.item = item;

        deadTimeObj.SetActive( false );

        ItemManifestVO info = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName( item.item_name );
          
        lblName.text = info.title;
        lblDesc.text = info.desc;

        int count = PlayerProxy.Instance.PlayerVO.GetItemQuantity( item.item_name );
        lblOwned.text = DI18n.T( "common.owned" ) + ": " + count;
        // The rename item never shows a use button. Other items show it only when usable and at
        // least one is owned.
        if( info.name == "GeneralRename" )
            useImageBtn.gameObject.SetActive(false);
        else
            useImageBtn.gameObject.SetActive( info.usable && count > 0 );
        icon.spriteName = info.icon;

        // Purchase counts are looked up per sale type, so the same item has separate limits in the
        // two lists.
        uint alreadyPurchasedTimes = 0;
        if( this.saleType == DailySalePanel.SaleType.Default )
        {
            alreadyPurchasedTimes = DailySaleProxy.Instance.GetDefaultAlreadyPurchaseTimes( item.item_name );
        }
        else
        {
            alreadyPurchasedTimes = DailySaleProxy.Instance.GetSpecialAlreadyPurchaseTimes( item.item_name );
        }

        salePrice = item.sale_price;
        string puchaseTip = string.Empty;
        if( type == DailySalePanel.SaleType.Default )
        {
            puchaseTip = DI18n.T( "specialpffers.daily_puchase" );
        }
        else if( type == DailySalePanel.SaleType.Special )
        {
            puchaseTip = DI18n.T( "specialpffers.purchase_times" );
        }
        // Shown as remaining over maximum, e.g. max 3 with 1 bought gives 2/3. Buying is disabled
        // once the purchase count reaches the maximum.
        lblDailyPurchaseTimes.text = puchaseTip + ": " + ( item.max_times - alreadyPurchasedTimes ) + "/" + item.max_times;
        buyImageBtn.isEnabled = item.max_times > alreadyPurchasedTimes;

        lblOriginPirce.text = info.sale_price.ToString();
        lblSellPrice.text = item.sale_price.ToString();
        
        // Width is the rendered label width (relative size times scale) plus 2, e.g. 40 at scale 1
        // gives 42, so the line spans the whole original price.
        float cutLineWidth = lblOriginPirce.relativeSize.x * lblOriginPirce.transform.localScale.x + 2;
        redCutLine.localScale = new Vector3( cutLineWidth, redCutLine.localScale.y, redCutLine.localScale.z );
    }

    private void UseItem()
    {
        PlayerProxy.Instance.UseItem( item.item_name, () =>
            {
                ApplicationFacade.Instance.SendNotification( ApplicationFacade.dailysale_item_fresh, item.item_name );
            } );

    }

    private void BuyItem()
    {
        // Without enough rubies the payment list is requested and nothing is bought.
        bool hasEnoughRubies = PlayerProxy.Instance.PlayerVO.rubies >= salePrice;
        if( !hasEnoughRubies )
        {
            ApplicationFacade.Instance.SendNotification( ApplicationFacade.requestPaymentList );
            return;
        }

        if( this.saleType == DailySalePanel.SaleType.Default )
        {
            DailySaleProxy.Instance.BuyDefault( daily_sale.EventType.DEFAULT, item.item_name, ( uint )salePrice, ( obj ) =>
            {
                ApplicationFacade.Instance.SendNotification( ApplicationFacade.dailysale_item_fresh, item.item_name );
            } );
        }
        else
        {
            DailySaleProxy.Instance.BuySpecial( daily_sale.EventType.SPECIAL, item.item_name, ( uint )salePrice, ( obj ) =>
            {
                ApplicationFacade.Instance.SendNotification( ApplicationFacade.dailysale_item_fresh, item.item_name );
            } );
        }
    }
}
