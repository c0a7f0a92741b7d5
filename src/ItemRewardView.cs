/*
 * Popup announcing a received item. SetData expects the item key as a string and uses its
 * lowercase form as the sprite name and items.<key>.name, localized, in the title. CloseDialog
 * closes whichever dialog the dialogs proxy holds as current.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;

public class ItemRewardView : AGenericPopPanel
{
    public LoadTexture img;
    public UILabel title;

    public override void SetData(object data)
    {
        string itemName = data as string;
        this.img.spriteName = itemName.ToLower();
        this.title.text = string.Format("{0} received", DI18n.T(string.Format("items.{0}.name", itemName)));
    }

    public void CloseDialog()
    {
        var dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogs.CloseCurrentDialog();
    }

    public override void SetHandlers(Dictionary<string, Action<object>> handlers)
    {
        
    }
}
