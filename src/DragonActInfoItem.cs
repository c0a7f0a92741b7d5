/*
 * A list cell that shows a shop item's title, icon and description.
 */
using System;
using UnityEngine;

public class DragonActInfoItem : ListItem
{
    public UILabel title;
    public UILabel desc;
    public LoadTexture icon;

    public static string TypeName = "DragonActInfoItem";
    public override string Type { get { return TypeName; } }

    public override object Data
    {
        get
        {
            return info;
        }
        set
        {
            info = value;
            // The value must be a ShopItemVO; its fields are copied straight into the labels and
            // icon.
            ShopItemVO item = info as ShopItemVO;
            title.text = item.title;
            icon.spriteName = item.icon;
            desc.text = item.desc;
        }
    }
}
