/*
 * A list item for a dragon skill that stores the dragon type and its data object, and raises buy
 * and info events that carry that data with a count of 1. While isLocked is set, buying is
 * ignored.
 */
using System;
using UnityEngine;

public class DragonSkillItemBase : ListItem
{
	public static string TypeName = "DragonSkillItemBase";
    
    public UILabel lCount;
    public UILabel lName;
    public UILabel lRequire;
    public UILabel elaspedtime;
    public LoadTexture icon;
    public UISprite locked;
    public UIImageButton btnBuy;
    public UISlider progressBar;

    public event EventHandler<ItemEventArgs> buy;
    public event EventHandler<ItemEventArgs> use;
    public event EventHandler<ItemEventArgs> info;

    protected bool isLocked = false;
    protected string dragonType;

    public override string Type {
        get { return TypeName; }
    }

    public override object Data {
        get { return base.Data; }
        set {
            base.Data = value;
        }
    }

    /// <summary>
    /// Sets dragonType before Data, so a Data setter override in a subclass can already read the
    /// type.
    /// </summary>
    public void SetData(string dragonType, object data)
    {
        this.dragonType = dragonType;
        Data = data;
    }

    protected virtual void BuyUse()
    {
        if(isLocked) return;
        ItemEventArgs args = new ItemEventArgs(Data, 1);
        buy(this, args);
    }

    protected virtual void OnInfo()
    {
        info(this, new ItemEventArgs(Data, 1));
    }
}
