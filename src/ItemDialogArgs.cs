/*
 * Carries the settings for an item dialog: quantity needed, title and button text, the chosen shop
 * item and icon, and the callbacks for buy-and-use, use and cancel. The default button text is
 * looked up once, when the object is created.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;

internal class ItemDialogArgs  {
    public int needQuantity = 1;
    public string title;
    public string okString = PrivetorUtilities.DI18n.T("common.use");
    public bool buyAndUse = true;
    public ShopItemVO item;
    public bool multiSelect;
    public string customIco;

    public UseItem buyAndUseHandler;
    public UseItem useHandler;
    public UseItem cancelHandler;
    public List<string> related_items;

    public delegate void UseItem(ShopItemVO item);
}
