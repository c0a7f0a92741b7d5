/*
 * Presents a dragon feed item. DragonFoodVO reads its owned count, purchase count and price-change
 * flag from the static DragonExtVO dictionaries by template id, and derives a tiered price for the
 * next purchase. DragonFoodExVO instead takes type, name, description, icon, count and buyability
 * from a shop item, and prices at 0. In DragonFoodExVO, RestoreItemData puts the height and
 * selection fields back to their declared defaults.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class DragonFoodVO
{
    public const int GROUP_NUM = 20;
    public const float height_default = 220f;

    public DragonFoodTemplateVO template;
    public bool canEat;
    public int DisplayNum;

    public int bought_count;

    public int feedQuantity = 1;
    public float item_height = height_default;
    public int use_selection = 1;
    public int buy_selection = 2;

    public virtual int Num
    {
        get
        {
            // A missing dictionary or no entry for this template counts as zero owned.
            if (DragonExtVO.DragonFeed != null
                && DragonExtVO.DragonFeed.ContainsKey(template.id))
                return DragonExtVO.DragonFeed[template.id];
            else
                return 0;
        }
    }

    public virtual int Price
    {
        get
        {
            // buy_time is one more than the recorded purchase count, so the price is for the next
            // purchase; with no record it starts at 0.
            int buy_time = 0;
            int price = 0;
            if (DragonExtVO.DragonFeedBoughtTime != null
                && DragonExtVO.DragonFeedBoughtTime.ContainsKey(template.id))
                buy_time = DragonExtVO.DragonFeedBoughtTime [template.id] + 1;

            if (isZeroTime)  //zero time, restart from begining
                buy_time = 0;

            // Scans thresholds from the last back and takes the first one buy_time reaches, keyed
            // by the threshold value itself; e.g. times [0,5,10] with 5 bought gives buy_time 6,
            // matching 5, so times_price[5]. If none is reached the price stays 0.
            for (int i=template.times.Count-1; i>=0; i--) {
                if (buy_time >= template.times[i]) {
                    price = template.times_price[template.times[i]];
                    break;
                }
            }
            return price;
        }
    }

    public bool PriceChange
    {
        get
        {
            if (DragonExtVO.DragonFeedPriceChange != null
                && DragonExtVO.DragonFeedPriceChange.ContainsKey(template.id))
                return DragonExtVO.DragonFeedPriceChange [template.id];
            else
                return false;
        }
    }

    public bool isZeroTime
    {
        get {
            // True only within the single second 00:00:00 of the converted server time.
            DateTime currentServerTime = Utils.FromUnixTime (ApplicationVO.CurrentServerTime);
            return (currentServerTime.Hour==0
                && currentServerTime.Minute==0
                && currentServerTime.Second==0);
        }
    }

    public virtual string Icon
    {
        get { return template.name.ToLower (); }
    }

    public virtual string Name
    {
        get { return DI18n.T ( "dragonfeed." + template.name.ToLower() + ".name"); }
    }

    public virtual string Desc
    {
        get { return DI18n.T ( "dragonfeed." + template.name.ToLower() + ".description" ); }
    }

    public virtual bool buyable
    {
        get { return template.buyable; }
    }

    public DragonFoodVO Clone()
    {
        // Only template and canEat are copied; counts, display number and layout fields take their
        // initial values.
        return 	new DragonFoodVO() { template = this.template, canEat=this.canEat};
    }

    public virtual void RestoreItemData()
    {
    }

    public virtual string Type
    {
        get { return string.Empty; }
    }

    public virtual bool IsFoodBundle
    {
        get { return false; }
    }
}


public class DragonFoodExVO : DragonFoodVO
{
    public ShopItemVO itemTemplate;

    public override void RestoreItemData()
    {
        item_height = height_default;
        use_selection = 1;
        buy_selection = 2;
    }

    public override string Type
    {
        get { return itemTemplate.type; }
    }

    public override string Icon
    {
        get { return itemTemplate.icon; }
    }

    public override string Name
    {
        get { return itemTemplate.title; }
    }

    public override string Desc
    {
        get { return itemTemplate.desc; }
    }

    public override int Num
    {
        get { return itemTemplate.ownedNum; }
    }

    public override bool buyable
    {
        get {return itemTemplate.buyable;}
    }

    public override int Price
    {
        get { return 0; }
    }

    public override bool IsFoodBundle
    {
        // Bundle status depends solely on the shop item's type string.
        get { return Type == "Items::Types::DragonFeedBundle" ; }
    }
}
