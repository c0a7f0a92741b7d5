/*
 * A list item that shows one dragon armor piece by its icon and raises a buy event with that armor
 * as its data. The icon is drawn at reduced alpha when the armor has no id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GearItem : ListItem {
    public static string TypeName = "GearItem";
    
    public LoadTexture icon;
    public UISprite locked;
    public UIImageButton btnBuy;

    public event EventHandler<ItemEventArgs> buy;

    public override string Type {
        get { return TypeName; }
    }

    void Awake() {
        if (null != locked) {
            locked.gameObject.SetActive(false);
        }
    }

    public override object Data {
        get { return _data; }
        set {
            _data = value;
            // Data must be a DragonArmor; the icon sprite comes from its SpriteName.
            DragonArmor dragonArmor = _data as DragonArmor;
            icon.spriteName = dragonArmor.SpriteName;
            icon.alpha = String.IsNullOrEmpty(dragonArmor.id) ? 0.627451f : 1;
        }
    }

    private void Buy() {
        if (null != buy) {
            buy(this, new ItemEventArgs(_data, 1));
        }
    }

    public override void SetHandlers(Dictionary<string, EventHandler<ItemEventArgs>> handlers) {
        // The handlers dictionary must hold a "Buy" key, since its indexer throws for a missing
        // key.
        buy += handlers["Buy"];
    }
}
