/*
 * A row in the dragon food shop. UpdateContent copies a DragonFoodVO into the icon, title,
 * description and owned count, hides the info and sale icons, and shows the price with no sale.
 * BuyItem raises BuyItemHandler with the food and a quantity of 1.
 */
using System;
using PrivetorUtilities;

public class FeedShopListItem : ListItem {
    [AutoBind]
    public SaleGroup saleGroup;
    [AutoBind]
    public LoadTexture Icon;
    [AutoBind]
    public UILabel Desc;
    [AutoBind]
    public UIImageButton BuyBtn;
    [AutoBind]
    public UIImageButton Icon_i;
    [AutoBind]
    public UISlicedSprite saleIco;
    [AutoBind]
    public UILabel OwnedLabel;
    [AutoBind]
    public UILabel Title;
    public UILabel lblBuy;
    public EventHandler<ListItem.ItemEventArgs> BuyItemHandler;
    public DragonFoodVO food;
    public static string TypeName = "FeedShopListItem";

    public override string Type {
        get { return TypeName; }
    }

    protected virtual void BuyItem() {
        // BuyItemHandler must be assigned first, or this call throws NullReferenceException.
        this.BuyItemHandler(this, new ListItem.ItemEventArgs(this.food, 1));
    }
    
    public void Start() {
        this.lblBuy.text = DI18n.T("common.buy");
    }

    public void UpdateContent(DragonFoodVO food) {
        this.food = food;
        this.Icon_i.gameObject.SetActive(false);
        this.saleIco.gameObject.SetActive(false);
        this.saleGroup.SetSalesLabel(false, 0, food.Price, 0);
        this.Icon.spriteName = food.Icon;
        this.Title.text = food.Name;
        this.Desc.text = food.Desc;
        // A count of 3 is shown as "X3".
        this.OwnedLabel.text = "X" + food.Num;
    }
}
