/*
 * A button cell for one dragon action skill. Its sprites are chosen from the skill's name: a
 * prefix from the table, then 0 for the normal and hover states and 1 for the pressed and disabled
 * states. A tap uses the skill if any is owned and otherwise buys it, through handlers attached by
 * SetHandlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonActionItem : ListItem
{
    public UILabel lName;
    public UISprite buttonBG;
    public UISprite lBG;
    public UIImageButton btnUse;

    /// <summary>
    /// Every skill name shown in this cell must be a key here, because the Data setter indexes this
    /// table directly. The roar skills all share the "hou_" prefix.
    /// </summary>
    private Dictionary<string, string> icoDic = new Dictionary<string, string>() { { "BreatheFire", "greatdragon_action_" }, 
        { "DragonRoar", "hou_" }, 
        { "SpitWater", "greatdragon_action_" }, 
        { "WaterDragonRoar", "hou_" }, 
        { "ReleaseStorm", "nightshadedragon_action_" },
        { "NightshadeDragonRoar", "hou_" }, 
        { "FallingRock", "earthdragon_action_" }, 
        { "EarthDragonRoar", "hou_" },
        { "BreatheFirePro", "firedragon_action_" },
        { "FireDragonRoar", "hou_" },
        { "ToxicDragonRoar", "hou_" },
        { "SprayPoison", "greatdragon_action_" },
        { "FrostDragonRoar", "hou_" },
        { "SprayFrost", "greatdragon_action_" },
        { "DarkDragonRoar","hou_"},
        {"SprayFog", "darkdragon_action_"},
        {"SilverDragonRoar","hou_"},
        {"Lightening", "silverdragon_action_"},
        {"VoidDragonRoar", "hou_"},
        {"CosmicCyclone","voiddragon_action_"}

                                                                                      };  

    public static string TypeName = "DragonActionItem";
    public override string Type { get { return TypeName; } }

    public event System.EventHandler<ListItem.ItemEventArgs> buy;
    public event System.EventHandler<ListItem.ItemEventArgs> use;

    public override object Data
    {
        get
        {
            return info;
        }
        set
        {
            info = value;
            ShopItemVO skill = info as ShopItemVO;
            // Example: "DragonRoar" gives "hou_0" for the normal sprite and "hou_1" for the
            // disabled one.
            string norName = icoDic[skill.name] + 0;
            string disName = icoDic[skill.name] + 1;
            Debuger.LogWarning(skill.name);
            btnUse.target.spriteName = btnUse.normalSprite = btnUse.hoverSprite = norName;
            btnUse.pressedSprite = btnUse.disabledSprite = disName;
        }
    }

    private void BuyUse()
    {
        ListItem.ItemEventArgs args = new ItemEventArgs(info);
        // An owned count above zero raises use; zero raises buy. Both events are raised directly,
        // so SetHandlers is expected to have attached them.
        if (SkillInfo.ownedNum > 0)
        {
            use(this, args);
        }
        else
        {
            buy(this, args);
        }
    }

    public ShopItemVO SkillInfo
    {
        get {
            return info as ShopItemVO; 
        }
    }

    /// <summary>
    /// The dictionary must contain both "Buy" and "Use", because it is indexed directly.
    /// </summary>
    public override void SetHandlers(Dictionary<string, EventHandler<ItemEventArgs>> handlers)
    {
        buy += handlers["Buy"];
        use += handlers["Use"];
    }
}
