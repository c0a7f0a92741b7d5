/*
 * Binds one promotion item onto a shop item cell: sprite, name, and an amount label such as "X5"
 * for an amount of 5.
 */
using UnityEngine;

using PrivetorUtilities;

public class BaseOffer : MonoBehaviour
{
    public OfferHeader offerHeader;
    public ShopItemDetailsDoubleItem doubleItem;
    
    public void BindData(ShopItemDetailsItem item, PromotionVO.ItemDataVO itemData)
    {
        // Items of type "ruby" use a fixed sprite and a localized name instead of the item's
        // manifest icon and title.
        if (itemData.type != "ruby")
        {
            item.image.spriteName = itemData.manifest.icon;
            item.description.text = itemData.manifest.title;
        }
        else
        {
            item.image.spriteName = "ruby_item";
            item.description.text = DI18n.T("items.ruby.name");
        }
        item.lblnum.text = "X" + itemData.amount.ToString();
    }
}
