/*
 * A shop row that redraws itself whenever Data is set. The setter stores the object and calls
 * SetData, which fills the name, description, icon and owned count, then calls setLock. setLock
 * builds a RequirementsVO from the alliance's exchange conditions for the item's name and shows
 * the lock sprite when those requirements fail, placing it at one of two positions. BuyItem and
 * ItemPressed raise ShopItemHandler and ShopItemInfoHandler with the stored data and 1.
 */
using System;
using UnityEngine;
using PureMVC.Patterns;
using PrivetorUtilities;

public class AllianceShopListItem : DListItem
{

    public LoadTexture itemIcon;
    public UILabel itemNameLabel;
    public UILabel itemDesLabel;
    public UILabel currentToken;
    public UIButton btnBg;
    public UILabel butbuttonLal;
    public GameObject buyButton;
    public GameObject gemGroup;
    public UISprite exchangeBtn;
    public UILabel ownLabel;
    public GameObject lockSprite;
    /// <summary>
    /// The lock's first local position, captured once per cell by setLock.
    /// </summary>
    private Vector3 lockBaseLocalPosition;
    private bool lockBaseSaved;




    public override object Data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
            // SetData reads fields of the item, so Data must be an AllianceShopItem, not null or
            // another type.
            SetData(_data as AllianceShopItem);
        }
    }

    public event EventHandler ShopItemHandler;
    public event EventHandler ShopItemInfoHandler;
    private void SetData(AllianceShopItem shopItemVO)
    {

        if (arrow != null)
        {
            arrow.gameObject.SetActive(false);

        }

        butbuttonLal.text = DI18n.T("common.buy");

        itemNameLabel.text = DI18n.T("items." + shopItemVO.name.ToLower() + ".name");

        itemDesLabel.text = shopItemVO.des;
        itemIcon.spriteName = shopItemVO.icon;

        // With no icon name, the item name is used as the sprite name, and the description comes
        // from localization instead of des; for the name skillcard1 the key is
        // items.skillcard1.description.
        if (shopItemVO.icon == string.Empty)
        {
            itemIcon.spriteName = shopItemVO.name;
            itemDesLabel.text = DI18n.T("items." + shopItemVO.name.ToLower() + ".description");
 
        }


        ownLabel.text = DI18n.T("common.items-owned") + ": " + Utils.FormattedNumber(shopItemVO.ownHave);

      
        setLock(shopItemVO);



    }

    private void setLock(AllianceShopItem shopItem)
    {
        RequirementsVO requirements = new RequirementsVO();

        // Each shop item needs an entry in exchange_conditions under its name; the three
        // requirement lists come from that entry.
        requirements.resources = AllianceBaseProxy.Instance.FormInfo.exchange_conditions[shopItem.name].req_resources;
        requirements.buildings = AllianceBaseProxy.Instance.FormInfo.exchange_conditions[shopItem.name].req_buildings;
        requirements.items = AllianceBaseProxy.Instance.FormInfo.exchange_conditions[shopItem.name].req_items;

        lockSprite.SetActive(!AllianceBaseProxy.Instance.CheckAllianceInstantResearchRequirement(requirements));

        // Only the first position is stored, because later calls move the sprite; basing the
        // skillcard1 offset on the stored value stops it from drifting by 13 each time the cell is
        // reused.
        if (!lockBaseSaved)
        {
            lockBaseLocalPosition = lockSprite.transform.localPosition;
            lockBaseSaved = true;
        }

        // The lock offset for skillcard1 is computed from the lock's original local position.
        if (shopItem.name == "skillcard1")
        {

            // With a stored position of (x, -5, z), skillcard1 gets (31, 8, z).
            lockSprite.transform.localPosition = new Vector3(31, lockBaseLocalPosition.y + 13, lockBaseLocalPosition.z);
        }
        else
        {
            // Other items use a fixed x of 30 and y of -5, with z taken from the sprite's world
            // position rather than its local one.
            lockSprite.transform.localPosition = new Vector3(30, -5, lockSprite.transform.position.z);

        }
    
        }

    /// <summary>
    /// Hides the lock without checking any requirements.
    /// </summary>
    public void SetNullLock()
    {
        lockSprite.SetActive(false);
    }

    private void BuyItem()
    {

        // The event is invoked directly, so a subscriber must be attached before a buy happens;
        // AllianceShopListInfoEx attaches one when it creates a cell.
        ShopItemHandler(this, new ListItem.ItemEventArgs(_data, 1));


    }


    private void ItemPressed()
    {
        ShopItemInfoHandler(this, new ListItem.ItemEventArgs(_data, 1));

    }

   
}
